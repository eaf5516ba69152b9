/*
 * Summarizes a batch of uploaded files for a chat: batch and chat IDs, a duration in seconds and
 * the file list. TotalSizeKB is computed on demand by summing the FileSizeKB of each file.
 * ToString reports the file count and the total, treating a null file list as zero for both.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System.Collections.Generic;
    using System.Linq;

    public sealed class FileBatchUploadedEvent : ChatEvent
    {
        public string BatchId
        {
            get;
            set;
        }

        public string ChatId
        {
            get;
            set;
        }

        public int DurationSeconds
        {
            get;
            set;
        }

        public IEnumerable<CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer.UploadedFile> Files
        {
            get;
            set;
        }

        public int TotalSizeKB
        {
            get
            {
                // Files is read once into a local, so the null check and Sum see the same
                // sequence. Files of 10 and 25 give 35. Enumerable.Sum over int throws
                // OverflowException past int.MaxValue.
                IEnumerable<CaldaVex.Core.FrontEnd.Compatibility.Model.FileTransfer.UploadedFile> uploadedFiles = this.Files;

                return uploadedFiles == null
                           ? 0
                           : uploadedFiles.Sum(f => f.FileSizeKB);
            }
        }

        public override string ToString()
        {
            // The file sequence can be enumerated twice here, once by Count and again inside
            // TotalSizeKB, so a deferred query would run twice.
            return $"[File Batch Uploaded Event: Chat ID='{this.ChatId}', Batch ID='{this.BatchId}', File Count='{this.Files?.Count() ?? 0}', Total Size KB='{this.TotalSizeKB}', Duration Seconds='{this.DurationSeconds}']";
        }

        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
