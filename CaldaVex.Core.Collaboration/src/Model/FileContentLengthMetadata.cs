/*
 * Holds a file's content length in bytes as read-only file metadata.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    public sealed class FileContentLengthMetadata : IFileMetadata
    {
        public FileContentLengthMetadata(Int64 contentLengthBytes)
        {
            // Allowed range is 1 to Int64.MaxValue, so zero-length content is excluded.
            AssertionHelper.InRange(1L, Int64.MaxValue, contentLengthBytes, "contentLengthBytes");

            ContentLengthBytes = contentLengthBytes;
        }

        public Int64 ContentLengthBytes { get; }
    }
}
