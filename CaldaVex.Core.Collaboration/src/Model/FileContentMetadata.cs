/*
 * Wraps a stream of file content as file metadata, keeping the caller's stream reference as given.
 */
using System.IO;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model
{
    public sealed class FileContentMetadata : IFileMetadata
    {
        public FileContentMetadata(Stream fileContent)
        {
            FileContent = fileContent;
        }

        public Stream FileContent { get; }
    }
}
