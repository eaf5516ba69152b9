using System;
using System.IO;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Session;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.GroupMessaging.FileTransfer
{
    /// <summary>
    /// Transfers files of group chats through the group chat endpoint of the pool that hosts each
    /// group. Every transfer runs as an operation in the given buffer, and disposal cancels those
    /// still queued or running.
    /// </summary>
    internal sealed class FileManager<TGroupChatEndpoint> : IFileManager
        where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
    {
        private readonly IEndpointResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver;
        private readonly IFileTransferAsyncOperationFactory fileTransferAsyncOperationFactory;
        private readonly ISimpleAsyncOperationBuffer asyncOperationBuffer;
        private readonly IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver;
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Group File Manager");

        public FileManager(
            IEndpointResolver<IGroupChatEndpointCollection<TGroupChatEndpoint>> groupChatEndpointCollectionResolver,
            IFileTransferAsyncOperationFactory fileTransferAsyncOperationFactory,
            ISimpleAsyncOperationBuffer asyncOperationBuffer,
            IGroupPoolAffinityAddressResolver groupPoolAffinityAddressResolver)
        {
            AssertionHelper.NotNull(groupChatEndpointCollectionResolver, "groupChatEndpointCollectionResolver");
            AssertionHelper.NotNull(fileTransferAsyncOperationFactory, "fileTransferAsyncOperationFactory");
            AssertionHelper.NotNull(asyncOperationBuffer, "asyncOperationBuffer");
            AssertionHelper.NotNull(groupPoolAffinityAddressResolver, "groupPoolAffinityAddressResolver");

            this.groupChatEndpointCollectionResolver = groupChatEndpointCollectionResolver;
            this.fileTransferAsyncOperationFactory = fileTransferAsyncOperationFactory;
            this.asyncOperationBuffer = asyncOperationBuffer;
            this.groupPoolAffinityAddressResolver = groupPoolAffinityAddressResolver;
        }

        public async Task<FileTransferResponse> DownloadFileAsync(IFileId fileId, string chatId)
        {
            AssertionHelper.NotNull(fileId, "fileId");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            this.disposalFlag.AssertNotDisposed("Cannot download a file as this instance has been disposed.");

            // Only files uploaded to group chats are served here.
            var groupConversationFileId = fileId as GroupConversationFileId;
            if (groupConversationFileId == null)
            {
                throw new ArgumentException($"Cannot download file '{fileId}' as the file ID type '{fileId.GetType()}' is not a group conversation file ID.", nameof(fileId));
            }

            var groupChatEndpoint = await this.GetGroupChatEndpointAsync(chatId);

            Logger.Verbose("Queuing download of file '{0}' in group '{1}' through group chat endpoint '{2}'.", fileId, chatId, groupChatEndpoint);

            return await this.asyncOperationBuffer.EnqueueAsync(
                this.fileTransferAsyncOperationFactory.CreateDownloadFileAsyncOperation(groupConversationFileId.FileUploadToken, chatId, groupChatEndpoint));
        }

        public async Task<FileTransferResponse> UploadFileAsync(string fileName, string chatId, Stream content)
        {
            AssertionHelper.NotNullOrEmpty(fileName, "fileName");
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");
            AssertionHelper.NotNull(content, "content");

            this.disposalFlag.AssertNotDisposed("Cannot upload a file as this instance has been disposed.");

            var groupChatEndpoint = await this.GetGroupChatEndpointAsync(chatId);

            Logger.Verbose("Queuing upload of file '{0}' to group '{1}' through group chat endpoint '{2}'.", fileName, chatId, groupChatEndpoint);

            return await this.asyncOperationBuffer.EnqueueAsync(
                this.fileTransferAsyncOperationFactory.CreateUploadFileAsyncOperation(fileName, chatId, content, groupChatEndpoint));
        }

        public void Dispose()
        {
            if (!this.disposalFlag.TrySet())
            {
                return;
            }

            this.asyncOperationBuffer.CancelAll(true);
        }

        private async Task<IWrappedGroupChatEndpoint> GetGroupChatEndpointAsync(string chatId)
        {
            // The group is served by the pool that hosts it.
            var address = await this.groupPoolAffinityAddressResolver.GetPoolAddressAsync(chatId);
            var groupChatEndpoint = this.groupChatEndpointCollectionResolver.Dependency.GetEndpoint(new Uri(address));

            if (groupChatEndpoint == null)
            {
                throw new FileTransferException($"Cannot transfer a file in group '{chatId}' as the group pool hosting the group is not connected.", FileTransferFailureReason.Communication);
            }

            return groupChatEndpoint;
        }
    }
}
