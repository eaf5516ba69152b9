using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CaldaVex.Core.Infrastructure.Exchange.Ews
{
    /// <summary>
    /// Calls the Exchange Web Services operations that the application uses, in terms of the
    /// wrapped types. Each call carries an operation ID and returns the diagnostic headers of its
    /// response.
    /// </summary>
    internal interface IWrappedExchangeWebServiceProxy : IDisposable
    {
        /// <summary>
        /// Initializes the proxy for the mailbox with the given email address at the given Exchange
        /// Web Services URL. It may be called only once.
        /// </summary>
        void Initialize(string emailAddress, string exchangeWebServiceAbsoluteUrl);

        /// <summary>
        /// Empties the given folder, subfolders included.
        /// </summary>
        Task<ExchangeResponse<IEnumerable<WrappedEmptyFolderResponseMessage>>> EmptyFolderAsync(IWrappedFolderId folderId, string operationId);

        /// <summary>
        /// Gets the items with the given IDs in the given shape.
        /// </summary>
        Task<ExchangeResponse<IEnumerable<WrappedItemsResponseMessage<WrappedMessageItem>>>> GetItemsAsync(IEnumerable<WrappedBaseItemId> itemIds, WrappedItemResponseShape shape, string operationId);

        /// <summary>
        /// Creates the given message in the given folder.
        /// </summary>
        Task<ExchangeResponse<WrappedItemsResponseMessage<WrappedMessageItem>>> CreateItemAsync(WrappedMessageDisposition wrappedMessageDisposition, IWrappedFolderId targetFolderId, WrappedMessageItem wrappedMessageItem, string operationId);

        /// <summary>
        /// Finds the items in the given folders that match the given restriction, one page at a time.
        /// </summary>
        Task<ExchangeResponse<IEnumerable<WrappedFindItemResponseMessage>>> FindItemsAsync(WrappedItemResponseShape itemResponseShape, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, WrappedIndexedPageView pageView, IEnumerable<WrappedFieldOrder> sortOrder, string operationId);

        /// <summary>
        /// Creates the given folders under the given parent folder.
        /// </summary>
        Task<ExchangeResponse<IEnumerable<WrappedItemInfoResponseMessage<WrappedFolder>>>> CreateFoldersAsync(IEnumerable<WrappedFolder> folders, IWrappedFolderId parentFolderId, string operationId);

        /// <summary>
        /// Finds the folders under the given parent folders that match the given restriction.
        /// </summary>
        Task<ExchangeResponse<IEnumerable<WrappedFindFolderResponseMessage>>> FindFoldersAsync(WrappedFolderResponseShape folderResponseShape, WrappedFolderQueryTraversal traversalType, IEnumerable<IWrappedFolderId> parentFolderIds, WrappedRestriction restriction, string operationId);

        /// <summary>
        /// Gets the instant messaging contact list of the mailbox.
        /// </summary>
        Task<ExchangeResponse<WrappedGetImItemListResponseMessage>> GetImItemListAsync(string operationId);

        /// <summary>
        /// Adds a new instant messaging contact to a group of the contact list.
        /// </summary>
        Task<ExchangeResponse<WrappedAddNewImContactToGroupResponseMessage>> AddNewImContactToGroupAsync(WrappedAddNewImContactToGroup addNewImContactToGroupType, string operationId);

        /// <summary>
        /// Removes the contact with the given ID from the instant messaging contact list.
        /// </summary>
        Task<ExchangeResponse<WrappedRemoveContactFromListResponseMessage>> RemoveContactFromImListAsync(WrappedItemId itemId, string operationId);
    }
}
