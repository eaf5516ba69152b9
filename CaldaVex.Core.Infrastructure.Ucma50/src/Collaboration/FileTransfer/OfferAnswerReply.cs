namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// Possible replies to an SDP offer or answer; only Success accepts it.
    /// </summary>
    internal enum OfferAnswerReply
    {
        /// <summary>
        /// Response accepted
        /// </summary>
        Success,

        /// <summary>
        /// SDP in offer not acceptable
        /// </summary>
        NotAcceptable,

        /// <summary>
        /// No common SDP offer found
        /// </summary>
        UnsupportedMediaType,
    }
}
