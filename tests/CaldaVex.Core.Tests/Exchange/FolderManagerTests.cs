using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Exchange;
using CaldaVex.Core.Infrastructure.Exchange.Ews;
using CaldaVex.Core.Infrastructure.Exchange.MailboxServices;
using Xunit;

namespace CaldaVex.Core.Tests.Exchange
{
    public class FolderManagerTests
    {
        private sealed class FakeProxy : IWrappedExchangeWebServiceProxy
        {
            private static readonly ExchangeDiagnosticHeaders Headers = new ExchangeDiagnosticHeaders("r", "b", "f");

            public WrappedFindFolderResponseMessage Found;
            public WrappedItemInfoResponseMessage<WrappedFolder> Created;
            public readonly List<string> Calls = new List<string>();

            public Task<ExchangeResponse<IEnumerable<WrappedFindFolderResponseMessage>>> FindFoldersAsync(WrappedFolderResponseShape folderResponseShape, WrappedFolderQueryTraversal traversalType, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, string operationId)
            {
                Calls.Add("find " + ((WrappedDistinguishedFolderId)parentFolderIds.Single()).Name);
                return Task.FromResult(new ExchangeResponse<IEnumerable<WrappedFindFolderResponseMessage>>(new[] { Found }, Headers));
            }

            public Task<ExchangeResponse<IEnumerable<WrappedItemInfoResponseMessage<WrappedFolder>>>> CreateFoldersAsync(IEnumerable<WrappedFolder> folders, IWrappedFolderId parentFolderId, string operationId)
            {
                Calls.Add("create " + folders.Single().DisplayName + " in " + ((WrappedDistinguishedFolderId)parentFolderId).Name);
                return Task.FromResult(new ExchangeResponse<IEnumerable<WrappedItemInfoResponseMessage<WrappedFolder>>>(new[] { Created }, Headers));
            }

            public void Initialize(string emailAddress, string exchangeWebServiceAbsoluteUrl) => throw new NotSupportedException();
            public void Dispose() { }
            public Task<ExchangeResponse<IEnumerable<WrappedEmptyFolderResponseMessage>>> EmptyFolderAsync(IWrappedFolderId folderId, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<IEnumerable<WrappedItemsResponseMessage<WrappedMessageItem>>>> GetItemsAsync(IEnumerable<WrappedBaseItemId> itemIds, WrappedItemResponseShape shape, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<WrappedItemsResponseMessage<WrappedMessageItem>>> CreateItemAsync(WrappedMessageDisposition wrappedMessageDisposition, IWrappedFolderId targetFolderId, WrappedMessageItem wrappedMessageItem, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<IEnumerable<WrappedFindItemResponseMessage>>> FindItemsAsync(WrappedItemResponseShape itemResponseShape, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, WrappedIndexedPageView pageView, IEnumerable<WrappedFieldOrder> sortOrder, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<IEnumerable<WrappedDeleteFolderResponseMessage>>> DeleteFoldersAsync(IEnumerable<IWrappedFolderId> folderIds, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<WrappedGetImItemListResponseMessage>> GetImItemListAsync(string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<WrappedAddNewImContactToGroupResponseMessage>> AddNewImContactToGroupAsync(WrappedAddNewImContactToGroup addNewImContactToGroupType, string operationId) => throw new NotSupportedException();
            public Task<ExchangeResponse<WrappedRemoveContactFromListResponseMessage>> RemoveContactFromImListAsync(WrappedItemId itemId, string operationId) => throw new NotSupportedException();
        }

        private readonly FakeProxy proxy = new FakeProxy();

        [Fact]
        public async Task MissingHistoryFolderIsCreatedUnderTheMessageFolderRoot()
        {
            proxy.Found = new WrappedFindFolderResponseMessage { ResponseClass = WrappedResponseClassType.Success, RootFolder = new WrappedFindFolderParent { Items = new WrappedFolder[0] } };
            proxy.Created = new WrappedItemInfoResponseMessage<WrappedFolder> { ResponseClass = WrappedResponseClassType.Success, Items = new[] { new WrappedFolder { FolderId = new WrappedFolderId { Id = "F1" } } } };
            var manager = new ConversationHistoryFolderManager(new ExchangeServicesTypeConverter(), proxy, new GuidUniqueIdProvider());

            await manager.EnsureFolderExistsAsync();

            Assert.Equal(new[] { "find MessageFolderRoot", "create Conversation History in MessageFolderRoot" }, proxy.Calls);
            Assert.Equal("F1", ((WrappedFolderId)manager.FolderId).Id);
        }

        [Fact]
        public async Task FolderExistsAnswerToCreationLooksTheFolderUpAgainAndReportsThatLookupsFailure()
        {
            proxy.Found = new WrappedFindFolderResponseMessage { ResponseClass = WrappedResponseClassType.Error, ResponseCode = WrappedResponseCode.ServerBusy };
            proxy.Created = new WrappedItemInfoResponseMessage<WrappedFolder> { ResponseClass = WrappedResponseClassType.Error, ResponseCode = WrappedResponseCode.FolderExists };
            var manager = new MissedConversationsFolderManager(new ExchangeServicesTypeConverter(), proxy, new GuidUniqueIdProvider());

            var failure = await Assert.ThrowsAsync<ExchangeRequestException>(() => manager.EnsureFolderExistsAsync());

            Assert.Equal(new[] { "find SearchFolders", "create Missed Conversations in SearchFolders", "find SearchFolders" }, proxy.Calls);
            Assert.Equal(ExchangeRequestFailureReason.Infrastructure, failure.FailureReason);
        }
    }
}
