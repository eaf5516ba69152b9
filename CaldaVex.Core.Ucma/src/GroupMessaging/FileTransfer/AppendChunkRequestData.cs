using System;
using System.IO;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// Represents arguments to pass to an append chunk file data request.
    /// </summary>
    internal sealed class AppendChunkRequestData
    {
        /// <summary>
        /// Initializes a new <see cref="AppendChunkRequestData" /> instance.
        /// </summary>
        /// <param name="token">The authentication token used to access the file.</param>
        /// <param name="groupId">The id of the persistent chat group the file lies in.</param>
        /// <param name="repositoryFileName">The repository file name to retrieve.</param>
        /// <param name="chunkContent">The content the chunk consists of.</param>
        /// <param name="chunkSize">The size of the actually present chunk.</param>
        /// <param name="offset">The offset in bytes where to write the chunk.</param>
        /// <param name="fileSize">The current size of the file (also the maximum offset this chunk to write can be started at).</param>
        /// <param name="maxFileSize">The maximum file size as reported by <c>S4B</c> server.</param>
        public AppendChunkRequestData(string token, string groupId, string repositoryFileName, Stream chunkContent, long chunkSize, long offset, long fileSize, long maxFileSize)
        {
            // A token, group id and repository file name are required for every append request.
            AssertionHelper.NotNullOrEmpty(token, nameof(token));
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));
            AssertionHelper.NotNullOrEmpty(repositoryFileName, nameof (repositoryFileName));
            AssertionHelper.NotNull(chunkContent, nameof(chunkContent));
            // All four sizes are longs but bounded to the Int32 range, so casting any of them to
            // int cannot overflow; zero is accepted for each.
            AssertionHelper.InRange(0, Int32.MaxValue, chunkSize, nameof(chunkSize));
            // The constructor does not compare the offset with FileSize or MaxFileSize; those
            // limits belong to whoever builds the request.
            AssertionHelper.InRange(0, Int32.MaxValue, offset, nameof(offset));
            AssertionHelper.InRange(0, Int32.MaxValue, fileSize, nameof(fileSize));
            AssertionHelper.InRange(0, Int32.MaxValue, maxFileSize, nameof(maxFileSize));

            Token = token;
            GroupId = groupId;
            RepositoryFileName = repositoryFileName;
            // The stream is stored as given and not read, copied or disposed here, so its position
            // and lifetime stay with the caller.
            ChunkContent = chunkContent;
            ChunkSize = chunkSize;
            Offset = offset;
            FileSize = fileSize;
            // BytesWritten is not set by the constructor and stays 0 until it is assigned after
            // the request.
            MaxFileSize = maxFileSize;
        }

        /// <summary>
        /// Gets the authentication token used to access the file.
        /// </summary>
        public string Token { get; }

        /// <summary>
        /// Gets the id of the persistent chat group the file lies in.
        /// </summary>
        public string GroupId { get; }

        /// <summary>
        /// Gets the repository file name to retrieve.
        /// </summary>
        public string RepositoryFileName { get; }

        /// <summary>
        /// Gets the content the chunk consists of.
        /// </summary>
        public Stream ChunkContent { get; }

        /// <summary>
        /// Gets the size of the actually present chunk.
        /// </summary>
        public long ChunkSize { get; }

        /// <summary>
        /// Gets the offset in bytes at which to write the chunk.
        /// </summary>
        public long Offset { get; }

        /// <summary>
        /// Gets the current size of the file (also the maximum offset this chunk to write can be started at).
        /// </summary>
        public long FileSize { get; }

        /// <summary>
        /// Gets the maximum file size as reported by <c>S4B</c> server.
        /// </summary>
        public long MaxFileSize { get; }

        /// <summary>
        /// Gets or sets the number of bytes written when the HTTP transaction was completed. 
        /// </summary>
        public long BytesWritten { get; set; }
    }
}
