using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using CaldaVex.Core.Common.Wcf;
using CaldaVex.Core.Infrastructure.Exchange.Ews;

namespace CaldaVex.Core.Infrastructure.Exchange.MailboxServices
{
    /// <summary>
    /// Converts between the raw EWS types and our special ones.
    /// </summary>
    internal interface IExchangeServicesTypeConverter
    {
        /// <summary>
        /// Converts a <see cref="AbstractConversationItem"/> into a <see cref="WrappedMessageItem"/>.
        /// </summary>
        /// <param name="conversationItem">The <see cref="AbstractConversationItem"/> to convert.</param>
        /// <returns>The newly created instance.</returns>
        WrappedMessageItem GetWrappedMessageItem(AbstractConversationItem conversationItem);

        /// <summary>
        /// Converts a <see cref="WrappedMessageItem"/> into a <see cref="ConversationHistoryItem"/>.
        /// </summary>
        /// <param name="item">The <see cref="WrappedMessageItem"/> to convert.</param>
        /// <returns>The newly created instance.</returns>
        ConversationHistoryItem GetConversationItem(WrappedMessageItem item);

        /// <summary>
        /// Gets a new WrappedItemId with the specified itemId.
        /// </summary>
        /// <param name="itemId">The itemId.</param>
        /// <returns>The newly created instance.</returns>
        WrappedItemId GetWrappedItemId(string itemId);

        /// <summary>
        /// Gets an instance of WrappedItemResponseShape that contains the correct properties required to get a <see cref="ConversationHistoryItem"/>.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedItemResponseShape GetConversationItemResponseShape();

        /// <summary>
        /// Gets an instance of WrappedItemResponseShape that only contains the item ID.
        /// </summary>
        WrappedItemResponseShape GetIdOnlyConversationItemResponseShape();

        /// <summary>
        /// Gets a list of wrapped field orderings in descending date order.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        IEnumerable<WrappedFieldOrder> GetDescendingDateOrdering();

        /// <summary>
        /// Gets a new instance of WrappedIndexedPageView with the specified pageSize and offset.
        /// </summary>
        /// <param name="pageSize">The maximum number of results to return.</param>
        /// <param name="offset">The offset to use when a paging view is being used.</param>
        /// <returns>The newly created instance.</returns>
        WrappedIndexedPageView GetWrappedIndexedPageView(int pageSize, int offset);

        /// <summary>
        /// Gets a new instance of WrappedSearchExpression (IWrappedSearchExpression)
        /// for the specified remote user ID.
        /// </summary>
        /// <param name="userId">The remote user ID.</param>
        /// <returns>The newly created instance.</returns>
        IWrappedSearchExpression GetWrappedSearchExpressionForRemoteUserId(string userId);

        /// <summary>
        /// Gets the item ID from the specified <see cref="WrappedMessageItem"/>.
        /// </summary>
        /// <param name="wrappedMessageItem">
        /// The wrapped message item to get the itemId from.
        /// </param>
        /// <returns>The specified item's Id.</returns>
        string GetItemId(WrappedMessageItem wrappedMessageItem);

        /// <summary>
        /// Gets the correct conversation item result from the specified find item response message.
        /// </summary>
        /// <param name="wrappedFindItemResponseMessage">
        /// The wrapped find item response message to get the result from.
        /// </param>
        /// <returns>The newly created instance.</returns>
        FindConversationItemsResult GetFindConversationItemResult(
            WrappedFindItemResponseMessage wrappedFindItemResponseMessage);

        /// <summary>
        /// Gets a new wrapped folder with the correct properties for the conversation history folder.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedFolder GetWrappedConversationHistoryFolder();

        /// <summary>
        /// Gets the distinguished folder ID for the root folder.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedDistinguishedFolderId GetRootDistinguishedFolderId();

        /// <summary>
        /// Gets a folder response shape the contains the required properties for folders.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedFolderResponseShape GetFolderResponseShape();

        /// <summary>
        /// Gets the wrapped restriction required by the conversation history folder. 
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedRestriction GetWrappedConversationHistoryFolderRestriction();

        /// <summary>
        /// Gets a wrapped folder ID for the Conversation History folder from the specified
        /// find response message.
        /// </summary>
        /// <param name="findQueryResponse">
        /// The find query response used to generate the ID.
        /// </param>
        /// <returns>The newly created instance.</returns>
        WrappedFolderId GetConversationHistoryFolderIdFromFindResponse(
            WrappedFindFolderResponseMessage findQueryResponse);

        /// <summary>
        /// Gets a wrapped folder ID for the MIsed Conversations folder from the specified
        /// find response message.
        /// </summary>
        /// <param name="findFolderResponseMessage">
        /// The find query response used to generate the ID.
        /// </param>
        /// <returns>The newly created instance.</returns>
        WrappedFolderId GetMissedConversationsFolderIdFromFindResponse(
            WrappedFindFolderResponseMessage findFolderResponseMessage);

        /// <summary>
        /// Gets the wrapped restriction required by the missed conversation folder. 
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedRestriction GetWrappedMissedConversationsFolderRestriction();

        /// <summary>
        /// Gets the correct wrapped distinguished folder ID for the search folders root folder.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedDistinguishedFolderId GetSearchFoldersRootDistinguishedFolderId();

        /// <summary>
        /// Gets the wrapped missed conversations folder.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedFolder GetWrappedMissedConversationsFolder();

        /// <summary>
        /// Gets the distinguished folder Id type for the inbox folder.
        /// </summary>
        /// <returns>The newly created instance.</returns>
        WrappedDistinguishedFolderId GetInboxFoldersDistinguishedFolderId();

        /// <summary>
        /// Maps the response code carried by an Exchange web services reply onto the failure
        /// reasons the rest of the code reports, so callers branch on ExchangeRequestFailureReason
        /// rather than on raw server codes.
        /// </summary>
        ExchangeRequestFailureReason ConvertResponseCodeToFailureReason(WrappedResponseCode wrappedResponseCode);

        /// <summary>
        /// Gives a WcfRequestException the same ExchangeRequestFailureReason vocabulary as
        /// ConvertResponseCodeToFailureReason, so a request that fails in transport and one the
        /// server rejects are reported alike.
        /// </summary>
        ExchangeRequestFailureReason ConvertWcfExceptionToFailureReason(WcfRequestException wcfRequestException);

        /// <summary>
        /// Tells whether the given message item is an instant-message item, judged from the item
        /// itself rather than from the folder it came from.
        /// </summary>
        bool GetIsInstantMessageItem(WrappedMessageItem messageItem);

        /// <summary>
        /// Builds the wrapped request that adds the contact with this item ID to an
        /// instant-messaging contact group, carrying the display name given with it. The arguments
        /// arrive as passed to IExchangeServicesCoordinator.AddNewImContactToGroupAsync.
        /// </summary>
        WrappedAddNewImContactToGroup GetWrappedAddContactToGroup(string contactId, string displayName);

        /// <summary>
        /// Given a persona type, gets the underlying contact ID if the persona type
        /// represents a contact.
        /// </summary>
        /// <param name="persona">The persona item.</param>
        /// <returns>The wrapped item id if the item type was the correct type, otherwise null.</returns>
        WrappedItemId TryGetContactItemId(WrappedPersona persona);

        /// <summary> 
        /// Gets a new instance of IWrappedSearchExpression  
        /// for items received since the specified date. 
        /// </summary> 
        /// <param name="date">The start date.</param> 
        /// <returns>The newly created instance.</returns> 
        IWrappedSearchExpression GetWrappedSearchExpressionForReceivedSince(DateTimeOffset date);

        /// <summary>
        /// Takes the specified list of search expressions and joins them
        /// together using the AND operator.
        /// </summary>
        /// <param name="searchExpressions">The list of search expressions to join.</param>
        /// <returns>A single search expression for the total result of the operation.</returns>
        IWrappedSearchExpression JoinSearchExpressions(params IWrappedSearchExpression[] searchExpressions);

        /// <summary>
        /// Takes the specified expression and converts it into a restriction.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>The newly created instance.</returns>
        WrappedRestriction GetWrappedRestrictionForSearchExpression(IWrappedSearchExpression expression);
    }
}
