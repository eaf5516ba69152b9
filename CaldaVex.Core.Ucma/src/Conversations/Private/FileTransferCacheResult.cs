namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>Represents the result of caching the content of a file transfer.</summary>
    internal sealed class FileTransferCacheResult
    {
        public FileTransferCacheResult(string fileId, long fileSizeBytes)
        {
            AssertionHelper.NotNullOrEmpty(fileId, "fileId");
            // A zero-byte file is rejected; the size must be at least one byte.
            AssertionHelper.InRange(1, long.MaxValue, fileSizeBytes, "fileSizeBytes");

            this.FileId = fileId;
            this.FileSizeBytes = fileSizeBytes;
        }

        /// <summary>
        ///     Gets the ID of the transferred file.
        /// </summary>
        public string FileId { get; }

        /// <summary>
        ///     Gets the size of the transferred file.
        /// </summary>
        public long FileSizeBytes { get; }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format(
                "[File Transfer Cache Result: File ID='{0}', Content Length Bytes='{1}']",
                this.FileId,
                this.FileSizeBytes);
        }
    }
}
