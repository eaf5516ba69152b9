/*
 * Turns the chat events a connector reports into separate strongly typed .NET events, so front-end
 * code can subscribe to one kind of event at a time. The constructor attaches to the connector's
 * ChatEventAdded. Each event that arrives is first raised on the catch-all EventReceived and then
 * handed to a private visitor, whose Visit overload for the event's concrete type raises the
 * matching typed event on the router. Router and visitor share the router's event fields: the
 * visitor reaches them through its parent reference and passes them by ref to
 * EventUtilities.SafeRaise. Dispose detaches from the connector, after which no more connector
 * events reach the router.
 */
using System;
using CaldaVex.Core.Collaboration;
using CaldaVex.Core.Common.Utilities;

using ChatEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatEvent;
using ActiveEndpointChangedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ActiveEndpointChangedEvent;
using AddInChangeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.AddInChangeEvent;
using ChatIdRetrievedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatIdRetrievedEvent;
using ChatRequestCanceledEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatRequestCanceledEvent;
using ChatRequestReceivedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatRequestReceivedEvent;
using ComposingStateChangedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ComposingStateChangedEvent;
using FilterAddedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.FilterAddedEvent;
using FilterUpdatedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.FilterUpdatedEvent;
using FilterRemovedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.FilterRemovedEvent;
using GroupAddedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupAddedEvent;
using GroupRemovedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupRemovedEvent;
using GroupMarkedAsReadEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupMarkedAsReadEvent;
using ErrorEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ErrorEvent;
using FileBatchUploadedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.FileBatchUploadedEvent;
using FileUploadedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.FileUploadedEvent;
using GroupDirectoryListEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupDirectoryListEvent;
using GroupInfoEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupInfoEvent;
using GroupJoinedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupJoinedEvent;
using GroupLeaveEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupLeaveEvent;
using GroupMemberListEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupMemberListEvent;
using GroupMemberModeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupMemberModeEvent;
using GroupModeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupModeEvent;
using GroupNameChangedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.GroupNameChangedEvent;
using HistorySearchEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.HistorySearchEvent;
using InviteEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.InviteEvent;
using LogOnSuccessEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.LogOnSuccessEvent;
using MessageReceivedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.MessageReceivedEvent;
using MessageSentEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.MessageSentEvent;
using PreferencesEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.PreferencesEvent;
using PreferencesSavedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.PreferencesSavedEvent;
using PresenceMessageChangeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.PresenceMessageChangeEvent;
using PresenceMessageEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.PresenceMessageEvent;
using QuitEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.QuitEvent;
using ServerTimeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ServerTimeEvent;
using StoryReceivedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.StoryReceivedEvent;
using StorySentEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.StorySentEvent;
using SubscriberAddedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.SubscriberAddedEvent;
using TopicChangedEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.TopicChangedEvent;
using UserDirectoryListEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.UserDirectoryListEvent;
using UserDisabledEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.UserDisabledEvent;
using UserInfoEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.UserInfoEvent;
using UserNameChangeEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.UserNameChangeEvent;
using ChatHistoryEvent = CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatHistoryEvent;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
  /// <summary>
  /// An instance stays attached to its connector from construction until Dispose. While attached,
  /// the connector's ChatEventAdded delegate refers to the router's handler, so the router stays
  /// reachable for as long as the connector is; an owner that stops listening should call Dispose
  /// rather than just drop the reference.
  /// </summary>
  public sealed class ChatEventRouter : IChatEventRouter, IDisposable
  {
    /// <summary>
    /// Kept so that Dispose detaches the same handler from the same object the constructor attached
    /// it to; replacing this field after construction would leave the first subscription in place.
    /// </summary>
    private readonly IConnector connector;
    /// <summary>
    /// One visitor per router, built in the constructor and reused for every event. It holds only
    /// its parent reference and no per-event state, so sharing it across events carries nothing
    /// from one event to the next.
    /// </summary>
    private readonly CaldaVex.Core.FrontEnd.Compatibility.Model.Events.IChatEventVisitor visitor;

    /// <summary>
    /// Each typed event below is raised by one Visit overload in ChatEventVisitor. Its args wrap
    /// the same event object that EventReceived delivered just before, so subscribers of both see
    /// one instance.
    /// </summary>
    public event EventHandler<ChatEventEventArgs<ActiveEndpointChangedEvent>> ActiveEndpointChangedEventReceived;
    /// <summary>
    /// The event name says AddInChanged while the payload type is AddInChangeEvent;
    /// Visit(AddInChangeEvent) is what raises it.
    /// </summary>
    public event EventHandler<ChatEventEventArgs<AddInChangeEvent>> AddInChangedEventReceived;
    public event EventHandler<ChatEventEventArgs<ChatHistoryEvent>> ChatHistoryEventReceived;
    public event EventHandler<ChatEventEventArgs<ChatIdRetrievedEvent>> ChatIdRetrievedEventReceived;
    /// <summary>
    /// Written with the full namespace instead of an alias at the top of the file; it behaves like
    /// the other typed events.
    /// </summary>
    public event EventHandler<ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatRequestAutoAcceptedEvent>> ChatRequestAutoAcceptedEventReceived;
    public event EventHandler<ChatEventEventArgs<ChatRequestCanceledEvent>> ChatRequestCanceledEventReceived;
    public event EventHandler<ChatEventEventArgs<ChatRequestReceivedEvent>> ChatRequestReceivedEventReceived;
    public event EventHandler<ChatEventEventArgs<ComposingStateChangedEvent>> ComposingStateChangedEventReceived;
    public event EventHandler<ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactAddedEvent>> ContactAddedEventReceived;
    public event EventHandler<ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactRemovedEvent>> ContactRemovedEventReceived;
    public event EventHandler<ChatEventEventArgs<FilterAddedEvent>> FilterAddedEventReceived;
    public event EventHandler<ChatEventEventArgs<FilterUpdatedEvent>> FilterUpdatedEventReceived;
    public event EventHandler<ChatEventEventArgs<FilterRemovedEvent>> FilterRemovedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupAddedEvent>> GroupAddedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupRemovedEvent>> GroupRemovedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupMarkedAsReadEvent>> GroupMarkedAsReadEventReceived;
    /// <summary>
    /// An ErrorEvent travels the same path as every other chat event. It is raised here as an
    /// ordinary event and not thrown, so code that must react to reported errors has to subscribe
    /// here or to EventReceived.
    /// </summary>
    public event EventHandler<ChatEventEventArgs<ErrorEvent>> ErrorEventReceived;
    /// <summary>
    /// Catch-all event, raised in HandleChatEventAdded before the visitor dispatches. For example,
    /// an incoming MessageReceivedEvent raises EventReceived first and then
    /// MessageReceivedEventReceived, each with its own ChatEventEventArgs around the same event.
    /// </summary>
    public event EventHandler<ChatEventEventArgs<ChatEvent>> EventReceived;
    public event EventHandler<ChatEventEventArgs<FileBatchUploadedEvent>> FileBatchUploadedEventReceived;
    public event EventHandler<ChatEventEventArgs<FileUploadedEvent>> FileUploadedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupDirectoryListEvent>> GroupDirectoryListEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupInfoEvent>> GroupInfoEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupJoinedEvent>> GroupJoinedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupMemberListEvent>> GroupMemberListEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupMemberModeEvent>> GroupMemberModeEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupModeEvent>> GroupModeEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupNameChangedEvent>> GroupNameChangedEventReceived;
    public event EventHandler<ChatEventEventArgs<GroupLeaveEvent>> GroupLeaveEventReceived;
    public event EventHandler<ChatEventEventArgs<HistorySearchEvent>> HistorySearchEventReceived;
    public event EventHandler<ChatEventEventArgs<InviteEvent>> InviteEventReceived;
    public event EventHandler<ChatEventEventArgs<LogOnSuccessEvent>> LogOnSuccessEventReceived;
    public event EventHandler<ChatEventEventArgs<MessageReceivedEvent>> MessageReceivedEventReceived;
    public event EventHandler<ChatEventEventArgs<MessageSentEvent>> MessageSentEventReceived;
    public event EventHandler<ChatEventEventArgs<PreferencesEvent>> PreferencesEventReceived;
    public event EventHandler<ChatEventEventArgs<PreferencesSavedEvent>> PreferencesSavedEventReceived;
    public event EventHandler<ChatEventEventArgs<PresenceMessageChangeEvent>> PresenceMessageChangeEventReceived;
    public event EventHandler<ChatEventEventArgs<PresenceMessageEvent>> PresenceMessageEventReceived;
    public event EventHandler<ChatEventEventArgs<QuitEvent>> QuitEventReceived;
    public event EventHandler<ChatEventEventArgs<ServerTimeEvent>> ServerTimeEventReceived;
    public event EventHandler<ChatEventEventArgs<StoryReceivedEvent>> StoryReceivedEventReceived;
    public event EventHandler<ChatEventEventArgs<StorySentEvent>> StorySentEventReceived;
    public event EventHandler<ChatEventEventArgs<SubscriberAddedEvent>> SubscriberAddedEventReceived;
    public event EventHandler<ChatEventEventArgs<TopicChangedEvent>> TopicChangedEventReceived;
    public event EventHandler<ChatEventEventArgs<UserDirectoryListEvent>> UserDirectoryListEventReceived;
    public event EventHandler<ChatEventEventArgs<UserInfoEvent>> UserInfoEventReceived;
    public event EventHandler<ChatEventEventArgs<UserDisabledEvent>> UserDisabledEventReceived;
    public event EventHandler<ChatEventEventArgs<UserNameChangeEvent>> UserNameChangeEventReceived;

    /// <summary>
    /// A null connector throws a NullReferenceException at the subscription line, because the event
    /// accessor is called on the field just assigned.
    /// </summary>
    public ChatEventRouter(IConnector connector)
    {
      this.connector = connector;
      // Built before the subscription below so that HandleChatEventAdded can never run while
      // visitor is still unset.
      visitor = new ChatEventVisitor(this);

      // Raise messages after underlying event is raised in order to allow any front-end initialization to occur first
      this.connector.ChatEventAdded += HandleChatEventAdded;
    }

    /// <summary>
    /// Removes only the connector subscription; handlers attached to the router's own events stay
    /// attached, and those events simply stop firing because nothing feeds them.
    /// </summary>
    public void Dispose()
    {
      // Stop raising messages after dispose
      connector.ChatEventAdded -= HandleChatEventAdded;
    }

    /// <summary>
    /// Runs for every event the connector adds, on whatever thread the connector raises
    /// ChatEventAdded. The incoming sender is ignored: subscribers of the router get the router as
    /// sender, not the connector.
    /// </summary>
    void HandleChatEventAdded(object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs)
    {
      // Builds a fresh ChatEventEventArgs around the incoming event instead of forwarding the
      // connector's args object, so the router's subscribers never hold the connector's args.
      EventUtilities.SafeRaise(this, ref EventReceived, new ChatEventEventArgs<ChatEvent>(chatEventEventArgs.ChatEvent));
      // Double dispatch: the event's own Accept implementation decides which Visit overload runs,
      // so this one call reaches the typed event for the concrete event type, after EventReceived
      // has already fired.
      chatEventEventArgs.ChatEvent.Accept(visitor);
    }

    /// <summary>
    /// Private, so only the router can drive it. It implements IChatEventVisitor, so if that
    /// interface gains an overload, this class won't compile until a matching Visit is added here.
    /// </summary>
    private class ChatEventVisitor : CaldaVex.Core.FrontEnd.Compatibility.Model.Events.IChatEventVisitor
    {
      /// <summary>
      /// Gives the visitor access to the router's private event fields; being nested, this class
      /// may read them and pass them by ref.
      /// </summary>
      private readonly ChatEventRouter parent;

      /// <summary>
      /// Takes the router that created it; the constructor passes this, so the visitor and router
      /// have the same lifetime.
      /// </summary>
      public ChatEventVisitor(ChatEventRouter parent)
      {
        this.parent = parent;
      }

      /// <summary>
      /// Each Visit overload has the same shape: pass the router as sender, the router's event
      /// field by ref, and a lambda that wraps the visited event in a new ChatEventEventArgs.
      /// </summary>
      public void Visit(ActiveEndpointChangedEvent activeEndpointChangedEvent)
      {
        // The args come from a lambda rather than being built up front, so the ChatEventEventArgs
        // is created only if SafeRaise invokes the factory; the event field is passed by ref so
        // SafeRaise works on the router's field itself and not a copy taken here.
        EventUtilities.SafeRaise(parent, ref parent.ActiveEndpointChangedEventReceived, () => new ChatEventEventArgs<ActiveEndpointChangedEvent>(activeEndpointChangedEvent));
      }

      public void Visit(AddInChangeEvent addInChangeEvent)
      {
        // Routes AddInChangeEvent to AddInChangedEventReceived; the names differ by one letter, so
        // a search by type name alone won't find the event.
        EventUtilities.SafeRaise(parent, ref parent.AddInChangedEventReceived, () => new ChatEventEventArgs<AddInChangeEvent>(addInChangeEvent));
      }

      public void Visit(ChatHistoryEvent chatHistoryEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ChatHistoryEventReceived, () => new ChatEventEventArgs<ChatHistoryEvent>(chatHistoryEvent));
      }

      public void Visit(ChatIdRetrievedEvent chatIdRetrievedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ChatIdRetrievedEventReceived, () => new ChatEventEventArgs<ChatIdRetrievedEvent>(chatIdRetrievedEvent));
      }

      public void Visit(CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent)
      {
        // Same shape as the others, with the event type written out in full in both the event
        // field and the args.
        EventUtilities.SafeRaise(parent, ref parent.ChatRequestAutoAcceptedEventReceived, () => new ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ChatRequestAutoAcceptedEvent>(chatRequestAutoAcceptedEvent));
      }

      public void Visit(ChatRequestCanceledEvent chatRequestCanceledEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ChatRequestCanceledEventReceived, () => new ChatEventEventArgs<ChatRequestCanceledEvent>(chatRequestCanceledEvent));
      }

      public void Visit(ChatRequestReceivedEvent chatRequestReceivedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ChatRequestReceivedEventReceived, () => new ChatEventEventArgs<ChatRequestReceivedEvent>(chatRequestReceivedEvent));
      }

      public void Visit(ComposingStateChangedEvent composingStateChangedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ComposingStateChangedEventReceived, () => new ChatEventEventArgs<ComposingStateChangedEvent>(composingStateChangedEvent));
      }

      public void Visit(CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactAddedEvent contactAddedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ContactAddedEventReceived, () => new ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactAddedEvent>(contactAddedEvent));
      }

      public void Visit(CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactRemovedEvent contactRemovedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.ContactRemovedEventReceived, () => new ChatEventEventArgs<CaldaVex.Core.FrontEnd.Compatibility.Model.Events.ContactRemovedEvent>(contactRemovedEvent));
      }

      public void Visit(FilterAddedEvent filterAddedEvent)
      {
        // The three filter events are separate, so code that tracks the full set of filters has to
        // subscribe to added, updated and removed to keep its copy in step.
        EventUtilities.SafeRaise(parent, ref parent.FilterAddedEventReceived, () => new ChatEventEventArgs<FilterAddedEvent>(filterAddedEvent));
      }

      public void Visit(FilterUpdatedEvent filterUpdatedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.FilterUpdatedEventReceived, () => new ChatEventEventArgs<FilterUpdatedEvent>(filterUpdatedEvent));
      }

      public void Visit(FilterRemovedEvent filterRemovedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.FilterRemovedEventReceived, () => new ChatEventEventArgs<FilterRemovedEvent>(filterRemovedEvent));
      }

      public void Visit(GroupAddedEvent groupAddedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupAddedEventReceived, () => new ChatEventEventArgs<GroupAddedEvent>(groupAddedEvent));
      }

      public void Visit(GroupRemovedEvent groupRemovedEvent)
      {
        // Group added and group removed arrive as two separate events; neither raise depends on
        // the other having happened first.
        EventUtilities.SafeRaise(parent, ref parent.GroupRemovedEventReceived, () => new ChatEventEventArgs<GroupRemovedEvent>(groupRemovedEvent));
      }

      public void Visit(GroupMarkedAsReadEvent groupMarkedAsReadEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupMarkedAsReadEventReceived, () => new ChatEventEventArgs<GroupMarkedAsReadEvent>(groupMarkedAsReadEvent));
      }

      public void Visit(ErrorEvent errorEvent)
      {
        // Errors are raised to subscribers like any other event; when nothing handles
        // ErrorEventReceived, the error is not reported anywhere else by this class.
        EventUtilities.SafeRaise(parent, ref parent.ErrorEventReceived, () => new ChatEventEventArgs<ErrorEvent>(errorEvent));
      }

      public void Visit(FileBatchUploadedEvent fileBatchUploadedEvent)
      {
        // A batch upload has its own event type and event, distinct from the single
        // FileUploadedEvent below; a subscriber wanting both kinds must attach to both events.
        EventUtilities.SafeRaise(parent, ref parent.FileBatchUploadedEventReceived, () => new ChatEventEventArgs<FileBatchUploadedEvent>(fileBatchUploadedEvent));
      }

      public void Visit(FileUploadedEvent fileUploadedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.FileUploadedEventReceived, () => new ChatEventEventArgs<FileUploadedEvent>(fileUploadedEvent));
      }

      public void Visit(GroupDirectoryListEvent groupDirectoryListEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupDirectoryListEventReceived, () => new ChatEventEventArgs<GroupDirectoryListEvent>(groupDirectoryListEvent));
      }

      public void Visit(GroupInfoEvent groupInfoEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupInfoEventReceived, () => new ChatEventEventArgs<GroupInfoEvent>(groupInfoEvent));
      }

      public void Visit(GroupJoinedEvent groupJoinedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupJoinedEventReceived, () => new ChatEventEventArgs<GroupJoinedEvent>(groupJoinedEvent));
      }

      public void Visit(GroupLeaveEvent groupLeaveEvent)
      {
        // GroupLeaveEvent maps to GroupLeaveEventReceived, whose declaration sits after
        // GroupNameChangedEventReceived rather than beside GroupJoinedEventReceived; the visit
        // order here does not affect dispatch.
        EventUtilities.SafeRaise(parent, ref parent.GroupLeaveEventReceived, () => new ChatEventEventArgs<GroupLeaveEvent>(groupLeaveEvent));
      }

      public void Visit(GroupMemberListEvent groupMemberListEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupMemberListEventReceived, () => new ChatEventEventArgs<GroupMemberListEvent>(groupMemberListEvent));
      }

      public void Visit(GroupMemberModeEvent groupMemberModeEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupMemberModeEventReceived, () => new ChatEventEventArgs<GroupMemberModeEvent>(groupMemberModeEvent));
      }

      public void Visit(GroupModeEvent groupModeEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupModeEventReceived, () => new ChatEventEventArgs<GroupModeEvent>(groupModeEvent));
      }

      public void Visit(GroupNameChangedEvent groupNameChangedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.GroupNameChangedEventReceived, () => new ChatEventEventArgs<GroupNameChangedEvent>(groupNameChangedEvent));
      }

      public void Visit(HistorySearchEvent historySearchEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.HistorySearchEventReceived, () => new ChatEventEventArgs<HistorySearchEvent>(historySearchEvent));
      }

      public void Visit(InviteEvent inviteEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.InviteEventReceived, () => new ChatEventEventArgs<InviteEvent>(inviteEvent));
      }

      public void Visit(LogOnSuccessEvent logOnSuccessEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.LogOnSuccessEventReceived, () => new ChatEventEventArgs<LogOnSuccessEvent>(logOnSuccessEvent));
      }

      public void Visit(MessageReceivedEvent messageReceivedEvent)
      {
        // Incoming and outgoing messages are separate types with separate events; this one covers
        // MessageReceivedEvent only, and MessageSentEvent goes to the next overload.
        EventUtilities.SafeRaise(parent, ref parent.MessageReceivedEventReceived, () => new ChatEventEventArgs<MessageReceivedEvent>(messageReceivedEvent));
      }

      public void Visit(MessageSentEvent messageSentEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.MessageSentEventReceived, () => new ChatEventEventArgs<MessageSentEvent>(messageSentEvent));
      }

      public void Visit(PreferencesEvent preferencesEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.PreferencesEventReceived, () => new ChatEventEventArgs<PreferencesEvent>(preferencesEvent));
      }

      public void Visit(PreferencesSavedEvent preferencesSavedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.PreferencesSavedEventReceived, () => new ChatEventEventArgs<PreferencesSavedEvent>(preferencesSavedEvent));
      }

      public void Visit(PresenceMessageChangeEvent presenceMessageChangeEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.PresenceMessageChangeEventReceived, () => new ChatEventEventArgs<PresenceMessageChangeEvent>(presenceMessageChangeEvent));
      }

      public void Visit(PresenceMessageEvent presenceMessageEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.PresenceMessageEventReceived, () => new ChatEventEventArgs<PresenceMessageEvent>(presenceMessageEvent));
      }

      public void Visit(QuitEvent quitEvent)
      {
        // Raising the quit event does not detach the router from its connector; events keep
        // flowing until Dispose is called.
        EventUtilities.SafeRaise(parent, ref parent.QuitEventReceived, () => new ChatEventEventArgs<QuitEvent>(quitEvent));
      }

      public void Visit(ServerTimeEvent serverTimeEvent)
      {
        // The server time event is passed through unchanged; the router doesn't read or adjust any
        // value carried by the event.
        EventUtilities.SafeRaise(parent, ref parent.ServerTimeEventReceived, () => new ChatEventEventArgs<ServerTimeEvent>(serverTimeEvent));
      }

      public void Visit(StoryReceivedEvent storyReceivedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.StoryReceivedEventReceived, () => new ChatEventEventArgs<StoryReceivedEvent>(storyReceivedEvent));
      }

      public void Visit(StorySentEvent storySentEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.StorySentEventReceived, () => new ChatEventEventArgs<StorySentEvent>(storySentEvent));
      }

      public void Visit(SubscriberAddedEvent subscriberAddedEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.SubscriberAddedEventReceived, () => new ChatEventEventArgs<SubscriberAddedEvent>(subscriberAddedEvent));
      }

      public void Visit(TopicChangedEvent topicChangedEvent)
      {
        // Like every Visit here, this overload only raises; it keeps no record of the topic, so a
        // subscriber added later won't see earlier changes.
        EventUtilities.SafeRaise(parent, ref parent.TopicChangedEventReceived, () => new ChatEventEventArgs<TopicChangedEvent>(topicChangedEvent));
      }

      public void Visit(UserDirectoryListEvent userDirectoryListEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.UserDirectoryListEventReceived, () => new ChatEventEventArgs<UserDirectoryListEvent>(userDirectoryListEvent));
      }

      public void Visit(UserDisabledEvent userDisabledEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.UserDisabledEventReceived, () => new ChatEventEventArgs<UserDisabledEvent>(userDisabledEvent));
      }

      public void Visit(UserInfoEvent userInfoEvent)
      {
        EventUtilities.SafeRaise(parent, ref parent.UserInfoEventReceived, () => new ChatEventEventArgs<UserInfoEvent>(userInfoEvent));
      }

      public void Visit(UserNameChangeEvent userNameChangeEvent)
      {
        // Last overload. Supporting a new chat event type takes a new event field on the router, a
        // new Visit overload here and the matching member on IChatEventVisitor; without the
        // overload, events of that type still raise EventReceived but no typed event.
        EventUtilities.SafeRaise(parent, ref parent.UserNameChangeEventReceived, () => new ChatEventEventArgs<UserNameChangeEvent>(userNameChangeEvent));
      }
    }
  }
}
