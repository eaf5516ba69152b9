/*
 * Routes chat events from a connector to typed public events, raising each one later through a
 * scheduled task queue rather than inside the connector's callback. The constructor subscribes to
 * the connector's ChatEventAdded; each incoming event first queues a task that raises the
 * catch-all EventReceived, then is handed to a private visitor through Accept. Each Visit overload
 * in the visitor handles one concrete event type: it queues a second task that raises the matching
 * typed event, but only if that event had a subscriber when the Visit ran. Dispose detaches from
 * the connector and leaves the queue alone.
 */
using System;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors
{
    /// <summary>
    /// Implements IChatEventRouter by exposing one typed event per chat event class plus a
    /// catch-all, and IDisposable so the connector subscription can be released.
    /// </summary>
    public sealed class TaskSchedulingChatEventRouter : IChatEventRouter, IDisposable
    {
        /// <summary>
        /// Source of raw chat events; the router holds it so Dispose can detach the same handler
        /// the constructor attached.
        /// </summary>
        private readonly IConnector connector;
        /// <summary>
        /// Created once in the constructor and reused for every incoming event; it keeps a
        /// reference back to this router to reach its events and its queue.
        /// </summary>
        private readonly IChatEventVisitor visitor;
        /// <summary>
        /// Every raise goes through this queue as a SchedulableActionTask, so subscribers run when
        /// the queue executes the task, not on the connector's call into HandleChatEventAdded.
        /// </summary>
        private readonly IScheduledTaskQueue queue;

        /// <summary>
        /// Neither argument is null-checked here; a null connector fails at the subscription line,
        /// and a null queue only fails when the first event arrives and EnqueueEventTask uses it.
        /// </summary>
        public TaskSchedulingChatEventRouter(IConnector connector, IScheduledTaskQueue queue)
        {
            this.connector = connector;
            this.queue = queue;
            // The visitor is built before the subscription below, so HandleChatEventAdded never
            // runs with a null visitor field.
            visitor = new ChatEventVisitor(this);
            // Subscribing last means the router is fully set up before the connector can call into
            // it; this handler stays attached until Dispose removes it.
            this.connector.ChatEventAdded += HandleChatEventAdded;
        }

        /// <summary>
        /// Each typed event below has a matching Visit overload in ChatEventVisitor that passes its
        /// backing field by ref to EventUtilities.SafeRaise, so the field is read when the queued
        /// task runs, not when it is queued.
        /// </summary>
        public event EventHandler<ChatEventEventArgs<ActiveEndpointChangedEvent>> ActiveEndpointChangedEventReceived;
        /// <summary>
        /// Event name and event type differ slightly here (AddInChanged versus AddInChangeEvent);
        /// the visitor's AddInChangeEvent overload is the one that raises it.
        /// </summary>
        public event EventHandler<ChatEventEventArgs<AddInChangeEvent>> AddInChangedEventReceived;
        public event EventHandler<ChatEventEventArgs<ChatHistoryEvent>> ChatHistoryEventReceived;
        public event EventHandler<ChatEventEventArgs<ChatIdRetrievedEvent>> ChatIdRetrievedEventReceived;
        public event EventHandler<ChatEventEventArgs<ChatRequestAutoAcceptedEvent>> ChatRequestAutoAcceptedEventReceived;
        public event EventHandler<ChatEventEventArgs<ChatRequestCanceledEvent>> ChatRequestCanceledEventReceived;
        public event EventHandler<ChatEventEventArgs<ChatRequestReceivedEvent>> ChatRequestReceivedEventReceived;
        public event EventHandler<ChatEventEventArgs<ComposingStateChangedEvent>> ComposingStateChangedEventReceived;
        public event EventHandler<ChatEventEventArgs<ContactAddedEvent>> ContactAddedEventReceived;
        public event EventHandler<ChatEventEventArgs<ContactRemovedEvent>> ContactRemovedEventReceived;
        public event EventHandler<ChatEventEventArgs<FilterAddedEvent>> FilterAddedEventReceived;
        public event EventHandler<ChatEventEventArgs<FilterUpdatedEvent>> FilterUpdatedEventReceived;
        public event EventHandler<ChatEventEventArgs<FilterRemovedEvent>> FilterRemovedEventReceived;
        public event EventHandler<ChatEventEventArgs<GroupAddedEvent>> GroupAddedEventReceived;
        public event EventHandler<ChatEventEventArgs<GroupRemovedEvent>> GroupRemovedEventReceived;
        public event EventHandler<ChatEventEventArgs<GroupMarkedAsReadEvent>> GroupMarkedAsReadEventReceived;
        /// <summary>
        /// ErrorEvent is routed like every other type, with no extra handling; it also reaches
        /// EventReceived through the catch-all path.
        /// </summary>
        public event EventHandler<ChatEventEventArgs<ErrorEvent>> ErrorEventReceived;
        /// <summary>
        /// Catch-all event: it is queued for every incoming chat event regardless of type, and
        /// unlike the typed events it is queued without first checking for subscribers.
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
        /// Only detaches from the connector; tasks already in the queue are not removed and will
        /// still raise events after Dispose returns. The visitor and queue references are kept.
        /// </summary>
        public void Dispose()
        {
            // Must use the same method group as the constructor so the delegate matches and is
            // actually removed; calling Dispose twice just removes nothing the second time.
            connector.ChatEventAdded -= HandleChatEventAdded;
        }

        /// <summary>
        /// Produces up to two queued tasks per incoming event: the catch-all raise first, then at
        /// most one typed raise queued from inside the Visit overload. Example: a
        /// MessageReceivedEvent with one MessageReceivedEventReceived subscriber queues two tasks;
        /// a ContactAddedEvent with no ContactAddedEventReceived subscriber queues only the
        /// catch-all task.
        /// </summary>
        private void HandleChatEventAdded(object sender, ChatEventEventArgs<ChatEvent> chatEventEventArgs)
        {
            // Queued before Accept, so the catch-all task always enters the queue ahead of the
            // typed task for the same event. The args are built when the task runs, wrapping the
            // same ChatEvent instance the connector delivered.
            EnqueueEventTask(() => EventUtilities.SafeRaise(this, ref EventReceived, new ChatEventEventArgs<ChatEvent>(chatEventEventArgs.ChatEvent)));
            // Accept passes control to the visitor; if Accept or a Visit throws, the catch-all
            // task queued on the previous line stays queued.
            chatEventEventArgs.ChatEvent.Accept(visitor);
        }

        /// <summary>
        /// Single funnel for every raise so that all of them share the same queue and task label.
        /// </summary>
        private void EnqueueEventTask(Action taskAction)
        {
            // Every task gets the same label, so queued tasks from this router cannot be told
            // apart by name, only by the action they carry.
            queue.Enqueue(new SchedulableActionTask("ChatEventRouter Event", taskAction));
        }

        /// <summary>
        /// Nested so it can read the router's private field-like events as delegate fields and pass
        /// them by ref; the outer class's public events could not be used that way from another
        /// type.
        /// </summary>
        private class ChatEventVisitor : IChatEventVisitor
        {
            /// <summary>
            /// Back-reference used both to test the subscriber field and to call EnqueueEventTask;
            /// the visitor has no state of its own beyond this.
            /// </summary>
            private readonly TaskSchedulingChatEventRouter parent;

            public ChatEventVisitor(TaskSchedulingChatEventRouter parent)
            {
                this.parent = parent;
            }

            /// <summary>
            /// Pattern shared by every Visit below: check the typed event's field now, return early
            /// if it is null, otherwise queue a task that calls SafeRaise with a lambda producing
            /// the args.
            /// </summary>
            public void Visit(ActiveEndpointChangedEvent activeEndpointChangedEvent)
            {
                // Subscriber check happens at visit time: a handler added after this line but
                // before the task runs misses this event, because no task was queued.
                if (parent.ActiveEndpointChangedEventReceived == null) return;

                // The lambda captures parent and the event object, so the event stays referenced
                // until the task runs; the ref argument makes SafeRaise see the subscriber list
                // current at run time, which may differ from the one checked above.
                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ActiveEndpointChangedEventReceived,
                                             () => new ChatEventEventArgs<ActiveEndpointChangedEvent>(activeEndpointChangedEvent)));
            }

            public void Visit(AddInChangeEvent addInChangeEvent)
            {
                // The field name here is AddInChangedEventReceived while the parameter type is
                // AddInChangeEvent; keep the two in step when renaming.
                if (parent.AddInChangedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.AddInChangedEventReceived,
                                             () => new ChatEventEventArgs<AddInChangeEvent>(addInChangeEvent)));
            }

            public void Visit(ChatHistoryEvent chatHistoryEvent)
            {
                // Skipping the queue when nobody listens keeps history events from adding idle
                // tasks; the catch-all task for the same event is still queued.
                if (parent.ChatHistoryEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ChatHistoryEventReceived,
                                             () => new ChatEventEventArgs<ChatHistoryEvent>(chatHistoryEvent)));
            }

            public void Visit(ChatIdRetrievedEvent chatIdRetrievedEvent)
            {
                if (parent.ChatIdRetrievedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ChatIdRetrievedEventReceived,
                                             () => new ChatEventEventArgs<ChatIdRetrievedEvent>(chatIdRetrievedEvent)));
            }

            public void Visit(ChatRequestAutoAcceptedEvent chatRequestAutoAcceptedEvent)
            {
                // ChatRequestAutoAccepted, ChatRequestCanceled and ChatRequestReceived are three
                // separate types with three separate events; a handler on one sees none of the
                // others.
                if (parent.ChatRequestAutoAcceptedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ChatRequestAutoAcceptedEventReceived,
                                             () => new ChatEventEventArgs<ChatRequestAutoAcceptedEvent>(chatRequestAutoAcceptedEvent)));
            }

            public void Visit(ChatRequestCanceledEvent chatRequestCanceledEvent)
            {
                if (parent.ChatRequestCanceledEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ChatRequestCanceledEventReceived,
                                             () => new ChatEventEventArgs<ChatRequestCanceledEvent>(chatRequestCanceledEvent)));
            }

            public void Visit(ChatRequestReceivedEvent chatRequestReceivedEvent)
            {
                if (parent.ChatRequestReceivedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ChatRequestReceivedEventReceived,
                                             () => new ChatEventEventArgs<ChatRequestReceivedEvent>(chatRequestReceivedEvent)));
            }

            public void Visit(ComposingStateChangedEvent composingStateChangedEvent)
            {
                // Composing-state events go through the same queue as every other type, so they
                // wait behind any tasks already queued ahead of them.
                if (parent.ComposingStateChangedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ComposingStateChangedEventReceived,
                                             () => new ChatEventEventArgs<ComposingStateChangedEvent>(composingStateChangedEvent)));
            }

            public void Visit(ContactAddedEvent contactAddedEvent)
            {
                // The contact added and contact removed events each have their own subscriber
                // field, so attaching to one says nothing about the other.
                if (parent.ContactAddedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ContactAddedEventReceived,
                                             () => new ChatEventEventArgs<ContactAddedEvent>(contactAddedEvent)));
            }

            public void Visit(ContactRemovedEvent contactRemovedEvent)
            {
                if (parent.ContactRemovedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ContactRemovedEventReceived,
                                             () => new ChatEventEventArgs<ContactRemovedEvent>(contactRemovedEvent)));
            }

            public void Visit(FilterAddedEvent filterAddedEvent)
            {
                // Filter added, updated and removed each use their own event; there is no shared
                // filter event apart from EventReceived.
                if (parent.FilterAddedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.FilterAddedEventReceived,
                                             () => new ChatEventEventArgs<FilterAddedEvent>(filterAddedEvent)));
            }

            public void Visit(FilterUpdatedEvent filterUpdatedEvent)
            {
                if (parent.FilterUpdatedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.FilterUpdatedEventReceived,
                                             () => new ChatEventEventArgs<FilterUpdatedEvent>(filterUpdatedEvent)));
            }

            public void Visit(FilterRemovedEvent filterRemovedEvent)
            {
                if (parent.FilterRemovedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.FilterRemovedEventReceived,
                                             () => new ChatEventEventArgs<FilterRemovedEvent>(filterRemovedEvent)));
            }

            public void Visit(GroupAddedEvent groupAddedEvent)
            {
                // Group events are split across many types (added, removed, marked as read, info,
                // joined, leave, member list, member mode, mode, name changed, directory list);
                // each must be subscribed to separately.
                if (parent.GroupAddedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupAddedEventReceived,
                                             () => new ChatEventEventArgs<GroupAddedEvent>(groupAddedEvent)));
            }

            public void Visit(GroupRemovedEvent groupRemovedEvent)
            {
                if (parent.GroupRemovedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupRemovedEventReceived,
                                             () => new ChatEventEventArgs<GroupRemovedEvent>(groupRemovedEvent)));
            }

            public void Visit(GroupMarkedAsReadEvent groupMarkedAsReadEvent)
            {
                if (parent.GroupMarkedAsReadEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupMarkedAsReadEventReceived,
                                             () => new ChatEventEventArgs<GroupMarkedAsReadEvent>(groupMarkedAsReadEvent)));
            }

            public void Visit(ErrorEvent errorEvent)
            {
                // Errors are not raised synchronously; a subscriber learns of an ErrorEvent only
                // when the queue reaches this task.
                if (parent.ErrorEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ErrorEventReceived,
                                             () => new ChatEventEventArgs<ErrorEvent>(errorEvent)));
            }

            public void Visit(FileBatchUploadedEvent fileBatchUploadedEvent)
            {
                // Batch and single file uploads are distinct types; a batch upload raises only
                // FileBatchUploadedEventReceived here, not FileUploadedEventReceived.
                if (parent.FileBatchUploadedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.FileBatchUploadedEventReceived,
                                             () => new ChatEventEventArgs<FileBatchUploadedEvent>(fileBatchUploadedEvent)));
            }

            public void Visit(FileUploadedEvent fileUploadedEvent)
            {
                if (parent.FileUploadedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.FileUploadedEventReceived,
                                             () => new ChatEventEventArgs<FileUploadedEvent>(fileUploadedEvent)));
            }

            public void Visit(GroupDirectoryListEvent groupDirectoryListEvent)
            {
                if (parent.GroupDirectoryListEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupDirectoryListEventReceived,
                                             () => new ChatEventEventArgs<GroupDirectoryListEvent>(groupDirectoryListEvent)));
            }

            public void Visit(GroupInfoEvent groupInfoEvent)
            {
                if (parent.GroupInfoEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupInfoEventReceived,
                                             () => new ChatEventEventArgs<GroupInfoEvent>(groupInfoEvent)));
            }

            public void Visit(GroupJoinedEvent groupJoinedEvent)
            {
                if (parent.GroupJoinedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupJoinedEventReceived,
                                             () => new ChatEventEventArgs<GroupJoinedEvent>(groupJoinedEvent)));
            }

            /// <summary>
            /// Overloads are chosen by parameter type, so the order of these Visit methods does not
            /// need to follow the order of the event declarations.
            /// </summary>
            public void Visit(GroupLeaveEvent groupLeaveEvent)
            {
                if (parent.GroupLeaveEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupLeaveEventReceived,
                                             () => new ChatEventEventArgs<GroupLeaveEvent>(groupLeaveEvent)));
            }

            public void Visit(GroupMemberListEvent groupMemberListEvent)
            {
                if (parent.GroupMemberListEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupMemberListEventReceived,
                                             () => new ChatEventEventArgs<GroupMemberListEvent>(groupMemberListEvent)));
            }

            public void Visit(GroupMemberModeEvent groupMemberModeEvent)
            {
                if (parent.GroupMemberModeEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupMemberModeEventReceived,
                                             () => new ChatEventEventArgs<GroupMemberModeEvent>(groupMemberModeEvent)));
            }

            public void Visit(GroupModeEvent groupModeEvent)
            {
                if (parent.GroupModeEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupModeEventReceived,
                                             () => new ChatEventEventArgs<GroupModeEvent>(groupModeEvent)));
            }

            public void Visit(GroupNameChangedEvent groupNameChangedEvent)
            {
                if (parent.GroupNameChangedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.GroupNameChangedEventReceived,
                                             () => new ChatEventEventArgs<GroupNameChangedEvent>(groupNameChangedEvent)));
            }

            public void Visit(HistorySearchEvent historySearchEvent)
            {
                if (parent.HistorySearchEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.HistorySearchEventReceived,
                                             () => new ChatEventEventArgs<HistorySearchEvent>(historySearchEvent)));
            }

            public void Visit(InviteEvent inviteEvent)
            {
                if (parent.InviteEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.InviteEventReceived,
                                             () => new ChatEventEventArgs<InviteEvent>(inviteEvent)));
            }

            public void Visit(LogOnSuccessEvent logOnSuccessEvent)
            {
                // As with all overloads, a LogOnSuccess handler attached after this check for an
                // event already being visited does not receive that event.
                if (parent.LogOnSuccessEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.LogOnSuccessEventReceived,
                                             () => new ChatEventEventArgs<LogOnSuccessEvent>(logOnSuccessEvent)));
            }

            public void Visit(MessageReceivedEvent messageReceivedEvent)
            {
                // Each incoming message yields a typed task here only when
                // MessageReceivedEventReceived has a handler at that moment; EventReceived still
                // sees every message.
                if (parent.MessageReceivedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.MessageReceivedEventReceived,
                                             () => new ChatEventEventArgs<MessageReceivedEvent>(messageReceivedEvent)));
            }

            public void Visit(MessageSentEvent messageSentEvent)
            {
                // Sent and received messages are raised on separate events, so one handler does
                // not see both.
                if (parent.MessageSentEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.MessageSentEventReceived,
                                             () => new ChatEventEventArgs<MessageSentEvent>(messageSentEvent)));
            }

            public void Visit(PreferencesEvent preferencesEvent)
            {
                // PreferencesEvent and PreferencesSavedEvent are different types routed to
                // different events.
                if (parent.PreferencesEventReceived == null) return;

                parent.EnqueueEventTask(() => 
                    EventUtilities.SafeRaise(parent, ref parent.PreferencesEventReceived,
                                             () => new ChatEventEventArgs<PreferencesEvent>(preferencesEvent)));
            }

            public void Visit(PreferencesSavedEvent preferencesSavedEvent)
            {
                if (parent.PreferencesSavedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.PreferencesSavedEventReceived,
                                             () => new ChatEventEventArgs<PreferencesSavedEvent>(preferencesSavedEvent)));
            }

            public void Visit(PresenceMessageChangeEvent presenceMessageChangeEvent)
            {
                // PresenceMessageChangeEvent and PresenceMessageEvent map to two separate events;
                // a handler on one is not called for the other.
                if (parent.PresenceMessageChangeEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.PresenceMessageChangeEventReceived,
                                             () => new ChatEventEventArgs<PresenceMessageChangeEvent>(presenceMessageChangeEvent)));
            }

            public void Visit(PresenceMessageEvent presenceMessageEvent)
            {
                if (parent.PresenceMessageEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.PresenceMessageEventReceived,
                                             () => new ChatEventEventArgs<PresenceMessageEvent>(presenceMessageEvent)));
            }

            public void Visit(QuitEvent quitEvent)
            {
                // A QuitEvent is queued like any other; the router itself does not dispose or
                // detach when it sees one.
                if (parent.QuitEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.QuitEventReceived,
                                             () => new ChatEventEventArgs<QuitEvent>(quitEvent)));
            }

            public void Visit(ServerTimeEvent serverTimeEvent)
            {
                // The captured serverTimeEvent is passed through unchanged; the router adds no
                // timing of its own, so its delivery is delayed by whatever is queued ahead of it.
                if (parent.ServerTimeEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.ServerTimeEventReceived,
                                             () => new ChatEventEventArgs<ServerTimeEvent>(serverTimeEvent)));
            }

            public void Visit(StoryReceivedEvent storyReceivedEvent)
            {
                // Story received and story sent are handled like message received and sent: two
                // types, two separate events.
                if (parent.StoryReceivedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.StoryReceivedEventReceived,
                                             () => new ChatEventEventArgs<StoryReceivedEvent>(storyReceivedEvent)));
            }

            public void Visit(StorySentEvent storySentEvent)
            {
                if (parent.StorySentEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.StorySentEventReceived,
                                             () => new ChatEventEventArgs<StorySentEvent>(storySentEvent)));
            }

            public void Visit(SubscriberAddedEvent subscriberAddedEvent)
            {
                // The ChatEventEventArgs instance is built per raise inside the queued task,
                // wrapping the same event object the connector supplied.
                if (parent.SubscriberAddedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.SubscriberAddedEventReceived,
                                             () => new ChatEventEventArgs<SubscriberAddedEvent>(subscriberAddedEvent)));
            }

            public void Visit(TopicChangedEvent topicChangedEvent)
            {
                // The null test reads the delegate field once; under concurrent subscription it
                // can pass and the field can still change before the task runs, which SafeRaise
                // then sees through the ref argument.
                if (parent.TopicChangedEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.TopicChangedEventReceived,
                                             () => new ChatEventEventArgs<TopicChangedEvent>(topicChangedEvent)));
            }

            public void Visit(UserDirectoryListEvent userDirectoryListEvent)
            {
                // Directory list results for users and groups are different types and raise
                // different events.
                if (parent.UserDirectoryListEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.UserDirectoryListEventReceived,
                                             () => new ChatEventEventArgs<UserDirectoryListEvent>(userDirectoryListEvent)));
            }

            public void Visit(UserDisabledEvent userDisabledEvent)
            {
                // UserDisabled and UserInfo appear in the reverse order of their event
                // declarations; this has no effect on dispatch.
                if (parent.UserDisabledEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.UserDisabledEventReceived,
                                             () => new ChatEventEventArgs<UserDisabledEvent>(userDisabledEvent)));
            }

            public void Visit(UserInfoEvent userInfoEvent)
            {
                // Same guard and queue pattern; only the field and the args type change from
                // overload to overload.
                if (parent.UserInfoEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.UserInfoEventReceived,
                                             () => new ChatEventEventArgs<UserInfoEvent>(userInfoEvent)));
            }

            public void Visit(UserNameChangeEvent userNameChangeEvent)
            {
                // Last overload; a new event type needs a new event declaration above, a new
                // overload here with the same guard and queue pattern, and a matching visitor
                // interface member.
                if (parent.UserNameChangeEventReceived == null) return;

                parent.EnqueueEventTask(() =>
                    EventUtilities.SafeRaise(parent, ref parent.UserNameChangeEventReceived,
                                             () => new ChatEventEventArgs<UserNameChangeEvent>(userNameChangeEvent)));
            }
        }
    }
}
