using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a mechanism to send a cancel transfer request message to the remote endpoint.
    /// </summary>
    public sealed class CancelTransferRequestMessage : RequestMessage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="CancelTransferRequestMessage"/>
        /// class with the provided endpoint ID and file information.
        /// </summary>
        /// <param name="requestId">
        /// The unique request identifier of the message.
        /// </param>
        /// <param name="fileInfo">
        /// The file information.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="requestId"/> is <c>null</c>.</para>
        /// <para>- OR -</para>
        /// <para><paramref name="fileInfo"/> is <c>null</c>.</para>
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="requestId"/> is <see cref="string.Empty"/>.
        /// </exception>
        public CancelTransferRequestMessage(string requestId, FileInfo fileInfo)
            : base(requestId)
        {
            // The base constructor has already rejected a null or empty request ID before this
            // check runs, so a bad ID is reported ahead of a null file info.
            AssertionHelper.NotNull(fileInfo, nameof(fileInfo));
            // File info is stored by reference and never copied; it is immutable, since FileInfo
            // exposes only getters.
            FileInfo = fileInfo;
        }

        /// <summary>
        /// Gets the file information.
        /// </summary>
        public FileInfo FileInfo { get; }
    }
}
