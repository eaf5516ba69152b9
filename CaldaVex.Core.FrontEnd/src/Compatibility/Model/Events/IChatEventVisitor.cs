/*
 * Declares a visitor with one Visit overload for each chat event class, so event handling can
 * branch on the concrete event type without casts. C# picks an overload from the argument's
 * compile-time type. A caller that holds an event through a base type therefore reaches the
 * matching overload only when the event itself calls Visit with this. The interface is internal,
 * so only this assembly can implement or use it.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Every implementation has to supply every overload. Adding an event class here means each
    /// existing visitor stops compiling until it handles the new type.
    /// </summary>
    internal interface IChatEventVisitor
    {
        /// <summary>
        /// All overloads return void. A visitor that computes something has to keep the result in
        /// its own state for the caller to read afterwards.
        /// </summary>
        void Visit(ActiveEndpointChangedEvent activeEndpointChangedEvent);
        void Visit(AddInChangeEvent addInChangeEvent);
        void Visit(ChatHistoryEvent chatHistoryEvent);
        void Visit(ChatIdRetrievedEvent chatIdRetrievedEvent);
        void Visit(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent);
        void Visit(ChatRequestCanceledEvent chatRequestCanceledEvent);
        void Visit(ChatRequestReceivedEvent chatRequestReceivedEvent);
        void Visit(ComposingStateChangedEvent composingStateChangedEvent);
        void Visit(ContactAddedEvent contactAddedEvent);
        void Visit(ContactRemovedEvent contactRemovedEvent);
        void Visit(FilterAddedEvent filterAddedEvent);
        void Visit(FilterUpdatedEvent filterUpdatedEvent);
        void Visit(FilterRemovedEvent filterRemovedEvent);
        void Visit(GroupAddedEvent groupAddedEvent);
        void Visit(GroupRemovedEvent groupRemovedEvent);
        void Visit(GroupMarkedAsReadEvent groupMarkedAsReadEvent);
        void Visit(ErrorEvent errorEvent);
        void Visit(FileBatchUploadedEvent fileBatchUploadedEvent);
        void Visit(FileUploadedEvent fileUploadedEvent);
        void Visit(GroupDirectoryListEvent groupDirectoryListEvent);
        void Visit(GroupInfoEvent groupInfoEvent);
        void Visit(GroupJoinedEvent groupJoinedEvent);
        void Visit(GroupLeaveEvent groupLeaveEvent);
        void Visit(GroupMemberListEvent groupMemberListEvent);
        void Visit(GroupMemberModeEvent groupMemberModeEvent);
        void Visit(GroupModeEvent groupModeEvent);
        void Visit(GroupNameChangedEvent groupNameChangedEvent);
        void Visit(HistorySearchEvent historySearchEvent);
        void Visit(InviteEvent inviteEvent);
        void Visit(LogOnSuccessEvent logOnSuccessEvent);
        void Visit(MessageReceivedEvent messageReceivedEvent);
        void Visit(MessageSentEvent messageSentEvent);
        void Visit(PreferencesEvent preferencesEvent);
        void Visit(PreferencesSavedEvent preferencesSavedEvent);
        void Visit(PresenceMessageChangeEvent presenceMessageChangeEvent);
        void Visit(PresenceMessageEvent presenceMessageEvent);
        void Visit(QuitEvent quitEvent);
        void Visit(ServerTimeEvent serverTimeEvent);
        void Visit(StoryReceivedEvent storyReceivedEvent);
        void Visit(StorySentEvent storySentEvent);
        void Visit(SubscriberAddedEvent subscriberAddedEvent);
        void Visit(TopicChangedEvent topicChangedEvent);
        void Visit(UserDirectoryListEvent userDirectoryListEvent);
        void Visit(UserDisabledEvent userDisabledEvent);
        void Visit(UserInfoEvent userInfoEvent);
        void Visit(UserNameChangeEvent userNameChangeEvent);
    }
}
