namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

    /// <summary>
    /// Decides what happens when a part of the session delta changes: the delta change listener
    /// calls one method per kind of delta.
    /// </summary>
    internal interface IDeltaChangePolicy
    {
        /// <summary>
        /// Handles a change to the delta of the calls.
        /// </summary>
        void HandleCallsDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the client preferences.
        /// </summary>
        void HandleClientPreferencesDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the contacts.
        /// </summary>
        void HandleContactsDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the composing states of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        void HandleConversationComposingStateDeltaChange(string conversationId);

        /// <summary>
        /// Handles a change to the delta of the message summary of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        void HandleConversationMessageSummaryDeltaChange(string conversationId);

        /// <summary>
        /// Handles a change to the delta of the messages of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        void HandleConversationMessagesDeltaChange(string conversationId);

        /// <summary>
        /// Handles a change to the delta of the unread count of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        /// <param name="unreadCountChangeReason">The reason the unread count changed.</param>
        void HandleConversationUnreadCountDeltaChange(string conversationId, UnreadCountChangeReason unreadCountChangeReason);

        /// <summary>
        /// Handles a change to the delta of the desktop contacts.
        /// </summary>
        void HandleDesktopContactsDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the desktop groups.
        /// </summary>
        void HandleDesktopGroupsDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the messages of a filter.
        /// </summary>
        /// <param name="filterId">The ID of the filter.</param>
        void HandleFilterMessagesDeltaChange(string filterId);

        /// <summary>
        /// Handles a change to the delta of the unread count of a filter.
        /// </summary>
        /// <param name="filterId">The ID of the filter.</param>
        void HandleFilterUnreadCountDeltaChange(string filterId);

        /// <summary>
        /// Handles a change to the delta of the local user's alias in a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        void HandleGroupAliasDeltaChange(string groupId);

        /// <summary>
        /// Handles a change to the delta of a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        void HandleGroupDeltaChange(string groupId);

        /// <summary>
        /// Handles a change to the delta of the participants of a group.
        /// </summary>
        /// <param name="groupId">The ID of the group.</param>
        void HandleGroupParticipantsDeltaChange(string groupId);

        /// <summary>
        /// Handles a change to the delta of the hashtags of a conversation.
        /// </summary>
        /// <param name="conversationId">The ID of the conversation.</param>
        void HandleHashtagsDeltaChange(string conversationId);

        /// <summary>
        /// Handles a change to the delta of a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        void HandleMultipartyDeltaChange(string multipartyChatId);

        /// <summary>
        /// Handles a change to the delta of the participants of a multiparty chat.
        /// </summary>
        /// <param name="multipartyChatId">The ID of the multiparty chat.</param>
        void HandleMultipartyParticipantsDeltaChange(string multipartyChatId);

        /// <summary>
        /// Handles a change to the delta of the notification preferences.
        /// </summary>
        void HandleNotificationPreferencesDeltaChange();

        /// <summary>
        /// Handles a change to the delta of the state of a private chat.
        /// </summary>
        /// <param name="chatId">The ID of the chat.</param>
        void HandlePrivateChatStateDeltaChange(string chatId);

        /// <summary>
        /// Handles a change to the delta of the session configuration.
        /// </summary>
        void HandleSessionConfigurationDeltaChange();

        /// <summary>
        /// Handles a change to the delta of a user.
        /// </summary>
        /// <param name="userId">The ID of the user.</param>
        void HandleUsersDeltaChange(string userId);
    }
}
