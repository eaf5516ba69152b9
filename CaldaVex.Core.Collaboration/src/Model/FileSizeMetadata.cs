/*
 * Pairs a file size in bytes with a text description of that size as read-only file metadata, and
 * renders both in a bracketed string.
 */
using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    public sealed class FileSizeMetadata : IFileMetadata
    {
        public FileSizeMetadata(Int64 fileSizeBytes, String fileSizeDescription)
        {
            // Size must lie in 1 to Int64.MaxValue, and the description below must be neither null
            // nor empty.
            AssertionHelper.InRange(1L, Int64.MaxValue, fileSizeBytes, "fileSizeBytes");
            AssertionHelper.NotNullOrEmpty(fileSizeDescription, "fileSizeDescription");

            FileSizeBytes = fileSizeBytes;
            FileSizeDescription = fileSizeDescription;
        }

        public Int64 FileSizeBytes { get; }
        public String FileSizeDescription { get; }

        public override String ToString()
        {
            return String.Format("[File Size Metadata: File Size='{0}', File Size Description='{1}']", FileSizeBytes, FileSizeDescription);
        }
    }
}
