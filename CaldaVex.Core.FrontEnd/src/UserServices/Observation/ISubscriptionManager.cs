using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Groups;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Session-wide counterpart of ISubscription. Every Flush method drains state, so calling it
    /// twice in a row returns only what changed in between. A response read by one caller is
    /// therefore not seen again by another. Several names differ from ISubscription:
    /// FlushPrivateStateChangedResponses, FlushMultipartyUpdateResponses, FlushCallUpdatedResponses
    /// and FlushContactsUpdateResponse. Any adapter between the two interfaces has to map these by
    /// hand. ISubscription also has FlushConversationHistoryStateChangedResponses, while this
    /// interface has FlushConversationMessagesHistoryStateChangedResponses, whose states are listed
    /// in ConversationMessagesHistoryState.
    /// </summary>
    internal interface ISubscriptionManager
    {
        /// <summary>
        /// Reports whether the session's subscriptions have finished synchronizing. The pending
        /// state itself is reported through FlushSynchronizationResponses.
        /// </summary>
        bool IsSynchronized { get; }

        /// <summary>
        /// Retrieves the responses for changes in add-in settings since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe how
        /// the add-in settings have changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushAddInChangedResponses();

        /// <summary>
        /// Retrieves the responses for changes in client state preferences since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the client state preferences have changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushClientStatePreferencesChangedResponses();

        /// <summary>
        /// Retrieves the responses for changes in messages history metadata for a conversation since the last time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the messages history metadata has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushConversationMessagesHistoryStateChangedResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for changes to the list of messages within a filter since the last time this method was called.
        /// </summary>
        /// <param name="filterId">The identifier for the subject filter.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the list of messages has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushFilterMessagesChangedResponses(string filterId);

        /// <summary>
        /// Retrieves the responses for changes to the unread message count within a filter since the last time this method was called.
        /// </summary>
        /// <param name="filterId">The identifier for the subject filter.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the count of unread message has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushFilterUnreadCountChangedResponses(string filterId);

        /// <summary>
        /// Retrieves the responses for changes to the hashtag count within a filter since the last time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how hashtag count has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushHashtagsChangedResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for changes to the list of messages within a subscription since the last time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the conversation has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushMessagesChangedResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for the current state and lifecycle of a private chat since the last time this method was called.
        /// </summary>
        /// <param name="chatId">The identifier for the subject chat.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the
        /// current state of the private chat since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushPrivateStateChangedResponses(string chatId);

        /// <summary>
        /// Retrieves the responses for changes to the desktop contacts since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the desktop contacts had changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushDesktopContactsChangedResponses();

        /// <summary>
        /// Retrieves the responses for the specified <see cref="GroupDirectoryListEvent"/> in the context of the
        /// current subscription.
        /// </summary>
        /// <param name="groupDirectoryListEvent">The group directory list event to be processed.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects.</returns>
        IEnumerable<IPersistentResponse> GenerateGroupDirectoryListResponses(GroupDirectoryListEvent groupDirectoryListEvent);

        /// <summary>
        /// Retrieves the responses for the specified <see cref="UserDirectoryListEvent"/> in the context of the
        /// current subscription.
        /// </summary>
        /// <param name="userDirectoryListEvent">The user directory list event to be processed.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects.</returns>
        IEnumerable<IPersistentResponse> GenerateUserDirectoryListResponses(UserDirectoryListEvent userDirectoryListEvent);

        /// <summary>
        /// Retrieves the responses for changes to the group aliases since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe how the group alias state
        /// has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushGroupAliasUpdatedResponses(string groupId);

        /// <summary>
        /// Retrieves the responses for changes to the group state and presence since the last time this method was called.
        /// </summary>
        /// <param name="groupId">The identifier for the subject group.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the state or presence of the group has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushGroupUpdatedResponses(string groupId);

        /// <summary>
        /// Retrieves the responses for changes to the group participants since the last time this method was called.
        /// </summary>
        /// <param name="groupId">The identifier for the subject group.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe how the group participants
        /// have changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushGroupParticipantsUpdatedResponses(string groupId);

        /// <summary>
        /// Retrieves the responses for changes to search history metadata for a queried conversation since the last time this method was called.
        /// </summary>
        /// <param name="historySearchResponse">The history search response metadata.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the search history metadata has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushHistorySearchResponseMetadata(HistorySearchResponse historySearchResponse);

        /// <summary>
        /// Retrieves the responses for changes to the user desktop state and presence since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the state or presence of the Desktop has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushDesktopGroupsUpdatedResponses();

        /// <summary>
        /// Retrieves the responses for changes to the user state and presence since the last time this method was called.
        /// </summary>
        /// <param name="userId">The identifier for the subject user.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the state or presence of the user has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushUserUpdatedResponses(string userId);

        /// <summary>
        /// Determines whether or not the client should resend a history response. If the server-side history state
        /// has changed since the last time this method has been called, the response should be resent by the client.
        /// </summary>
        /// <param name="searchId">The search identifier to determine how/if/whether to resend a response.</param>
        /// <returns>A boolean indicating whether or not the history response should be resent.</returns>
        bool ShouldResendHistoryResponse(string searchId);

        /// <summary>
        /// Determines whether or not the client should resend a group directory response. If the server-side directory state
        /// has changed since the last time this method has been called, the response should be resent by the client.
        /// </summary>
        /// <returns>A boolean indicating whether or not the directory response should be resent.</returns>
        bool ShouldResendGroupDirectoryResponse();

        /// <summary>
        /// Determines whether or not the client should resend a user directory response. If the server-side directory state
        /// has changed since the last time this method has been called, the response should be resent by the client.
        /// </summary>
        /// <returns>A boolean indicating whether or not the directory response should be resent.</returns>
        bool ShouldResendUserDirectoryResponse();

        /// <summary>
        /// Retrieves the responses for changes to the user's unread message count across all conversations since the last
        /// time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the count of unread messages has changed across all conversations
        /// since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses();

        /// <summary>
        /// Retrieves the responses for changes to the unread message count within a conversation since the last
        /// time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the count of unread messages has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushUnreadCountChangedResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for changes to the user synchronization state for this session since the last time this
        /// method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the current state of the
        /// subscription synchronization as well as changes since the last time this method has been called.</returns>
        IEnumerable<IPersistentResponse> FlushSynchronizationResponses();

        /// <summary>
        /// Retrieves the responses for changes to the notification preferences since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the current state of the
        /// notification preferences as well as changes since the last time this method has been called.</returns>
        IEnumerable<IPersistentResponse> FlushNotificationPreferencesUpdateResponses();

        /// <summary>
        /// Retrieves the responses for changes to the conversation message summary since the last time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the current conversation message summary
        /// as well as changes since the last time this method has been called.</returns>
        IEnumerable<IPersistentResponse> FlushConversationMessageSummaryUpdateResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for changes to the composing state of the conversation since the last time this method was called.
        /// </summary>
        /// <param name="conversationId">The identifier for the subject conversation.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the current state of the
        /// conversation composing as well as changes since the last time this method has been called.</returns>
        IEnumerable<IPersistentResponse> FlushConversationComposingStateUpdateResponses(string conversationId);

        /// <summary>
        /// Retrieves the responses for changes to the client contacts config since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the client contacts config had changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushContactsUpdateResponse();

        /// <summary>
        /// Retrieves the responses for changes to the multiparty chat state and presence since the last time this method was called.
        /// </summary>
        /// <param name="multipartyId">The identifier for the subject multiparty chat.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe
        /// how the state or presence of the multiparty chat has changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushMultipartyUpdateResponses(string multipartyId);

        /// <summary>
        /// Retrieves the responses for changes to the multiparty chat participants since the last time this method was called.
        /// </summary>
        /// <param name="multipartyChatId">The identifier for the subject multiparty chat.</param>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe how the group participants
        /// have changed since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushMultipartyChatParticipantsUpdatedResponses(string multipartyChatId);

        /// <summary>
        /// Retrieves the responses for the current state and lifecycle of all calls since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the
        /// current state of calls since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushCallUpdatedResponses();

        /// <summary>
        /// Retrieves the responses for the last session configuration update since the last time this method was called.
        /// </summary>
        /// <returns>A collection of <see cref="IPersistentResponse"/> objects that describe the latest
        /// session configuration update since the last time this method was called.</returns>
        IEnumerable<IPersistentResponse> FlushSessionConfigurationUpdatedResponses();
    }
}
