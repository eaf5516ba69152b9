namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Specifies the types of transport protocols that can be used to send SIP messages.
    /// </summary>
    public enum WrappedSipTransportType
    {
        /// <summary>
        /// No transport is set.
        /// </summary>
        None,

        /// <summary>
        /// Plain TCP.
        /// </summary>
        Tcp,

        /// <summary>
        /// TCP with TLS encryption.
        /// </summary>
        Tls
    }
}
