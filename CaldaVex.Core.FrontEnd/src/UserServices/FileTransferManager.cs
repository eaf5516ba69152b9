namespace CaldaVex.Core.FrontEnd.UserServices
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.FileTransfer;

    /// <summary>
    /// Transfers the files and photos of one session through its connector. File and photo IDs
    /// arrive serialized, as the client got them; an ID the connector cannot read, and a failed
    /// transfer, a throttled one and one the connector does not support or cannot make in its state, are reported
    /// with the failure reasons of the file transfer service.
    /// </summary>
    internal sealed class FileTransferManager : IFileTransferManager
    {
        private readonly IShimmableConnector connector;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTransferManager"/> class.
        /// </summary>
        /// <param name="connector">The connector of the session.</param>
        public FileTransferManager(IShimmableConnector connector)
        {
            AssertionHelper.NotNull(connector, nameof(connector));

            this.connector = connector;
        }

        /// <summary>
        /// Starts downloading a file of a chat.
        /// </summary>
        /// <param name="fileId">The serialized ID of the file.</param>
        /// <param name="chatId">The ID of the chat the file belongs to.</param>
        /// <returns>The result that gives access to the file.</returns>
        /// <exception cref="FileDownloadInitializationException">The ID is invalid or the download could not start.</exception>
        public async Task<FileDownloadInitializationResult> InitializeFileDownloadAsync(string fileId, string chatId)
        {
            AssertionHelper.NotNull(fileId, nameof(fileId));
            AssertionHelper.NotNull(chatId, nameof(chatId));

            IFileId deserializedFileId;
            try
            {
                deserializedFileId = this.connector.DeserializeFileId(fileId);
            }
            catch (ArgumentException e)
            {
                throw new FileDownloadInitializationException("Cannot download file '" + fileId + "' as its ID is invalid.", e, FileDownloadInitializationFailureReason.InvalidTokenParameters);
            }

            try
            {
                Logger.Verbose("Initializing download of file '{0}' in chat '{1}'.", fileId, chatId);
                var fileTransferResponse = await this.connector.DownloadFileAsync(deserializedFileId, chatId);
                return new FileDownloadInitializationResult(fileTransferResponse);
            }
            catch (FileTransferException e)
            {
                var reason = e.FailureReason == FileTransferFailureReason.NotFound
                    ? FileDownloadInitializationFailureReason.FileNotFound
                    : FileDownloadInitializationFailureReason.Infrastructure;
                throw new FileDownloadInitializationException("Could not initialize download of file '" + fileId + "' in chat '" + chatId + "'.", e, reason);
            }
            catch (Exception e) when (e is OperationThrottledException || e is NotSupportedException || e is InvalidOperationException)
            {
                throw new FileDownloadInitializationException("Could not initialize download of file '" + fileId + "' in chat '" + chatId + "'.", e, GetFailureReason(e, FileDownloadInitializationFailureReason.Throttled,
                    FileDownloadInitializationFailureReason.InvalidToken, FileDownloadInitializationFailureReason.Infrastructure));
            }
        }

        /// <summary>
        /// Starts downloading the photo of a user.
        /// </summary>
        /// <param name="photoId">The serialized ID of the photo.</param>
        /// <returns>The result that gives access to the photo.</returns>
        public Task<IUserPhotoDownloadInitializationResult> InitializeUserPhotoDownloadAsync(string photoId)
        {
            AssertionHelper.NotNull(photoId, nameof(photoId));

            Logger.Verbose("Initializing download of user photo '{0}'.", photoId);
            return this.connector.InitializeUserPhotoDownloadAsync(this.connector.DeserializePhotoId(photoId));
        }

        /// <summary>
        /// Uploads a file to a chat.
        /// </summary>
        /// <param name="fileName">The name of the file.</param>
        /// <param name="chatId">The ID of the chat.</param>
        /// <param name="fileStream">The content of the file.</param>
        /// <returns>The result, with the serialized ID of the uploaded file.</returns>
        /// <exception cref="FileUploadException">The upload failed.</exception>
        public async Task<FileUploadResult> UploadFileAsync(string fileName, string chatId, Stream fileStream)
        {
            AssertionHelper.NotNull(fileName, nameof(fileName));
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(fileStream, nameof(fileStream));

            try
            {
                Logger.Verbose("Uploading file '{0}' to chat '{1}'.", fileName, chatId);
                var fileTransferResponse = await this.connector.UploadFileAsync(fileName, chatId, fileStream);
                return new FileUploadResult(fileTransferResponse, this.connector.SerializeFileId(fileTransferResponse.FileId));
            }
            catch (FileTransferException e)
            {
                var reason = e.FailureReason == FileTransferFailureReason.Invalid
                    ? FileUploadFailureReason.InvalidFileNameOrChatId
                    : FileUploadFailureReason.Infrastructure;
                throw new FileUploadException("Could not upload file '" + fileName + "' to chat '" + chatId + "'.", e, reason);
            }
            catch (Exception e) when (e is OperationThrottledException || e is NotSupportedException || e is InvalidOperationException)
            {
                throw new FileUploadException("Could not upload file '" + fileName + "' to chat '" + chatId + "'.", e, GetFailureReason(e, FileUploadFailureReason.Throttled,
                    FileUploadFailureReason.InvalidFileNameOrChatId, FileUploadFailureReason.Infrastructure));
            }
        }

        /// <summary>
        /// Sets the photo of the local user.
        /// </summary>
        /// <param name="content">The content of the photo.</param>
        /// <param name="cancellationToken">Cancels the operation.</param>
        /// <returns>A task that completes when the photo is set.</returns>
        public Task SetUserPhotoAsync(Stream content, CancellationToken cancellationToken)
        {
            AssertionHelper.NotNull(content, nameof(content));

            return this.connector.SetUserPhotoAsync(content, cancellationToken);
        }

        /// <summary>
        /// Gets the failure reason of a transfer the connector refused: throttled, not supported for the chat (or the
        /// file), or not possible in the connector's state.
        /// </summary>
        private static TReason GetFailureReason<TReason>(Exception exception, TReason throttled, TReason notSupported, TReason invalidOperation)
        {
            return exception is OperationThrottledException ? throttled : exception is NotSupportedException ? notSupported : invalidOperation;
        }
    }
}
