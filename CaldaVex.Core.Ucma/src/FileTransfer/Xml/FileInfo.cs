using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Represents the file information for a file transfer.
    /// </summary>
    public sealed class FileInfo
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="FileInfo"/> class
        /// with the provided file name, file id and file size.
        /// </summary>
        /// <param name="id">
        /// The file transfer ID.
        /// </param>
        /// <param name="name">
        /// The file name.
        /// </param>
        /// <param name="size">
        /// The file size.
        /// </param>
        public FileInfo(string id, string name, long size)
        {
            // ID and name must be non-empty because the serializer writes both into required XML
            // elements.
            AssertionHelper.NotNullOrEmpty(id, nameof(id));
            AssertionHelper.NotNullOrEmpty(name, nameof(name));

            Id = id;
            Name = name;
            // Size is not range-checked here; the parser passes 0 when the size element is absent
            // and rejects negative or zero values it reads.
            Size = size;
        }

        /// <summary>
        /// Gets the file transfer ID.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        public long Size { get; }

        /// <summary>
        /// Gets the string representation of the current file information.
        /// </summary>
        /// <returns>
        /// The string representation of the current file information.
        /// </returns>
        public override string ToString()
        {
            // Used in exception messages, so name and ID appear unescaped exactly as received.
            return $"[File Info: File Name='{Name}', File ID ='{Id}', File Size='{Size}']";
        }
    }
}
