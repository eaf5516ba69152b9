/*
 * A message part that points at a file by id, together with its file name and a size text. All
 * three values are required to be non-null.
 */
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public sealed class DownloadLinkMessagePart : IMessagePart
    {
        public DownloadLinkMessagePart(IFileId fileId, string fileName, string fileSizeDescription)
        {
            AssertionHelper.NotNull(fileId, "fileId");
            AssertionHelper.NotNull(fileName, "fileName");
            AssertionHelper.NotNull(fileSizeDescription, "fileSizeDescription");
            FileId = fileId;
            FileName = fileName;
            FileSizeDescription = fileSizeDescription;
        }

        public IFileId FileId { get; }
        public string FileName { get; }
        public string FileSizeDescription { get; }

        public bool Equals(IMessagePart other)
        {
            var link = other as DownloadLinkMessagePart;
            // All three values must match. The two strings use the default ordinal string
            // equality, and the id is compared through its own Equals.
            return link != null && link.FileId.Equals(FileId) && string.Equals(link.FileSizeDescription, FileSizeDescription) && string.Equals(link.FileName, FileName);
        }

        public override bool Equals(object obj)
        {
            var link = obj as DownloadLinkMessagePart;
            return Equals(link);
        }

        public override int GetHashCode()
        {
            // Hashing only the id agrees with Equals as long as IFileId's hash agrees with its own
            // Equals. Parts with the same id but different names simply share a hash.
            return FileId.GetHashCode();
        }

        public override string ToString()
        {
            return $"[DownloadLink: FileID='{FileId}', FileName='{FileName}', FileSizeDescription='{FileSizeDescription}']";
        }
    }
}
