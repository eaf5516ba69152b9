using System.IO;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat.WebService;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    #region using directives

    #endregion

    /// <summary>
    /// File transfer TAP-style operation factory class (internal).
    /// </summary>
    internal sealed class FileTransferAsyncOperationFactory : IFileTransferAsyncOperationFactory
    {
        #region private readonly members

        /// <summary>
        /// File transfer client class
        /// </summary>
        private readonly IFileTransferClient fileTransferClient;

        /// <summary>
        /// Wrapped file service client factory interface instance
        /// </summary>
        private readonly IWrappedFileServiceClientFactory fileServiceClientFactory;

        /// <summary>
        /// File size description generator interface instance
        /// </summary>
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;

        #endregion

        #region public construction

        /// <summary>
        /// Constructs a file transfer client instance.
        /// </summary>
        /// <param name="fileTransferClient">File transfer client class instance</param>
        /// <param name="fileServiceClientFactory">File service client factory class instance</param>
        /// <param name="fileSizeDescriptionGenerator">File size description generator class instance</param>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileTransferClient"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileServiceClientFactory"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileSizeDescriptionGenerator"/> parameter is null.</exception>
        public FileTransferAsyncOperationFactory(
            IFileTransferClient fileTransferClient,
            IWrappedFileServiceClientFactory fileServiceClientFactory,
            IFileSizeDescriptionGenerator fileSizeDescriptionGenerator)
        {
            // All three dependencies are checked before any field is assigned, so a failed check
            // leaves no half-built factory behind and every later call can rely on the fields
            // being non-null.
            AssertionHelper.NotNull(fileTransferClient, "fileTransferClient");
            AssertionHelper.NotNull(fileServiceClientFactory, "fileServiceClientFactory");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");

            this.fileTransferClient = fileTransferClient;
            this.fileServiceClientFactory = fileServiceClientFactory;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
        }

        #endregion

        #region public instance methods

        /// <summary>
        /// Create instance implementation members to asynchronously download a file.
        /// </summary>
        /// <param name="fileId">Requested file ID</param>
        /// <param name="chatId">Persistent chat session ID</param>
        /// <param name="groupChatEndpoint">Group chat endpoint instance</param>
        /// <returns>File transfer response object</returns>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileId"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="fileId"/> parameter is empty.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="chatId"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="chatId"/> parameter is empty.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="groupChatEndpoint"/> parameter is null.</exception>
        public IAsyncOperation<FileTransferResponse> CreateDownloadFileAsyncOperation(
            string fileId, string chatId, IWrappedGroupChatEndpoint groupChatEndpoint)
        {
            // Both identifiers are checked before anything is built, so a null value raises
            // ArgumentNullException and an empty string raises ArgumentException at creation time
            // rather than inside the background operation.
            AssertionHelper.NotNullOrEmpty(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            // The endpoint is only checked for null; its connection state is left for the
            // operation to deal with when it runs.
            AssertionHelper.NotNull(groupChatEndpoint, "groupChatEndpoint");

            // The download operation gets the same shared client, factory and describer that every
            // operation from this factory gets; nothing here copies or scopes them per call, so
            // they must tolerate use by several operations at once.
            return new DownloadFileAsyncOperation(
                fileId, chatId, groupChatEndpoint, this.fileTransferClient, this.fileServiceClientFactory,
                this.fileSizeDescriptionGenerator);
        }

        /// <summary>
        /// Create instance implementation members to asynchronously upload a file.
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="chatId">Persistent chat session ID</param>
        /// <param name="fileContent">File content</param>
        /// <param name="groupChatEndpoint">Group chat endpoint instance</param>
        /// <returns>File transfer response object</returns>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileName"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="fileName"/> parameter is empty.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="chatId"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentException">If the <paramref name="chatId"/> parameter is empty.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="fileContent"/> parameter is null.</exception>
        /// <exception cref="System.ArgumentNullException">If the <paramref name="groupChatEndpoint"/> parameter is null.</exception>
        public IAsyncOperation<FileTransferResponse> CreateUploadFileAsyncOperation(
            string fileName, string chatId, Stream fileContent, IWrappedGroupChatEndpoint groupChatEndpoint)
        {
            // The file name gets the same null-or-empty check as the chat ID; whitespace-only
            // names are not rejected by this check.
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            // Only null is rejected here; an empty stream or one already read to its end passes
            // this check and reaches the upload as it stands.
            AssertionHelper.NotNull(fileContent, "fileContent");
            AssertionHelper.NotNull(groupChatEndpoint, "groupChatEndpoint");

            // Unlike the download path, this passes a caller-owned stream into the operation; the
            // factory does not read, rewind or dispose it, so the caller must keep it open and
            // positioned until the operation has finished with it.
            return new UploadFileAsyncOperation(
                fileName, chatId, fileContent, groupChatEndpoint, this.fileTransferClient, this.fileServiceClientFactory,
                this.fileSizeDescriptionGenerator);
        }

        #endregion
    }
}
