using System;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.FileTransfer.Xml
{
    /// <summary>
    /// Provides a mechanism to send a publish file request message to the remote endpoint.
    /// </summary>
    public sealed class PublishFileRequestMessage : RequestMessage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="PublishFileRequestMessage"/>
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
        public PublishFileRequestMessage(string requestId, FileInfo fileInfo)
            : base(requestId)
        {
            // The base constructor validates the request ID first, so a null or empty ID is
            // reported ahead of a null file info.
            AssertionHelper.NotNull(fileInfo, nameof(fileInfo));

            // Stored by reference; FileInfo has only getters, so sharing it cannot change this
            // message.
            FileInfo = fileInfo;
        }

        /// <summary>
        /// Gets the file information.
        /// </summary>
        public FileInfo FileInfo { get; }
    }
}
