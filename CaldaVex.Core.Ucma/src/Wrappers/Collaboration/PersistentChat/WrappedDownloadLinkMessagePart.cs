/*
 * Message part linking display text to a downloadable file with a name and a size estimate kept as
 * text. Equality needs the same type, ordinally equal display text, file name and size estimate,
 * and equal file URIs. The hash uses only display text, so parts that differ only in file details
 * share a hash.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public sealed class WrappedDownloadLinkMessagePart : WrappedMessagePart
    {
        #region Constructors

        public WrappedDownloadLinkMessagePart(string displayText, Uri fileUri, string fileName, string fileSizeEstimate)
            : base(displayText)
        {
            this.FileName = fileName;
            this.FileSizeEstimate = fileSizeEstimate;
            this.Uri = fileUri;
        }

        #endregion

        #region Properties

        public string FileName { get; }

        public string FileSizeEstimate { get; }

        public Uri Uri { get; }

        #endregion

        #region IEquatable<IWrappedMessagePart> Implementation

        public override bool Equals(IWrappedMessagePart other)
        {
            WrappedDownloadLinkMessagePart otherPart = other as WrappedDownloadLinkMessagePart;
            // object.Equals and string.Equals both treat two nulls as equal, so missing URIs or
            // names still compare.
            return otherPart != null && base.Equals(other) && Equals(otherPart.Uri, this.Uri) && string.Equals(otherPart.FileSizeEstimate, this.FileSizeEstimate, StringComparison.Ordinal) && string.Equals(otherPart.FileName, this.FileName, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            WrappedDownloadLinkMessagePart otherPart = obj as WrappedDownloadLinkMessagePart;
            return this.Equals(otherPart);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
