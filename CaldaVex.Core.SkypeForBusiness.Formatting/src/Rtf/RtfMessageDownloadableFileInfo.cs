using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    /// <summary>
    /// Encapsulates information about a downloadable file in an roundtrip-convertible RTF-formatted
    /// message.
    /// </summary>
    public class RtfMessageDownloadableFileInfo : IEquatable<RtfMessageDownloadableFileInfo>
    {
        /// <summary>
        /// Initializes a new <see cref="RtfMessageDownloadableFileInfo"/> instance with
        /// the specified parameters.
        /// </summary>
        /// <param name="messagePartPlaceholderId">
        /// The ID of the associated message part placeholder.
        /// </param>
        /// <param name="fileName">
        /// The name of the file.
        /// </param>
        /// <param name="fileSizeBytes">
        /// The size of the file in bytes.
        /// </param>
        /// <param name="fileId">
        /// The ID of the file in Lync Server/Skype for Business.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="fileName"/> or <paramref name="fileId"/> are null references.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If <paramref name="fileSizeBytes"/> isn't within the range
        /// <c>[0, <see cref="Int64.MaxValue"/>]</c>, or if
        /// <paramref name="messagePartPlaceholderId"/> isn't within the range
        /// <c>[0, <see cref="Int32.MaxValue"/>]</c>.
        /// </exception>
        public RtfMessageDownloadableFileInfo(int messagePartPlaceholderId, string fileName,
            long fileSizeBytes, string fileId)
        {
            // Validate parameters
            AssertionHelper.InRange(int.MaxValue, messagePartPlaceholderId, "messagePartPlaceholderId");
            // The placeholder ID must be in the range from 0 to int.MaxValue, and the file size
            // must not be negative.
            AssertionHelper.NotNull(fileId, "fileId");
            AssertionHelper.NotNull(fileName, "fileName");
            AssertionHelper.InRange(long.MaxValue, fileSizeBytes, "fileSizeBytes");

            MessagePartPlaceholderId = messagePartPlaceholderId;
            FileId = fileId;
            FileName = fileName;
            FileSizeBytes = fileSizeBytes;
        }

        /// <summary>
        /// Gets the ID of the message part associated with this instance.
        /// </summary>
        public int MessagePartPlaceholderId { get; }

        /// <summary>
        /// Gets the ID of the file in Lync Server/Skype for Business.
        /// </summary>
        public string FileId { get; }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public string FileName { get; }

        /// <summary>
        /// Gets the size of the file in bytes.
        /// </summary>
        public long FileSizeBytes { get; }

        /// <summary>
        /// Determines if this instance has the same value as another.
        /// </summary>
        /// <param name="other">
        /// The other instance to compare to this instance.
        /// </param>
        /// <returns>
        /// <c>True</c> if the two instances represent the same value, otherwise <c>false</c>.
        /// </returns>
        public bool Equals(RtfMessageDownloadableFileInfo other)
        {
            // The placeholder ID is left out of equality, so the same file attached at two
            // placeholders compares equal.
            return other != null && FileName.Equals(other.FileName, StringComparison.Ordinal) &&
                FileSizeBytes.Equals(other.FileSizeBytes) && FileId.Equals(other.FileId, StringComparison.Ordinal);
        }

        /// <summary>
        /// Determines if this instance has the same value as another object.
        /// </summary>
        /// <param name="obj">
        /// The object to compare to this instance.
        /// </param>
        /// <returns>
        /// <c>True</c> if this instance has the same value as <paramref name="obj"/> assuming
        /// the object is a non-null reference to an <see cref="RtfMessageDownloadableFileInfo"/> instance,
        /// otherwise <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as RtfMessageDownloadableFileInfo);
        }

        /// <summary>
        /// Gets the hash code of this instance.
        /// </summary>
        /// <returns>
        /// The hash code of this instance.
        /// </returns>
        public override int GetHashCode()
        {
            // Hashing only the file ID agrees with Equals, because equal instances always have the
            // same file ID.
            return FileId.GetHashCode();
        }

        /// <summary>
        /// Gets a human-readable string representation of this object.
        /// </summary>
        /// <returns>
        /// The human-readable string representation of this object.
        /// </returns>
        public override string ToString()
        {
            return string.Format(
                "[RTF File Info: Message Part Placeholder ID='{0}', File ID='{1}', File Name='{2}', " +
                    "File Size Bytes='{3}']",
                    MessagePartPlaceholderId, FileId, FileName, FileSizeBytes);
        }
    }
}
