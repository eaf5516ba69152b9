using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Represents an RTF download link placeholder message part which is used to allow multiple download
    /// link message parts to be accumulated but doesn't itself represent a daownload link message part.
    /// </summary>
    internal sealed class RtfDownloadLinkPlaceholderMessagePart : IAccumulatableInboundRtfMessagePart
    {
        /// <summary>
        /// Initializes a new <see cref="RtfDownloadLinkPlaceholderMessagePart"/> instance with
        /// the specified unique ID.
        /// </summary>
        /// <param name="id">
        /// The unique ID within the specified message to use.
        /// </param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// If <paramref name="id"/> isn't within the range <c>[0, <see cref="int.MaxValue"/>]</c>.
        /// </exception>
        public RtfDownloadLinkPlaceholderMessagePart(int id)
        {
            // Validate paramerers
            AssertionHelper.InRange(int.MaxValue, id, "id");

            // The ID only has to be unique within one message; it is what downloadable file info
            // refers to through its placeholder ID.
            Id = id;
        }

        /// <summary>
        /// Gets the ID of this <see cref="RtfDownloadLinkPlaceholderMessagePart"/>.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets a human-readable string representation of this object.
        /// </summary>
        /// <returns>
        /// The human-readable string representation of this object.
        /// </returns>
        public override string ToString()
        {
            // The ID is the only state, so it is all that is needed to tell placeholders apart in
            // logs.
            return string.Format("[RTF File Placeholder Message Part: ID='{0}']", Id);
        }
    }
}
