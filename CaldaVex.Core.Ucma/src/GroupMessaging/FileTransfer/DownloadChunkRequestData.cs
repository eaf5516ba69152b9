using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// Represents arguments to pass to a download chunk file data request.
    /// </summary>
    internal sealed class DownloadChunkRequestData
    {
        /// <summary>
        /// Initializes a new <see cref="DownloadChunkRequestData" /> instance.
        /// </summary>
        /// <param name="token">The authentication token used to access the file.</param>
        /// <param name="groupId">The id of the persistent chat group the file lies in.</param>
        /// <param name="repositoryFileName">The repository file name to retrieve.</param>
        /// <param name="offset">The offset in bytes where to download the chunk from.</param>
        /// <param name="bufferSize">The size of the chunk to download (a maximum number of bytes to read).</param>
        public DownloadChunkRequestData(string token, string groupId, string repositoryFileName, long offset, long bufferSize)
        {
            // A token, group id and repository file name are required for every download request.
            AssertionHelper.NotNullOrEmpty(token, nameof(token));
            AssertionHelper.NotNullOrEmpty(groupId, nameof(groupId));
            AssertionHelper.NotNullOrEmpty(repositoryFileName, nameof(repositoryFileName));
            // The offset starts at 0 and is held to the Int32 range, so casting it to int cannot
            // overflow.
            AssertionHelper.InRange(0, Int32.MaxValue, offset, nameof(offset));
            // The buffer size must be at least 1, unlike the append chunk size, so a download
            // request always asks for at least one byte.
            AssertionHelper.InRange(1, Int32.MaxValue, bufferSize, nameof(bufferSize));

            Token = token;
            GroupId = groupId;
            RepositoryFileName = repositoryFileName;
            Offset = offset;
            BufferSize = bufferSize;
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
        /// Gets the offset in bytes at which to download.
        /// </summary>
        public long Offset { get; }

        /// <summary>
        /// Gets the size of the chunk to download (a maximum number of bytes to read).
        /// </summary>
        public long BufferSize { get; }
    }
}
