/*
 * Base for request policies in which every request handler is an empty virtual method, so a
 * derived policy overrides only the requests it reacts to and other request types pass through
 * with no effect. The class is public, while the event and failed-response bases are internal, so
 * it can be derived from outside this assembly.
 */
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;



namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// The class is abstract but has no abstract members: it cannot be created directly, yet a
    /// subclass needs no overrides to compile.
    /// </summary>
    public abstract class BaseRequestPolicy : IRequestPolicy
    {
        /// <summary>
        /// Every handler below follows this pattern. Because the base body is empty, an override
        /// loses nothing by not calling base.
        /// </summary>
        public virtual void Handle(AcceptChatRequest acceptChatRequest)
        {
        }

        public virtual void Handle(AddContactRequest addContactRequest)
        {
        }

        public virtual void Handle(EndVoiceCallRequest endVoiceCallRequest)
        {
        }

        public virtual void Handle(SetHistoryStateRequest setHistoryStateRequest)
        {
        }

        public virtual void Handle(JoinGroupRequest joinGroupRequest)
        {
        }

        public virtual void Handle(LeaveGroupRequest leaveGroupRequest)
        {
        }

        public virtual void Handle(MarkAsReadRequest markAsReadRequest)
        {
        }

        public virtual void Handle(OpenPrivateChatRequest openPrivateChatRequest)
        {
        }

        public virtual void Handle(RemoveContactRequest removeContactRequest)
        {
        }

        public virtual void Handle(RemovePrivateChatRequest removePrivateChatRequest)
        {
        }
        
        public virtual void Handle(RenegotiateVoiceCallRequest renegotiateVoiceCallRequest)
        {
        }

        public virtual void Handle(SendMessageRequest sendMessageRequest)
        {
        }

        public virtual void Handle(SetFavouritesRequest setFavouritesRequest)
        {
        }

        public virtual void Handle(SetFoldersRequest setFoldersRequest)
        {
        }

        public virtual void Handle(SetNotificationPreferenceRequest setNotificationPreferenceRequest)
        {
        }

        public virtual void Handle(SetClientPreferencesRequest setClientPreferencesRequest)
        {
        }

        public virtual void Handle(SetPresenceRequest setPresenceRequest)
        {
        }

        public virtual void Handle(StartVoiceCallRequest startVoiceCallRequest)
        {
        }

        public virtual void Handle(SyncDesktopGroupsRequest syncDesktopGroupsRequest)
        {
        }
        
        public virtual void Handle(GetMentionsRequest getMentionsRequest)
        {
        }

        public virtual void Handle(GetHashtagsRequest getHashtagsRequest)
        {
        }

        public virtual void Handle(NotifyComposingRequest notifyComposingRequest)
        {
        }

        public virtual void Handle(NotifyNotComposingRequest notifyNotComposingRequest)
        {
        }

        public virtual void Handle(SendVoiceCallAnswerRequest answerRequest)
        {
        }

        public virtual void Handle(SetGroupAliasRequest setGroupAliasRequest)
        {
        }

        public virtual void Handle(ClearGroupAliasRequest clearGroupAliasRequest)
        {
        }
    }
}
