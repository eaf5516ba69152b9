/*
 * Runs each agent operation as a queued task. A Begin method builds an async result object from
 * the shared collaborators and a timeout, enqueues a task whose body calls that object's Process
 * method on the scheduled task queue, and returns the object at once; the matching End method
 * hands it to AsyncResultHelper to get the outcome. The constructor wires the agent to its
 * buffered event queue and state provider, starts the connection manager, then starts the task
 * queue. While the agent is active, chat messages and stories from the chat event router become
 * MessageEvent entries on the event queue, and metadata changes become MetaDataEvent entries; each
 * addition to that queue is re-raised as this agent's EventAdded. GetMetaData and GetEvents read
 * directly, without the task queue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Concurrency.Apm;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Throttling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Compatibility.Model.Events;

namespace CaldaVex.Core.FrontEnd.Agent
{
    /// <summary>
    /// An implementation of <see cref="IAgent"/> which runs agent operations
    /// asynchronously on a scheduled task queue.
    /// </summary>
    internal sealed class Agent : IThrottleableAgent, IProvisionableAgent
    {
        /// <summary>
        /// Translates chat connection URIs into channel URIs in the message and story handlers, and
        /// is passed to most of the queued operations.
        /// </summary>
        private readonly IChannelService channelService;

        /// <summary>
        /// Holds the events that the handlers below add and that GetEvents and BeginGetEvents read;
        /// its own EventAdded is forwarded as this agent's EventAdded.
        /// </summary>
        private readonly IBufferedEventQueue eventQueue;

        /// <summary>
        /// Timeout handed to every queued operation except GetEvents and SetLogOnName, which use
        /// their own timeouts.
        /// </summary>
        private readonly TimeSpan defaultOperationTimeout;

        /// <summary>
        /// Passed only to GetEventsAsyncResult in BeginGetEvents.
        /// </summary>
        private readonly TimeSpan getEventsOperationTimeout;

        /// <summary>
        /// Separate timeout for SetLogOnName, the operation that makes the agent log on again.
        /// </summary>
        private readonly TimeSpan logOnOperationTimeout;

        /// <summary>
        /// Runs every Begin operation of this class as a SchedulableActionTask; started at the end
        /// of the constructor and disposed last in Dispose.
        /// </summary>
        private readonly IScheduledTaskQueue taskQueue;

        /// <summary>
        /// Source of AgentId, State, ChatSystemUserId and metadata; its StateChanged and
        /// MetaDataChanged events drive the handlers below.
        /// </summary>
        private readonly IAgentStateProvider agentStateProvider;

        /// <summary>
        /// Its Connector and ChatEventRouter are read afresh at each Begin call and at each state
        /// change, never kept in a field here.
        /// </summary>
        private readonly IAgentConnectionManager agentConnectionManager;

        /// <summary>
        /// Backs the three throttle policy properties and the three throttle setters, and is
        /// disposed with the agent.
        /// </summary>
        private readonly IAgentThrottleManager agentThrottleManager;

        /// <summary>
        /// Handed to every queued operation except the three throttle setters.
        /// </summary>
        private readonly IAgentChannelManager agentChannelManager;

        /// <summary>
        /// Used only by BeginSendMessage.
        /// </summary>
        private readonly IMessageTrimmer messageTrimmer;

        /// <summary>
        /// The handlers are attached before the connection manager starts, so a StateChanged or
        /// EventAdded raised synchronously during Start already reaches this agent; the task queue
        /// is started only after everything else is wired.
        /// </summary>
        public Agent(
            IChannelService channelService,
            IAgentStateProvider agentStateProvider,
            IAgentChannelManager agentChannelManager,
            IAgentConnectionManager agentConnectionManager,
            IAgentThrottleManager agentThrottleManager,
            IBufferedEventQueue eventQueue,
            IMessageTrimmer messageTrimmer,
            TimeSpan defaultOperationTimeout,
            TimeSpan getEventsOperationTimeout,
            TimeSpan logOnOperationTimeout,
            IScheduledTaskQueue taskQueue)
        {
            this.channelService = channelService;
            this.agentStateProvider = agentStateProvider;
            this.agentChannelManager = agentChannelManager;
            this.agentConnectionManager = agentConnectionManager;
            this.agentThrottleManager = agentThrottleManager;
            this.taskQueue = taskQueue;
            this.messageTrimmer = messageTrimmer;
            this.defaultOperationTimeout = defaultOperationTimeout;
            this.getEventsOperationTimeout = getEventsOperationTimeout;
            this.logOnOperationTimeout = logOnOperationTimeout;
            this.eventQueue = eventQueue;
            this.eventQueue.EventAdded += OnEventAdded;
            this.agentStateProvider.StateChanged += OnAgentStateChanged;
            this.agentStateProvider.MetaDataChanged += OnMetaDataChanged;
            try
            {
                // Only NotSupportedException is caught: it is logged and construction carries on,
                // so the agent exists and its task queue still runs even though no connection was
                // started. Any other exception from Start leaves the constructor.
                this.agentConnectionManager.Start();
            }
            catch (NotSupportedException exception)
            {
                Logger.Error(
                    "Cannot start agent with ID '{0}' as agents are not supported on this platform.",
                    exception,
                    this.agentStateProvider.AgentId);
            }

            // Queued tasks start running only from here on; no Begin call can reach the queue
            // before construction ends.
            this.taskQueue.Start();
        }

        public event EventHandler<EventArgs> EventAdded;

        /// <summary>
        /// Read through the state provider on every access, as are State and the three throttle
        /// policies, which come from the throttle manager.
        /// </summary>
        public string AgentId => this.agentStateProvider.AgentId;

        public AgentState State => this.agentStateProvider.State;

        public IUntargetedThrottlePolicy FileUploadThrottlePolicy => this.agentThrottleManager.FileUploadThrottlePolicy;

        public ITargetedThrottlePolicy TargetedMessageThrottlePolicy => this.agentThrottleManager.TargetedMessageThrottlePolicy;

        public IUntargetedThrottlePolicy UntargetedMessageThrottlePolicy => this.agentThrottleManager.UntargetedMessageThrottlePolicy;

        /// <summary>
        /// Detaches the queue, state and metadata handlers first so no further notifications reach
        /// this agent, then disposes the throttle manager, the connection manager and finally the
        /// task queue.
        /// </summary>
        public void Dispose()
        {
            this.eventQueue.EventAdded -= OnEventAdded;
            this.agentStateProvider.StateChanged -= OnAgentStateChanged;
            this.agentStateProvider.MetaDataChanged -= OnMetaDataChanged;
            this.agentThrottleManager.Dispose();
            this.agentConnectionManager.Dispose();
            this.taskQueue.Dispose();
        }

        /// <summary>
        /// Builds the async result with the connector and router current at this moment, queues its
        /// Process call and returns without waiting; callback and state go into the result object.
        /// channelId.AbsoluteUri is read for the task label, so a null channelId throws here, and a
        /// relative Uri makes AbsoluteUri throw InvalidOperationException, in both cases before
        /// anything is queued.
        /// </summary>
        public IAsyncResult BeginGetChannelById(Uri channelId, AsyncCallback callback, object state)
        {
            var asyncResult = new GetChannelByIdAsyncResult(
                channelId,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Get channel with ID '{channelId.AbsoluteUri}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        /// <summary>
        /// Takes the IAsyncResult returned by BeginGetChannelById and gets its Channel through
        /// AsyncResultHelper; the other End methods follow the same pattern with their own result
        /// type.
        /// </summary>
        public Channel EndGetChannelById(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<Channel>(asyncResult);
        }

        /// <summary>
        /// Same flow as BeginGetChannelById; take is passed unchanged to the async result, which
        /// decides how it limits the messages.
        /// </summary>
        public IAsyncResult BeginGetChannelMessages(Uri channelId, int take, AsyncCallback callback, object state)
        {
            var asyncResult = new GetChannelMessagesAsyncResult(
                channelId,
                take,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Get messages from channel '{channelId.AbsoluteUri}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public IEnumerable<Message> EndGetChannelMessages(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<IEnumerable<Message>>(asyncResult);
        }

        /// <summary>
        /// Same flow; searchTerm goes into the task label as given, so a null term shows as empty
        /// text there.
        /// </summary>
        public IAsyncResult BeginSearchChannels(string searchTerm, AsyncCallback callback, object state)
        {
            var asyncResult = new SearchChannelsAsyncResult(
                searchTerm,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Search channels by search term '{searchTerm}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public Dictionary<Uri, string> EndSearchChannels(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<Dictionary<Uri, string>>(asyncResult);
        }

        /// <summary>
        /// An explicit channelId wins over message.ChannelId; with channelId null the message's own
        /// channel is used. If both are null, new Uri throws ArgumentNullException before anything
        /// is queued, and a null message throws as well. The task label always shows
        /// message.ChannelId, even when channelId overrides it. This is the only operation given
        /// the agent ID and the message trimmer.
        /// </summary>
        public IAsyncResult BeginSendMessage(string channelId, Message message, AsyncCallback callback, object state)
        {
            var asyncResult = new SendMessageAsyncResult(
                new Uri(channelId ?? message.ChannelId),
                this.AgentId,
                message,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.messageTrimmer,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Send message to channel '{message.ChannelId}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public Message EndSendMessage(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<Message>(asyncResult);
        }

        /// <summary>
        /// Same flow; the stream is handed to the async result as is, and this method neither reads
        /// nor closes it.
        /// </summary>
        public IAsyncResult BeginUploadFile(Uri channelId, string fileName, Stream file, AsyncCallback callback, object state)
        {
            var asyncResult = new UploadFileAsyncResult(
                channelId,
                fileName,
                file,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Upload file to channel '{channelId.AbsoluteUri}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        /// <summary>
        /// Ends the upload through AsyncResultHelper; there is no value to return.
        /// </summary>
        public void EndUploadFile(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        /// <summary>
        /// Takes no chat event router, and the task label formats channelId with ToString rather
        /// than AbsoluteUri, so a relative Uri does not throw while building the label.
        /// </summary>
        public IAsyncResult BeginUpdateChannelAgentState(
            Uri channelId,
            ChannelAgentState channelAgentState,
            AsyncCallback callback,
            object state)
        {
            var asyncResult = new UpdateChannelAgentStateAsyncResult(
                channelId,
                channelAgentState,
                this.channelService,
                this.agentConnectionManager.Connector,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Update agent state in channel '{channelId}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        /// <summary>
        /// The helper is asked for a string result, which is then dropped.
        /// </summary>
        public void EndUpdateChannelAgentState(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationReturnResultAndDispose<string>(asyncResult);
        }

        /// <summary>
        /// Same flow as BeginGetChannelById; the result carries subject, presence state and
        /// presence text.
        /// </summary>
        public IAsyncResult BeginGetChannelState(Uri channelId, AsyncCallback callback, object state)
        {
            var asyncResult = new GetChannelStateAsyncResult(
                channelId,
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Get state of channel '{channelId.AbsoluteUri}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public ChannelState EndGetChannelState(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<ChannelState>(asyncResult);
        }

        /// <summary>
        /// Same flow; the constructor takes criteria after the timeout, unlike the other
        /// operations, and the task label does not include the criteria.
        /// </summary>
        public IAsyncResult BeginSearchChannelHistory(MessageSearchCriteria criteria, AsyncCallback callback, object state)
        {
            var asyncResult = new PostSearchRequestAsyncResult(
                this.agentConnectionManager.Connector,
                this.agentConnectionManager.ChatEventRouter,
                this.channelService, 
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                criteria,
                callback, 
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                "Search channel history",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public PostSearchResultSet[] EndSearchChannelHistory(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<PostSearchResultSet[]>(asyncResult);
        }

        /// <summary>
        /// Needs no connector, router or channel service: the async result works from the event
        /// queue, the filter and the GetEvents timeout.
        /// </summary>
        public IAsyncResult BeginGetEvents(IEventFilter eventFilter, AsyncCallback callback, object state)
        {
            var asyncResult = new GetEventsAsyncResult(
                eventFilter,
                this.agentStateProvider,
                this.agentChannelManager,
                this.eventQueue,
                this.getEventsOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask("Get events", () => asyncResult.Process()));
            return asyncResult;
        }

        public IEnumerable<BaseSubscriptionEvent> EndGetEvents(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<IEnumerable<BaseSubscriptionEvent>>(asyncResult);
        }

        /// <summary>
        /// Lists channels through the same queued flow, with the default timeout and no input
        /// besides callback and state.
        /// </summary>
        public IAsyncResult BeginGetChannels(AsyncCallback callback, object state)
        {
            var asyncResult = new GetChannelsAsyncResult(
                this.agentConnectionManager.Connector, 
                this.agentConnectionManager.ChatEventRouter,
                this.channelService, 
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback, 
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask("Get channels", () => asyncResult.Process()));
            return asyncResult;
        }

        public IEnumerable<Channel> EndGetChannels(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<IEnumerable<Channel>>(asyncResult);
        }

        /// <summary>
        /// The channel sequence is passed to the async result unchanged and is not enumerated here.
        /// </summary>
        public IAsyncResult BeginSetChannels(IEnumerable<Uri> channels, AsyncCallback callback, object state)
        {
            var asyncResult = new SetChannelsAsyncResult(
                channels,
                this.agentChannelManager,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask("Set channels", () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetChannels(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        /// <summary>
        /// Queued with only the state provider, the channel manager and the default timeout.
        /// </summary>
        public IAsyncResult BeginSetMetadata(IDictionary<string, string> metadata, AsyncCallback callback, object state)
        {
            var asyncResult = new SetMetaDataAsyncResult(
                metadata,
                this.agentStateProvider, 
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback, 
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask("Set metadata", () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetMetadata(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }
        /// <summary>
        /// The log on name appears in the task label as given.
        /// </summary>
        public IAsyncResult BeginSetLogOnName(string logOnName, AsyncCallback callback, object state)
        {
            var asyncResult = new SetLogOnNameAsyncResult(
                logOnName,
                this.agentStateProvider,
                this.agentChannelManager,
                this.logOnOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                $"Set log on name '{logOnName}'",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetLogOnName(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        /// <summary>
        /// The throttle setters take no timeout and use only the throttle manager and the given
        /// policy.
        /// </summary>
        public IAsyncResult BeginSetUntargetedMessageThrottle(
            IUntargetedThrottlePolicy untargetedMessagePolicy, 
            AsyncCallback callback,
            object state)
        {
            var asyncResult = new SetUntargetedMessageThrottlesAsyncResult(
                this.agentThrottleManager,
                untargetedMessagePolicy,
                callback, 
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                "Set untargeted message throttles",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetUntargetedMessageThrottles(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        public IAsyncResult BeginSetTargetedMessageThrottle(
            ITargetedThrottlePolicy targetedMessagePolicy,
            AsyncCallback callback,
            object state)
        {
            var asyncResult = new SetTargetedMessageThrottlesAsyncResult(
                this.agentThrottleManager,
                targetedMessagePolicy,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                "Set targeted message throttles",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetTargetedMessageThrottles(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        public IAsyncResult BeginSetTransferThrottles(
            IUntargetedThrottlePolicy fileUploadPolicy, 
            AsyncCallback callback,
            object state)
        {
            var asyncResult = new SetTransferThrottlesAsyncResult(
                this.agentThrottleManager,
                fileUploadPolicy,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                "Set transfer throttles",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public void EndSetTransferThrottles(IAsyncResult asyncResult)
        {
            AsyncResultHelper.EndOperationAndDispose(asyncResult);
        }

        /// <summary>
        /// Reads straight from the state provider on the caller's thread, not through the task
        /// queue, so it does not wait behind queued operations.
        /// </summary>
        public IDictionary<string, string> GetMetaData()
        {
            return this.agentStateProvider.MetaData;
        }

        /// <summary>
        /// Synchronous counterpart of BeginGetEvents: reads the event queue with the filter
        /// directly, with no timeout and without the task queue.
        /// </summary>
        public IEnumerable<BaseSubscriptionEvent> GetEvents(IEventFilter eventFilter)
        {
            return this.eventQueue.SafeGetAll(eventFilter);
        }

        /// <summary>
        /// Same flow; the channel sequence goes to the async result unchanged and the outcome comes
        /// back keyed by channel Uri.
        /// </summary>
        public IAsyncResult BeginGetChannelProvisionedStates(
            IEnumerable<Uri> channels,
            AsyncCallback callback,
            object state)
        {
            var asyncResult = new GetChannelProvisionedStatesAsyncResult(
                channels,
                this.agentStateProvider,
                this.agentChannelManager,
                this.defaultOperationTimeout,
                callback,
                state);
            this.taskQueue.Enqueue(new SchedulableActionTask(
                "Get channel provisioned states",
                () => asyncResult.Process()));
            return asyncResult;
        }

        public IDictionary<Uri, ChannelProvisionedState> EndGetChannelProvisionedStates(IAsyncResult asyncResult)
        {
            return AsyncResultHelper.EndOperationReturnResultAndDispose<IDictionary<Uri, ChannelProvisionedState>>(asyncResult);
        }

        /// <summary>
        /// Only Activating and Deactivating are acted on; every other state leaves the
        /// subscriptions as they are. The two must alternate: C# events keep duplicate handlers, so
        /// two Activating changes in a row would attach each handler twice and every chat message
        /// would be queued twice. The router is read from the connection manager at each change, so
        /// unsubscribing reaches the router current at that moment.
        /// </summary>
        private void OnAgentStateChanged(
            object sender, 
            AgentStateChangedEventArgs agentStateChangedEventArgs)
        {
            if (agentStateChangedEventArgs.NewState == AgentState.Activating)
            {
                this.agentConnectionManager.ChatEventRouter.MessageReceivedEventReceived +=
                    OnMessageReceivedEventReceived;
                this.agentConnectionManager.ChatEventRouter.StoryReceivedEventReceived += 
                    OnStoryReceivedEventReceived;
            }
            else if (agentStateChangedEventArgs.NewState == AgentState.Deactivating)
            {
                this.agentConnectionManager.ChatEventRouter.MessageReceivedEventReceived -=
                    OnMessageReceivedEventReceived;
                this.agentConnectionManager.ChatEventRouter.StoryReceivedEventReceived -=
                    OnStoryReceivedEventReceived;
            }
        }

        /// <summary>
        /// Channel and sender IDs are translated through the channel service and stored as absolute
        /// URIs. The alias comes from the first SenderAliasMessageMetadata entry, or stays null
        /// when there is none. Origin is Local when the raw FromId matches the agent's chat system
        /// user ID ignoring case, so a FromId of 'User' against 'user' counts as Local; any other
        /// sender is Remote. The event time is taken from DateTime.Now at handling, not from the
        /// chat event.
        /// </summary>
        private void OnMessageReceivedEventReceived(
            object sender,
            ChatEventEventArgs<MessageReceivedEvent> chatEventEventArgs)
        {
            var messageEvent = chatEventEventArgs.ChatEvent;
            var msgChannelId = this.channelService.TranslateChatConnectionChannelUri(messageEvent.ChatId);
            var msgSenderId = this.channelService.TranslateChatConnectionChannelUri(messageEvent.FromId);
            var senderAlias = chatEventEventArgs.ChatEvent.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()?.SenderAlias;

            Logger.Verbose(
                "Handling receipt of message in channel '{0}' from sender '{1}' with alias '{2}' by agent '{3}' by adding a message event.",
                msgChannelId,
                msgSenderId,
                senderAlias ?? "<none>",
                this.AgentId);
            this.eventQueue.SafeAdd(
                new MessageEvent
                {
                    Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now),
                    ChannelId = msgChannelId.AbsoluteUri,
                    Sender = msgSenderId.AbsoluteUri,
                    SenderAlias = senderAlias,
                    Content = messageEvent.Message,
                    MessageParts = messageEvent.MessageParts,
                    Origin = messageEvent.FromId.Equals(this.agentStateProvider.ChatSystemUserId, StringComparison.OrdinalIgnoreCase) 
                        ? EventSource.Local
                        : EventSource.Remote
                });
        }

        /// <summary>
        /// Handles stories the same way as OnMessageReceivedEventReceived and also queues a
        /// MessageEvent, differing only in copying the story Subject.
        /// </summary>
        private void OnStoryReceivedEventReceived(
            object sender,
            ChatEventEventArgs<StoryReceivedEvent> chatEventEventArgs)
        {
            var storyEvent = chatEventEventArgs.ChatEvent;
            var msgChannelId = this.channelService.TranslateChatConnectionChannelUri(storyEvent.ChatId);
            var msgSenderId = this.channelService.TranslateChatConnectionChannelUri(storyEvent.FromId);
            var senderAlias = chatEventEventArgs.ChatEvent.MessageMetadata.OfType<SenderAliasMessageMetadata>().FirstOrDefault()?.SenderAlias;

            Logger.Verbose(
                "Handling receipt of story in channel '{0}' from sender '{1}' with alias '{2}' by agent '{3}' by adding a message event.",
                msgChannelId,
                msgSenderId,
                senderAlias ?? "<none>",
                this.AgentId);
            this.eventQueue.SafeAdd(
                new MessageEvent
                {
                    Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now),
                    ChannelId = msgChannelId.AbsoluteUri,
                    Sender = msgSenderId.AbsoluteUri,
                    SenderAlias = senderAlias,
                    Subject = storyEvent.Subject,
                    Content = storyEvent.Message,
                    MessageParts = storyEvent.MessageParts,
                    Origin = storyEvent.FromId.Equals(this.agentStateProvider.ChatSystemUserId, StringComparison.OrdinalIgnoreCase) 
                        ? EventSource.Local
                        : EventSource.Remote
                });
        }

        /// <summary>
        /// Forwards the queue's notification with this agent as sender and empty args through
        /// EventUtilities.SafeRaise; the queue's own sender and args are dropped.
        /// </summary>
        private void OnEventAdded(object sender, EventArgs eventArgs)
        {
            EventUtilities.SafeRaise(this, ref this.EventAdded, EventArgs.Empty);
        }

        /// <summary>
        /// Compares the two snapshots and queues one MetaDataEvent per difference: first each added
        /// or changed key with its new value, then each removed key with a null Value. For example
        /// old {a=1, b=2} and new {a=1, b=3, c=4} yields b=3 then c=4, while new {a=1} alone yields
        /// b=null. Values are compared ordinally, so 'X' and 'x' differ, and two null values count
        /// as equal. A key newly added with a null value also yields Value null, the same as a
        /// removal.
        /// </summary>
        private void OnMetaDataChanged(
            object sender,
            MetaDataChangedEventArgs eventArgs)
        {
            var newMetaData = eventArgs.NewMetaData;
            var oldMetaData = eventArgs.OldMetaData;

            // Add / change events
            var changedMetaDataPairs = newMetaData
                .Where(
                    metaDataPair =>
                        !oldMetaData.ContainsKey(metaDataPair.Key) ||
                        !string.Equals(
                            oldMetaData[metaDataPair.Key],
                            metaDataPair.Value,
                            StringComparison.Ordinal));

            // The Where above is deferred and runs during this loop; key lookups use oldMetaData's
            // own comparer.
            foreach (var changedMetaDataPair in changedMetaDataPairs)
            {
                var key = changedMetaDataPair.Key;
                var value = changedMetaDataPair.Value;
                Logger.Verbose(
                    "Handling change of metadata for agent '{0}' of key '{1}' to value '{2}' by adding a metadata changed event.",
                    this.AgentId,
                    key,
                    value);
                this.eventQueue.SafeAdd(
                    new MetaDataEvent
                    {
                        Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now),
                        Key = key,
                        Value = value
                    });
            }

            // Remove events
            var removedMetaDataPairsKeys = oldMetaData.Keys
                .ToList()
                .Where(metaDataKey => !newMetaData.ContainsKey(metaDataKey));

            // ToList copies the old keys before filtering, and removal events are queued only
            // after all add and change events.
            foreach (var removedMetaDataPairKey in removedMetaDataPairsKeys)
            {
                Logger.Verbose(
                    "Handling removal of metadata key '{0}' for agent '{1}' by adding metadata changed event.",
                    removedMetaDataPairKey,
                    this.AgentId);
                this.eventQueue.SafeAdd(
                    new MetaDataEvent
                    {
                        Time = TimeUtilities.GetUnixTimeFromDateTime(DateTime.Now),
                        Key = removedMetaDataPairKey,
                        Value = null
                    });
            }
        }
    }
}
