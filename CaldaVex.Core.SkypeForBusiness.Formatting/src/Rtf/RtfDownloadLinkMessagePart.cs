/*
 * Value object for a resolved download link in an RTF message, holding the file name, the size in
 * bytes and the file ID. Equality compares all three fields, with ordinal string comparison, while
 * the hash uses only the file ID, which keeps equal parts hashing alike.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class RtfDownloadLinkMessagePart : IRtfMessagePart, IEquatable<IRtfMessagePart>
    {
        public RtfDownloadLinkMessagePart(string fileName, long fileSizeBytes, string fileId)
        {
            AssertionHelper.NotNull(fileId, nameof(fileId));
            AssertionHelper.NotNull(fileName, nameof(fileName));
            AssertionHelper.InRange(long.MaxValue, fileSizeBytes, nameof(fileSizeBytes));

            this.FileName = fileName;
            this.FileSizeBytes = fileSizeBytes;
            this.FileId = fileId;
        }

        public string FileId { get; }

        public string FileName { get; }

        public long FileSizeBytes { get; }

        public bool Equals(IRtfMessagePart other)
        {
            // Unlike Equals(object), this overload asserts on a null argument instead of returning
            // false; a part of any other type simply compares unequal.
            AssertionHelper.NotNull(other, nameof(other));

            if (other is RtfDownloadLinkMessagePart otherDownloadLink &&
                this.FileName.Equals(otherDownloadLink.FileName, StringComparison.Ordinal) &&
                this.FileSizeBytes.Equals(otherDownloadLink.FileSizeBytes) &&
                this.FileId.Equals(otherDownloadLink.FileId, StringComparison.Ordinal))
            {
                return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            var other = obj as RtfDownloadLinkMessagePart;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // Two parts with the same ID but different names hash alike yet compare unequal, which
            // is permitted for hash codes.
            return this.FileId.GetHashCode();
        }

        public override string ToString()
        {
            return $"[RTF Download Link Message Part: File ID='{this.FileId}', File Name='{this.FileName}', File Size Bytes='{this.FileSizeBytes}']";
        }
    }
}
