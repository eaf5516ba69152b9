namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

    /// <summary>
    /// Contract of <see cref="overrides"/>, as its callers use it.
    /// </summary>
    public interface IRequestPolicy
    {
        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="acceptChatRequest">The accept chat request.</param>
        void Handle(AcceptChatRequest acceptChatRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="addContactRequest">The add contact request.</param>
        void Handle(AddContactRequest addContactRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="endVoiceCallRequest">The end voice call request.</param>
        void Handle(EndVoiceCallRequest endVoiceCallRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setHistoryStateRequest">The set history state request.</param>
        void Handle(SetHistoryStateRequest setHistoryStateRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="joinGroupRequest">The join group request.</param>
        void Handle(JoinGroupRequest joinGroupRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="leaveGroupRequest">The leave group request.</param>
        void Handle(LeaveGroupRequest leaveGroupRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="markAsReadRequest">The mark as read request.</param>
        void Handle(MarkAsReadRequest markAsReadRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="openPrivateChatRequest">The open private chat request.</param>
        void Handle(OpenPrivateChatRequest openPrivateChatRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="removeContactRequest">The remove contact request.</param>
        void Handle(RemoveContactRequest removeContactRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="removePrivateChatRequest">The remove private chat request.</param>
        void Handle(RemovePrivateChatRequest removePrivateChatRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="renegotiateVoiceCallRequest">The renegotiate voice call request.</param>
        void Handle(RenegotiateVoiceCallRequest renegotiateVoiceCallRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="sendMessageRequest">The send message request.</param>
        void Handle(SendMessageRequest sendMessageRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setFavouritesRequest">The set favourites request.</param>
        void Handle(SetFavouritesRequest setFavouritesRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setFoldersRequest">The set folders request.</param>
        void Handle(SetFoldersRequest setFoldersRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setNotificationPreferenceRequest">The set notification preference request.</param>
        void Handle(SetNotificationPreferenceRequest setNotificationPreferenceRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setClientPreferencesRequest">The set client preferences request.</param>
        void Handle(SetClientPreferencesRequest setClientPreferencesRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setPresenceRequest">The set presence request.</param>
        void Handle(SetPresenceRequest setPresenceRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="startVoiceCallRequest">The start voice call request.</param>
        void Handle(StartVoiceCallRequest startVoiceCallRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="syncDesktopGroupsRequest">The sync desktop groups request.</param>
        void Handle(SyncDesktopGroupsRequest syncDesktopGroupsRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="getMentionsRequest">The get mentions request.</param>
        void Handle(GetMentionsRequest getMentionsRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="getHashtagsRequest">The get hashtags request.</param>
        void Handle(GetHashtagsRequest getHashtagsRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="notifyComposingRequest">The notify composing request.</param>
        void Handle(NotifyComposingRequest notifyComposingRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="notifyNotComposingRequest">The notify not composing request.</param>
        void Handle(NotifyNotComposingRequest notifyNotComposingRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="answerRequest">The answer request.</param>
        void Handle(SendVoiceCallAnswerRequest answerRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="setGroupAliasRequest">The set group alias request.</param>
        void Handle(SetGroupAliasRequest setGroupAliasRequest);

        /// <summary>
        /// Handle.
        /// </summary>
        /// <param name="clearGroupAliasRequest">The clear group alias request.</param>
        void Handle(ClearGroupAliasRequest clearGroupAliasRequest);
    }
}
