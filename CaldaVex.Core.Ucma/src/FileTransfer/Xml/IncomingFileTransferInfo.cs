using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Represents the information extracted from an incoming file transfer request,
    /// containing the file information and the request ID.
    /// </summary>
    public sealed class IncomingFileTransferInfo
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="IncomingFileTransferInfo"/> instance
        /// with the given values.
        /// </summary>
        /// <param name="fileInfo">
        /// The file information of the file transfer.
        /// </param>
        /// <param name="requestId">
        /// The unique request ID of the file transfer.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="fileInfo"/> is <c>null</c>.
        /// </exception>
        internal IncomingFileTransferInfo(FileInfo fileInfo, int requestId)
        {
            // requestId has no range check; any int parsed from the message is accepted.
            AssertionHelper.NotNull(fileInfo, nameof(fileInfo));

            FileInfo = fileInfo;
            RequestId = requestId;
        }

        /// <summary>
        /// Gets the file information.
        /// </summary>
        public FileInfo FileInfo { get; }

        /// <summary>
        /// Gets the request ID.
        /// </summary>
        public int RequestId { get; }
    }
}
