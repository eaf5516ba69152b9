namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    using CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates;
    using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
    using CaldaVex.Core.FrontEnd.UserServices.Model;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Contract of <see cref="BaseFailedResponsePolicy"/>, as its callers use it.
    /// </summary>
    internal interface IFailedResponsePolicy
    {
        /// <summary>
        /// Reverts the private chat state model for the chat; an invalid state is logged, not
        /// rethrown.
        /// </summary>
        void Handle(PrivateChatStateUpdateResponse privateChatStateUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="composingStateUpdateResponse">The composing state update response.</param>
        void Handle(ComposingStateUpdateResponse composingStateUpdateResponse);

        /// <summary>
        /// Works on SessionModel rather than SessionDelta and has no catch, so any exception
        /// reaches the caller.
        /// </summary>
        void Handle(DesktopContactsUpdateResponse desktopContactsUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="desktopGroupsResponse">The desktop groups response.</param>
        void Handle(DesktopGroupsResponse desktopGroupsResponse);

        /// <summary>
        /// Error, directory and history search responses have no delta to undo; they are queued as
        /// pending responses instead.
        /// </summary>
        void Handle(ErrorResponse errorResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="groupDirectoryResponse">The group directory response.</param>
        void Handle(GroupDirectoryResponse groupDirectoryResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="groupsUpdatesResponse">The groups updates response.</param>
        void Handle(GroupsUpdatesResponse groupsUpdatesResponse);

        /// <summary>
        /// No catch here, so an InvalidModelStateException reaches the caller.
        /// </summary>
        void Handle(GroupParticipantsUpdateResponse groupParticipantsUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="hashtagsUpdateResponse">The hashtags update response.</param>
        void Handle(HashtagsUpdateResponse hashtagsUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="historySearchResponse">The history search response.</param>
        void Handle(HistorySearchResponse historySearchResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="messagesResponse">The messages response.</param>
        void Handle(MessagesResponse messagesResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="notificationPreferencesUpdateResponse">The notification preferences update response.</param>
        void Handle(NotificationPreferencesUpdateResponse notificationPreferencesUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="unreadCountsResponse">The unread counts response.</param>
        void Handle(UnreadCountsResponse unreadCountsResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="userUpdatesResponse">The user updates response.</param>
        void Handle(UserUpdatesResponse userUpdatesResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="historyStateUpdateResponse">The history state update response.</param>
        void Handle(HistoryStateUpdateResponse historyStateUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="conversationMessageSummaryUpdateResponse">The conversation message summary update response.</param>
        void Handle(ConversationMessageSummaryUpdateResponse conversationMessageSummaryUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="multipartyChatParticipantsUpdateResponse">The multiparty chat participants update response.</param>
        void Handle(MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="multipartyChatsUpdateResponse">The multiparty chats update response.</param>
        void Handle(MultipartyChatsUpdateResponse multipartyChatsUpdateResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="callUpdatedResponse">The call updated response.</param>
        void Handle(CallUpdatedResponse callUpdatedResponse);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="sessionConfigUpdatedResponse">The session config updated response.</param>
        void Handle(SessionConfigurationUpdateResponse sessionConfigUpdatedResponse);
    }
}
