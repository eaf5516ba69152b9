using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// An implementation of <see cref="IMessagesModel{TMessageItem,TState}"/> which maintains 
    /// a collection of messages held within a particular ICaldaVex conversation.
    /// </summary>
    internal sealed class ConversationMessagesModel : IConversationMessagesModel
    {
        /// <summary>
        /// The factory used to create the state machines which govern the valid state transitions of instances of this class.
        /// </summary>
        private static readonly StateMachineFactory<ConversationMessagesModelState> StateMachineFactory;

        /// <summary>
        /// The state machine which tracks the current state of this instance.
        /// </summary>
        private readonly StateMachine<ConversationMessagesModelState> stateMachine;

        /// <summary>
        /// A list of history all messages broadcast within the context of the ICaldaVex session.
        /// </summary>
        private readonly LimitedList<ConversationMessageItem> historyMessages;

        /// <summary>
        /// The connector instance to use to live receive messages.
        /// </summary>
        private readonly IConnector connector;

        /// <summary>
        /// An instance which manages the allocation of message IDs.
        /// </summary>
        private readonly IMessageIdManager messageIdManager;

        /// <summary>
        /// The capabilities instance to live response capability.
        /// </summary>
        private readonly ICapabilities capabilities;

        /// <summary>
        /// Used to transform incoming messages to the front-of-bus conversation model.
        /// </summary>
        private readonly IMessageTransformer inboundMessageTransformer;

        /// <summary>
        /// Used to transform outgoing message content to the back-of-bus conversation model.
        /// </summary>
        private readonly IMessageContentTransformer outboundMessageContentTransformer;

        /// <summary>
        /// The comparer to be used to compare message items.
        /// </summary>
        private readonly IComparer<IMessage> messageComparer;

        /// <summary>
        /// The users model to which any user discovered during chat history state changing transitions will be added.
        /// </summary>
        private readonly IUserModelCollection usersModel;

        /// <summary>
        /// A mapping of message IDs for which item exist in the <see cref="historyMessages"/> backing message list. This
        /// must be maintained in synchronicity with the backing messages list at all times.
        /// </summary>
        private readonly HashSet<IMessageId> historyMessageIds;

        /// <summary>
        /// The minimum messages history capacity to assume as configured when this instance was first created. This defines the lower limit against
        /// which history capacity trimming will be calculated.
        /// </summary>
        private readonly int minimumHistoryCapacity;

        /// <summary>
        /// Used to derive ICaldaVex chat types for ICaldaVex conversations based on their ICaldaVex conversation IDs.
        /// </summary>
        private readonly IChatTypeResolver chatTypeResolver;

        /// <summary>
        /// These rules define the allowed moves. Initial is left only by Initialize or Dispose,
        /// Synchronizing can only return to HistoryLoaded, and Disposed is final.
        /// </summary>
        static ConversationMessagesModel()
        {
            StateMachineFactory = new StateMachineFactory<ConversationMessagesModelState>(ConversationMessagesModelState.Initial);
            StateMachineFactory.When(ConversationMessagesModelState.Initial)
                .CanTransition(ConversationMessagesModelState.HistoryDisabled)
                .CanTransition(ConversationMessagesModelState.WaitingForHistoryAvailable)
                .CanTransition(ConversationMessagesModelState.Disposed);
            StateMachineFactory.When(ConversationMessagesModelState.HistoryDisabled)
                .CanTransition(ConversationMessagesModelState.LoadingInitialHistory)
                .CanTransition(ConversationMessagesModelState.Disposed);
            StateMachineFactory.When(ConversationMessagesModelState.WaitingForHistoryAvailable)
                .CanTransition(ConversationMessagesModelState.LoadingInitialHistory)
                .CanTransition(ConversationMessagesModelState.HistoryDisabled)
                .CanTransition(ConversationMessagesModelState.Disposed);
            StateMachineFactory.When(ConversationMessagesModelState.LoadingInitialHistory)
                .CanTransition(ConversationMessagesModelState.HistoryLoaded)
                .CanTransition(ConversationMessagesModelState.Disposed);
            StateMachineFactory.When(ConversationMessagesModelState.Synchronizing)
                .CanTransition(ConversationMessagesModelState.HistoryLoaded)
                .CanTransition(ConversationMessagesModelState.Disposed);
            StateMachineFactory.When(ConversationMessagesModelState.HistoryLoaded)
                .CanTransition(ConversationMessagesModelState.Synchronizing)
                .CanTransition(ConversationMessagesModelState.HistoryDisabled)
                .CanTransition(ConversationMessagesModelState.Disposed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationMessagesModel"/> class.
        /// </summary>
        /// <param name="conversationId">
        /// The unique identifier of the conversation the state of which this instance is to represent.
        /// </param>
        /// <param name="connectorConversationId">
        /// The connector specific ID of the conversation to fetch messages for.
        /// </param>
        /// <param name="initialMessageCount">
        /// The number of messages to fetch for initial history.
        /// </param>
        /// <param name="connector">
        /// The connector object to use to receive messages with.
        /// </param>
        /// <param name="capabilities">
        /// The capabilities object to check the history capabilities.
        /// </param>
        /// <param name="usersModel">
        /// The users model to which any user discovered during chat history state changing transitions will be added.
        /// </param>
        /// <param name="messageIdManager">
        /// An optional message ID manager responsible for managing allocation of remote message IDs.
        /// </param>
        /// <param name="messageItemComparer">
        /// The message comparer to be used to compare message items.
        /// </param>
        /// <param name="messageComparer">
        /// The message comparer to be used to compare messages.
        /// </param>
        /// <param name="inboundMessageTransformer">
        /// Used to transform incoming messages to the front-of-bus conversation model.
        /// </param>
        /// <param name="outboundMessageContentTransformer">
        /// Used to transform outgoing message content to the back-of-bus conversation model.
        /// </param>
        /// <param name="chatTypeResolver">
        /// Used to derive ICaldaVex chat types for ICaldaVex conversations based on their ICaldaVex conversation IDs.
        /// </param>
        public ConversationMessagesModel(string conversationId, string connectorConversationId, int initialMessageCount, IConnector connector, ICapabilities capabilities, IUserModelCollection usersModel, IMessageIdManager messageIdManager, IComparer<ConversationMessageItem> messageItemComparer, IComparer<IMessage> messageComparer, IMessageTransformer inboundMessageTransformer, IMessageContentTransformer outboundMessageContentTransformer, IChatTypeResolver chatTypeResolver)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, "conversationId");
            AssertionHelper.NotNullOrEmpty(connectorConversationId, "connectorConversationId");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(capabilities, "capabilities");
            AssertionHelper.NotNull(usersModel, "usersModel");
            AssertionHelper.NotNull(messageItemComparer, "messageItemComparer");
            AssertionHelper.NotNull(messageComparer, "messageComparer");
            AssertionHelper.NotNull(inboundMessageTransformer, "inboundMessageTransformer");
            AssertionHelper.NotNull(outboundMessageContentTransformer, "outboundMessageContentTransformer");
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            this.stateMachine = StateMachineFactory.CreateStateMachine();
            this.stateMachine.StateChanged += OnStateChanged;

            this.historyMessageIds = new HashSet<IMessageId>();

            this.Id = conversationId;
            // The list is kept sorted by the item comparer and capped at the initial message
            // count. When over the limit, it trims from the minimum end, which drops the oldest
            // items.
            this.historyMessages = new LimitedList<ConversationMessageItem>(new SortedList<ConversationMessageItem>(messageItemComparer), initialMessageCount, TrimStartingPoint.MinimumValue);
            this.ConnectorConversationId = connectorConversationId;
            this.connector = connector;
            this.capabilities = capabilities;
            this.usersModel = usersModel;
            // The message ID manager is not checked for null, but AddMessages calls it for every
            // message it stores.
            this.messageIdManager = messageIdManager;
            this.inboundMessageTransformer = inboundMessageTransformer;
            this.outboundMessageContentTransformer = outboundMessageContentTransformer;
            this.chatTypeResolver = chatTypeResolver;
            this.messageComparer = messageComparer;
            this.minimumHistoryCapacity = initialMessageCount;
        }

        #region Events

        /// <summary>
        /// An event raised when the state of this instance changes.
        /// </summary>
        public event EventHandler<MessagesModelStateChangedEventArgs<ConversationMessagesModelState>> StateChanged;

        /// <summary>
        /// An event raised before the state of this instance changes.
        /// </summary>
        public event EventHandler<MessagesModelStateChangedEventArgs<ConversationMessagesModelState>> BeforeStateChanged;

        /// <summary>
        /// An event raised when the collection of messages held within this instance changes.
        /// </summary>
        public event EventHandler<MessagesChangedEventArgs<ConversationMessageItem>> MessagesChanged;

        /// <summary>
        /// An event raised after the collection of messages held within this instance changes.
        /// </summary>
        public event EventHandler<MessagesChangedEventArgs<ConversationMessageItem>> AfterMessagesChanged;

        /// <summary>Occurs when [send message failed].</summary>
        public event EventHandler<EventArgs> SendMessageFailed;

        /// <summary>
        /// An event raised before a change to the messages collection held within this instance takes place.
        /// </summary>
        public event EventHandler<MessagesChangingEventArgs> MessagesChanging;

        #endregion
        #region IMessagesModelState Members

        /// <summary>
        /// Gets the current state of this instance.
        /// </summary>
        public ConversationMessagesModelState State
        {
            get { return this.stateMachine.State; }
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the unique identifier of the ICaldaVex conversation that this model represents.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the connector specific ID of the conversation that this model represents.
        /// </summary>
        public string ConnectorConversationId { get; }

        /// <summary>Gets the maximum number of history messages the ConversationMessagesModel should contains.</summary>
        public int Capacity
        {
            get { return this.historyMessages.Limit; }

            private set
            {
                // Check if the capacity is currently the target value.
                if (value == this.historyMessages.Limit)
                {
                    return;
                }

                // Check if the capacity would need to be reduced below the configured minimum.
                if (value < this.minimumHistoryCapacity)
                {
                    value = this.minimumHistoryCapacity;
                }

                // Check if the capacity is being increased.
                if (value > this.historyMessages.Limit)
                {
                    this.historyMessages.Limit = value;
                    return;
                }

                // The history capacity is being reduced from its current capacity.
                var currentHistoryMessages = new List<ConversationMessageItem>(this.historyMessages);

                // Apply the change
                this.historyMessages.Limit = value;

                // Check for messages which have been trimmed as a result of the capacity change.
                var trimmedMessages = currentHistoryMessages.Except(this.historyMessages).ToList();

                // Prune the hash set to keep it in synchronicity with the history messages collection.
                Logger.Verbose("Completing reduction of message history capacity to '{0}' by removing '{1}' trimmed message IDs from message ID mapping.", this.historyMessages.Limit, trimmedMessages.Count);
                // Every trimmed item's ID is removed so the ID set keeps matching the list after
                // the shrink.
                foreach (var trimmedMessage in trimmedMessages)
                {
                    this.historyMessageIds.Remove(trimmedMessage.Message.Id);
                }
            }
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Initializes this instance, determining whether chat history is supported for the conversation and
        /// declaring history as either disabled or pending accordingly.
        /// </summary>
        public void Initialize()
        {
            this.AssertNotDisposed("initialize");

            //  Check if the ConversationMessagesModel has already been initialized.
            if (this.stateMachine.State != ConversationMessagesModelState.Initial)
            {
                throw new InvalidModelStateException("Cannot initialize conversation messages model as this instance has already been initialized.");
            }

            // Support is decided by chat type, which is resolved from the conversation ID and
            // checked against the server's history capability.
            var chatType = this.chatTypeResolver.GetChatType(this.Id);
            var capability = this.capabilities.ChatHistorySupported;
            if (!capability.IsSupportedFor(chatType))
            {
                Logger.Verbose("Initializing conversation messages model '{0}' by setting history as disabled as chat history support is '{1}' and the chat type has been determined as '{2}'.", this.Id, capability, chatType);
                // Do not proceed with a history operation as this operation is not supported for this chat type.
                this.stateMachine.Transition(ConversationMessagesModelState.HistoryDisabled);
                return;
            }

            Logger.Verbose("Initializing conversation messages model '{0}' by setting history as pending as chat history support is '{1}' and the chat type has been determined as '{2}'.", this.Id, capability, chatType);
            this.stateMachine.Transition(ConversationMessagesModelState.WaitingForHistoryAvailable);
        }

        /// <summary>
        /// Disposes of this instance and releases any managed and unmanaged resources that it is using.
        /// </summary>
        public void Dispose()
        {
            // A refused transition means the instance is already disposed, so repeated Dispose
            // calls do nothing.
            if (!this.stateMachine.Transition(ConversationMessagesModelState.Disposed))
            {
                return;
            }

            // The handler is detached only after the transition. OnStateChanged therefore still
            // sees the move to Disposed and chooses not to pass it on.
            this.stateMachine.StateChanged -= OnStateChanged;
        }

        /// <summary>
        /// Gets an enumeration of the messages currently contained within this instance.
        /// </summary>
        /// <returns>Enumeration of <see cref="ConversationMessageItem"/> objects. Can be empty.</returns>
        public IEnumerable<ConversationMessageItem> GetMessages()
        {
            this.AssertNotDisposed("get messages");

            return this.historyMessages.AsEnumerable();
        }

        /// <summary>
        /// Notifies this instance of the availability of chat history at the server. This will begin loading the chat history
        /// to be held by this instance.
        /// </summary>
        public void NotifyChatHistoryLoadable()
        {
            this.AssertNotDisposed("load chat history");

            var chatType = this.chatTypeResolver.GetChatType(this.Id);
            var capability = this.capabilities.ChatHistorySupported;
            // A notification is ignored only when history is disabled and the chat type still does
            // not support it. A conversation that was disabled by a server notification can go on
            // to load history again.
            if (this.stateMachine.State == ConversationMessagesModelState.HistoryDisabled && !capability.IsSupportedFor(chatType))
            {
                Logger.Verbose("Ignoring notification of chat history availability for conversation '{0}' as chat history has been disabled because it is not supported for this conversation type.", this.Id);
                return;
            }

            // Only Initial-free states that permit LoadingInitialHistory (HistoryDisabled and
            // WaitingForHistoryAvailable) accept this. Calling it before Initialize, or again
            // while loading or loaded, throws.
            if (!this.stateMachine.Transition(ConversationMessagesModelState.LoadingInitialHistory))
            {
                throw new InvalidModelStateException("Cannot process notification of chat history availability as this instance is in state " + this.stateMachine.State + ".");
            }

            // The load runs in the background, and this method returns while the state is still
            // LoadingInitialHistory.
            this.DoLoadChatHistory();
        }

        /// <summary>
        /// Notifies this instance that chat history is no longer available at the server.
        /// </summary>
        public void NotifyChatHistoryDisabled()
        {
            this.AssertNotDisposed("disable chat history");

            if (this.stateMachine.State == ConversationMessagesModelState.HistoryDisabled)
            {
                Logger.Verbose("Ignoring notification of chat history unavailability for conversation '{0}' as chat history has already been disabled", this.Id);
                return;
            }

            if (!this.stateMachine.Transition(ConversationMessagesModelState.HistoryDisabled))
            {
                throw new InvalidModelStateException("Cannot process notification of chat history unavailability as this instance is in state " + this.stateMachine.State + ".");
            }
        }

        /// <summary>
        /// Sends the specified message content.
        /// </summary>
        /// <returns>True if the send operation is successful false if not.</returns>
        /// <param name="messageContent">Content of the message.</param>
        public async Task<bool> SendMessageAsync(IMessageContent messageContent)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");
            this.AssertInitializedAndNotDisposed("send message");

            return await this.DoSendMessageAsync(messageContent);
        }

        /// <summary>
        /// Sends the specified message content.
        /// </summary>
        /// <param name="messageContent">Content of the message.</param>
        public void SendMessage(IMessageContent messageContent)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");
            this.AssertInitializedAndNotDisposed("send message");

            this.DoSendMessage(messageContent);
        }

        /// <summary>
        /// Sets the history state.
        /// </summary>
        /// <param name="newCapacity">The new capacity.</param>
        public void SetHistoryState(int newCapacity)
        {
            this.AssertInitializedAndNotDisposed("set history state");

            // Check if the desired history capacity is already scheduled.
            if (this.Capacity == newCapacity)
            {
                Logger.Verbose("Ignoring request to change history state for conversation '{0}' as the history capacity is already '{1}'.", this.Id, newCapacity);
                return;
            }

            // Check if this is an update to an in-flight synchronization.
            if (stateMachine.State == ConversationMessagesModelState.Synchronizing)
            {
                Logger.Verbose("Updating history messages capacity for conversation '{0}' from '{1}' to '{2}' and taking no further action as this instance is already synchronizing.", this.Id, this.Capacity, newCapacity);
                this.Capacity = newCapacity;
                return;
            }

            // Determine if the history capacity is being increased or decreased.
            var currentMessageHistoryCapacity = this.Capacity;
            // Capacity is set inside the transition call, so the new limit is applied together
            // with the move to Synchronizing. If the move is refused, the capacity change is
            // passed as the transition action and is not applied directly here.
            if (!this.stateMachine.Transition(
                ConversationMessagesModelState.Synchronizing,
                () => this.Capacity = newCapacity))
            {
                throw new InvalidModelStateException(string.Format("Cannot synchronize conversation messages model '{0}' as its state is '{1}'.", this.Id, this.State));
            }

            // A smaller capacity only trims what is held, so nothing has to be fetched and the
            // model can go straight back to HistoryLoaded.
            if (newCapacity < currentMessageHistoryCapacity)
            {
                // The requested capacity will not result in any previously unmanaged messages being requested and so the
                // synchronization operation can be immediately declared as complete.
                Logger.Verbose("Completing reduction of history messages capacity for conversation '{0}' from '{1}' to '{2}' by re-declaring state as loaded.", this.Id, currentMessageHistoryCapacity, newCapacity);
                this.stateMachine.Transition(ConversationMessagesModelState.HistoryLoaded);
                return;
            }

            // The requested capacity will result in the need to request more history.
            Logger.Verbose("Processing increase of history messages capacity for conversation '{0}' from '{1}' to '{2}' by loading more history.", this.Id, currentMessageHistoryCapacity, newCapacity);
            // This is fire-and-forget, since the async void loader returns before its search
            // finishes. The model stays in Synchronizing until the loader moves it on.
            this.DoLoadMoreHistory();
        }

        /// <summary>
        /// Adds the specified messages into the conversation messages model.
        /// </summary>
        /// <param name="messages">The messages to be added.</param>
        /// <param name="changeReason">The change reason which describes why the state of the model had changed (i.e. messages received, more history load etc).</param>
        public void AddMessages(IEnumerable<IMessage> messages, MessagesChangeReason changeReason)
        {
            AssertionHelper.NotNull(messages, "messages");
            this.AssertNotDisposed("add messages");

            // Transform messages
            var transformedMessages = this.TransformMessages(messages);

            // Raised messages will be added event
            EventUtilities.SafeRaise(this, ref this.MessagesChanging, new MessagesChangingEventArgs(this.Id, changeReason));

            // Create a snapshot of the messages as they currently exist for determining changes made.
            var preChangeMessageItems = new List<ConversationMessageItem>(this.historyMessages);

            // Senders are collected with the same filters the add loop below applies, so only
            // messages that will actually be stored add their senders to the users model. A
            // message older than the oldest held item is skipped once the list is full.
            var transformedMessageSenders = transformedMessages
                .Where(message => !this.historyMessageIds.Contains(message.Id) && (this.historyMessages.Count < this.historyMessages.Limit || this.messageComparer.Compare(message, this.historyMessages[0].Message) > 0))
                .Select(message => message.SenderId);

            this.usersModel.AddUsers(transformedMessageSenders);

            // Add the additional messages.
            foreach (var message in transformedMessages)
            {
                // Check if this message is already displayed
                if (this.historyMessageIds.Contains(message.Id))
                {
                    continue;
                }

                // Check if the message will be past the limit of the list - if so, ignore this message
                if (historyMessages.Count >= historyMessages.Limit && messageComparer.Compare(message, historyMessages[0].Message) < 0)
                {
                    continue;
                }

                // Generate a display message ID for the message
                var baseMessageId = this.messageIdManager.GenerateMessageId();

                // Check if the messages is loaded from history as a result of scrolling upwards and backwards through the conversation
                var displayMessageId = changeReason == MessagesChangeReason.MoreHistoryLoaded ? -baseMessageId : baseMessageId;

                // The item is stored with an origin taken from the change reason. Sent, received
                // and history messages can then be told apart after they are stored.
                this.historyMessages.Add(new ConversationMessageItem(message, displayMessageId, GetMessagesOrigin(changeReason)));
            }

            // Calculate any message removals that have been made to the history list as a result of the additional messages.
            var added = this.historyMessages.Except(preChangeMessageItems).ToList();

            // Prune the hash set to keep it in synchronicity with the history messages collection.
            foreach (var addedMessage in added)
            {
                // A new item whose message ID is already in the set is left alone, so the set
                // holds one entry per stored message ID.
                if (!this.historyMessageIds.Any(mid => mid.Equals(addedMessage.Message.Id)))
                {
                    this.historyMessageIds.Add(addedMessage.Message.Id);
                }
            }

            // Adding to the limited list can push the oldest items out. Those items are found by
            // comparing against the snapshot, and their IDs are dropped so the ID set keeps
            // matching the list.
            var removed = preChangeMessageItems.Except(this.historyMessages).ToList();
            foreach (var removedMessage in removed)
            {
                this.historyMessageIds.Remove(removedMessage.Message.Id);
            }

            // Invoke events for any message changes
            if (added.Any() || removed.Any())
            {
                Logger.Verbose("Raising messages changed event in conversation '{0}' with change reason '{1}' as the addition of '{2}' messages has caused '{3}' additions and '{4}' removals.", this.Id, changeReason, messages.Count(), added.Count, removed.Count);

                // MessagesChanged is raised before AfterMessagesChanged, and both get the same
                // added and removed lists.
                EventUtilities.SafeRaise(this, ref this.MessagesChanged, new MessagesChangedEventArgs<ConversationMessageItem>(this.Id, added, removed, changeReason));
                EventUtilities.SafeRaise(this, ref this.AfterMessagesChanged, new MessagesChangedEventArgs<ConversationMessageItem>(this.Id, added, removed, changeReason));
            }
        }

        /// <summary>
        /// Gets the most recent remote message.
        /// </summary>
        /// <param name="sessionStateModel">The session state model to derive the ICaldaVex user identifier of the local user.</param>
        /// <returns>The most recent <see cref="ConversationMessageItem"/> instance or null of there are no such messages.</returns>
        public ConversationMessageItem GetMostRecentRemoteMessage(ISessionStateModel sessionStateModel)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");
            this.AssertNotDisposed("get most recent remote message");

            // The list is sorted oldest first, so LastOrDefault returns the newest message whose
            // sender is not the local user, compared by ordinal. It is null when no such message
            // exists.
            return this.historyMessages.LastOrDefault(message => !message.Message.SenderId.Equals(sessionStateModel.LocalUserId, StringComparison.Ordinal));
        }

        /// <summary>
        /// Gets a <see cref="IEnumerable{T}"/> of all the users in this conversation.
        /// </summary>
        public IEnumerable<string> GetUsers()
        {
            this.AssertNotDisposed("get conversation users");
            return this.historyMessages.Select(m => m.Message.SenderId).Distinct();
        }

        /// <summary>
        /// Determines if this conversation has messages.
        /// </summary>
        public bool HasMessages()
        {
            this.AssertNotDisposed("determine message availability");
            return this.historyMessages.Count > 0;
        }

        /// <summary>
        /// Creates a representational string for this instance.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Conversation Messages Model: Conversation ID='{0}', State='{1}', Message Count='{2}']", this.Id, this.State, this.historyMessages.Count);
        }

        #endregion
        #region Private Methods

        private static MessageOrigin GetMessagesOrigin(MessagesChangeReason changeReason)
        {
            switch (changeReason)
            {
                // Unspecified counts as received. Every reason not named here, including both
                // history reasons, maps to History.
                case MessagesChangeReason.Unspecified:
                case MessagesChangeReason.MessagesReceived:
                    return MessageOrigin.Received;

                case MessagesChangeReason.MessagesSent:
                    return MessageOrigin.Sent;

                default:
                    return MessageOrigin.History;
            }
        }

        /// <summary>
        /// This is async void, so SendMessage returns before sending finishes. Failures are
        /// reported through SendMessageFailed and not to the caller.
        /// </summary>
        private async void DoSendMessage(IMessageContent messageContent)
        {
            await DoSendMessageAsync(messageContent);
        }

        /// <summary>
        /// Execute an asynchronous load more history operation against the conversation whose state is backed by this instance.
        /// </summary>
        private async void DoLoadMoreHistory()
        {
            // Check for a current history message to use as a starting point for fetching more history. In the event that there are no
            // messages in the history, there is no point in attempting to synchronize as there is no history to load more of.
            if (!this.HasMessages())
            {
                Logger.Verbose("Abandoning loading more history in conversation '{0}' with a target of '{1}' messages as there are currently no history messages.", this.Id, this.Capacity);
                this.SetHistoryStateAsLoadedAtCurrentLength();
                return;
            }

            try
            {
                // Keep track of the number of messages still required to reach the target capacity.
                var messagesToLoad = this.Capacity - this.historyMessages.Count;
                Logger.Verbose("Beginning loading more history in conversation '{0}' with a target of '{1}' messages to load to increase history from '{2}' current messages to capacity of '{3}'.", this.Id, messagesToLoad, this.historyMessages.Count, this.Capacity);

                // Keep on loading until the required number of messages have been loaded or no more messages are available to load.
                while (true)
                {
                    // Make the paging search request.
                    var earliestMessageId = this.historyMessages[0].Message.Id;
                    Logger.Verbose("Making paging history search request in conversation '{0}' for '{1}' more messages from earliest message ID '{2}'.", this.Id, messagesToLoad, earliestMessageId);
                    var searchOptions = new PagingContiguousHistorySearchOptions(messagesToLoad, this.ConnectorConversationId, earliestMessageId, HistorySearchPagingDirection.Previous);
                    var searchResults = await this.connector.SearchHistoryAsync(searchOptions, null, CancellationToken.None);

                    // Analyse the results of the search request.
                    var messages = searchResults.Values.Where(searchResult => this.ConnectorConversationId.Equals(searchResult.Key, StringComparison.OrdinalIgnoreCase))
                        .SelectMany(searchResult => this.TransformMessages(searchResult.Value.Messages))
                        .ToList();
                    var errors = searchResults.GlobalErrors.Concat(searchResults.Errors
                        .Where(error => this.ConnectorConversationId.Equals(error.Key, StringComparison.OrdinalIgnoreCase))
                        .Select(kvp => kvp.Value))
                        .ToList();
                    // The load is given up only when there are errors and no messages. Partial
                    // results that come with errors are still added.
                    if (!messages.Any() && errors.Any())
                    {
                        Logger.Error("Could not retrieve history search results for conversation '{0}' as the search result contained no messages and had one or more errors. See the aggregate exception for details. The history load operation will be abandoned.", new AggregateException(errors), this.Id);
                        this.SetHistoryStateAsLoadedAtCurrentLength();
                        return;
                    }

                    // Check that the conversation messages model has not been synchronized whilst the asynchronous search operation was taking place.
                    if (this.stateMachine.State != ConversationMessagesModelState.Synchronizing)
                    {
                        Logger.Verbose("Ignoring completion of more history fetch for conversation '{0}' with '{1}' retrieved messages as this instance is now in state '{2}'.", this.Id, messages.Count, this.stateMachine.State);

                        // Abort the synchronization process.
                        return;
                    }

                    // Check if there were any messages available to add. If none were available, this is taken to mean that all
                    // available history has been loaded.
                    if (messages.Count == 0)
                    {
                        Logger.Verbose("Handling completion of load more history search request for conversation '{0}' from earliest message ID '{1}' with empty search results by declaring history as loaded with capacity '{2}'. There were still '{3}' more messages to load to reach target capacity of '{4}'.", this.Id, earliestMessageId, this.historyMessages.Count, messagesToLoad, this.Capacity);

                        // Set the history capacity to the number of messages actually loaded.
                        this.Capacity = this.historyMessages.Count;

                        //  Move the conversation messages model state to inidicate that a load has completed.
                        this.stateMachine.Transition(ConversationMessagesModelState.HistoryLoaded);
                        return;
                    }

                    // Add these messages that have been loaded via history to the existing conversation.
                    Logger.Verbose("Handling completion of load more history search request for conversation '{0}' from earliest message ID '{1}' with '{2}' search results by adding messages to existing message history of length '{3}'. The target capacity is '{4}'.", this.Id, earliestMessageId, messages.Count, this.historyMessages.Count, this.Capacity);
                    this.AddMessages(messages, MessagesChangeReason.MoreHistoryLoaded);

                    // Check if the conversation has been sufficiently populated with history or whether another iteration of the loop is required to get more.
                    messagesToLoad = this.Capacity - this.historyMessages.Count;
                    // The loop stops on an exact match of zero, when a page fills the list to its
                    // limit, or below when a page adds no earlier message; any other result goes
                    // round again.
                    if (messagesToLoad == 0)
                    {
                        //  Move the conversation messages model state to inidicate that a load has completed.
                        Logger.Verbose("Declaring load more history operation in conversation '{0}' as complete as target capacity of '{1}' messages has been reached by the addition of '{2}' history messages.", this.Id, this.Capacity, messages.Count);

                        this.stateMachine.Transition(ConversationMessagesModelState.HistoryLoaded);
                        return;
                    }

                    // If the page did not extend the history backwards, no further history is available.
                    if (this.historyMessages[0].Message.Id.Equals(earliestMessageId))
                    {
                        this.SetHistoryStateAsLoadedAtCurrentLength();
                        return;
                    }

                    // Perform another iteration of the loop to try and reach required number of messages in history.
                    Logger.Verbose("Continuing loading more history in conversation '{0}' as complete as target the capacity of '{1}' messages has not been reached by the addition of '{2}' history messages. There are still only '{3}' history messages with '{4}' messages to load to reach the target capacity.", this.Id, this.Capacity, messages.Count, this.historyMessages.Count, messagesToLoad);
                }
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Could not retrieve history search results for conversation '{0}'. See the exception for details. The history load operation will be abandoned.", exception, this.Id);
                this.SetHistoryStateAsLoadedAtCurrentLength();
            }
            catch (ArgumentException exception)
            {
                Logger.Error("Could not retrieve history search results for conversation '{0}' as the search request was invalid. See the exception for details. The history load operation will be abandoned.", exception, this.Id);
                this.SetHistoryStateAsLoadedAtCurrentLength();
            }
            catch (HistorySearchException exception)
            {
                Logger.Error("Could not retrieve history search results for conversation '{0}'. See the exception for details. The history load operation will be abandoned.", exception, this.Id);
                this.SetHistoryStateAsLoadedAtCurrentLength();
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Could not retrieve history search results for conversation '{0}'. See the exception for details. The history load operation will be abandoned.", exception, this.Id);
                this.SetHistoryStateAsLoadedAtCurrentLength();
            }
        }

        /// <summary>
        /// Sets the state of the the conversation model at its current history message count as the desired state.
        /// </summary>
        private void SetHistoryStateAsLoadedAtCurrentLength()
        {
            // The capacity is set to what was actually loaded, but never below the configured
            // minimum. For example, 30 held with a minimum of 50 gives a capacity of 50.
            var newHistoryLength = Math.Max(this.historyMessages.Count, this.minimumHistoryCapacity);
            this.Capacity = newHistoryLength;

            this.stateMachine.Transition(ConversationMessagesModelState.HistoryLoaded);
        }

        private async Task<bool> DoSendMessageAsync(IMessageContent messageContent)
        {
            AssertionHelper.NotNull(messageContent, "messageContent");
            var succeed = false;
            try
            {
                var transformedContent = outboundMessageContentTransformer.Transform(messageContent);
                // Only after the connector's send completes is the returned message stored, with
                // the Sent origin.
                var sentMessage = await this.connector.SendMessageAsync(this.ConnectorConversationId, transformedContent);
                Logger.Verbose("Handling completion of operation to send {0} to conversation '{1}' by adding sent message to messages collection.", messageContent, this.Id);
                this.AddMessages(sentMessage.ToEnumerable(), MessagesChangeReason.MessagesSent);
                succeed = true;
            }
            catch (ArgumentException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}' as the content was invalid. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}' as the message could not be sent in the current state. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}' as the operation is not supported. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            catch (MessageSendException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}'. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            catch (OperationThrottledException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}' as the operation was throttled. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            catch (TimeoutException exception)
            {
                Logger.Error("Failed to send {0} to conversation '{1}' as the operation has timed out. See the exception for details.", exception, messageContent, this.Id);
                EventUtilities.SafeRaise(this, ref SendMessageFailed, EventArgs.Empty);
            }
            return succeed;
        }

        /// <summary>
        /// Asserts that this instance has not been disposed.
        /// </summary>
        /// <param name="description">A textual description of the attempted operation.</param>
        private void AssertNotDisposed(string description)
        {
            AssertionHelper.NotNull(description, "description");

            if (this.stateMachine.State == ConversationMessagesModelState.Disposed)
            {
                throw new ObjectDisposedException("Cannot " + description + " as this instance has been disposed.", "Conversation Messages Model");
            }
        }

        /// <summary>
        /// Asserts that this instance has been initialized and has not been disposed.
        /// </summary>
        /// <param name="description">A textual description of the attempted operation.</param>
        private void AssertInitializedAndNotDisposed(string description)
        {
            AssertionHelper.NotNull(description, "description");

            AssertNotDisposed(description);

            if (this.stateMachine.State == ConversationMessagesModelState.Initial)
            {
                throw new InvalidModelStateException("Cannot " + description + " as this instance has been not been initialized.");
            }
        }

        /// <summary>
        /// Handles a change of the state of this instance by propagating it to the subscribers of this instance.
        /// </summary>
        /// <param name="sender">The sender of the state changed event.</param>
        /// <param name="stateChangedEventArgs">The event arguments.</param>
        private void OnStateChanged(object sender, StateChangedEventArgs<ConversationMessagesModelState> stateChangedEventArgs)
        {
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;

            // Check if this is the initial state transfer completing, which will be a transition from the non-existent state to 
            // the created instance which will not be defined. In this case, there is nothing in the start state to pay attention to.
            var previousStateNotDefined = previousState == ConversationMessagesModelState.Initial;
            // Moves out of Initial and moves into Disposed are logged but not passed on.
            // Subscribers first hear about a change after the first transition out of Initialize.
            if (previousStateNotDefined || newState == ConversationMessagesModelState.Disposed)
            {
                Logger.Info("Conversation messages state for '{0}' has changed from '{1}' to '{2}'. The state change will not be propagated.", this.Id, previousState, newState);
                return;
            }

            Logger.Info("Conversation messages state for '{0}' has changed from '{1}' to '{2}'. The state change will be propagated.", this.Id, previousState, newState);
            // BeforeStateChanged is raised ahead of StateChanged, and both run after the state has
            // already changed.
            EventUtilities.SafeRaise(this, ref BeforeStateChanged, new MessagesModelStateChangedEventArgs<ConversationMessagesModelState>(this.Id, previousState, newState));
            EventUtilities.SafeRaise(this, ref StateChanged, new MessagesModelStateChangedEventArgs<ConversationMessagesModelState>(this.Id, previousState, newState));
        }

        private IEnumerable<IMessage> TransformMessages(IEnumerable<IMessage> messages)
        {
            AssertionHelper.NotNull(messages, "messages");

            return messages.Select(message => this.inboundMessageTransformer.Transform(message));
        }

        /// <summary>
        /// Execute an asynchronous load chat history operation against the conversation whose state is backed by this instance.
        /// </summary>
        private async void DoLoadChatHistory()
        {
            try
            {
                // Perform a fetch of chat history. This will be added the to existing live received message store,
                // and if there is no corresponding message identifier within this instance, it will be regarded as new.
                var capacity = this.historyMessages.Limit;
                Logger.Verbose("Performing chat history fetch for conversation '{0}' by requesting '{1}' history messages.", this.Id, capacity);
                var chatHistory = await this.connector.GetChatHistoryAsync(this.ConnectorConversationId, capacity);

                // Ensure that a conversation state update has not occurred whilst fetching history. If this has happened,
                // the fetched history should be discarded and the new state should be used.
                if (this.stateMachine.State != ConversationMessagesModelState.LoadingInitialHistory)
                {
                    Logger.Verbose("Ignoring completion of chat history fetch for conversation '{0}' with '{1}' retrieved messages as this instance is now in state '{2}'.", this.Id, chatHistory.Count(), this.stateMachine.State);
                    return;
                }

                Logger.Verbose("Handling completion of chat history fetch for conversation '{0}' by adding '{1}' retrieved messages and declaring history as loaded.", this.Id, chatHistory.Count());
                // Senders are added here one at a time, and only when not already known.
                // AddMessages also adds senders for the messages it keeps.
                foreach (var user in chatHistory)
                {
                    if (!this.usersModel.UserExists(user.SenderId))
                    {
                        this.usersModel.AddUser(user.SenderId);
                    }
                }
                this.AddMessages(chatHistory, MessagesChangeReason.HistoryLoaded);
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error("Failed to load chat history for conversation '{0}'. See the exception for details. The conversation history will be declared as loaded.", exception, this.Id);
            }
            catch (NotSupportedException exception)
            {
                Logger.Error("Failed to load chat history for conversation '{0}'. See the exception for details. The conversation history will be declared as loaded.", exception, this.Id);
            }
            catch (GetChatHistoryException exception)
            {
                Logger.Error("Failed to load chat history for conversation '{0}'. See the exception for details. The conversation history will be declared as loaded.", exception, this.Id);
            }

            // HistoryLoaded is declared after a successful load and also after a handled failure,
            // so the model does not stay in LoadingInitialHistory. If the state has moved on, the
            // refused transition is only logged.
            if (!this.stateMachine.Transition(ConversationMessagesModelState.HistoryLoaded))
            {
                Logger.Verbose("Ignoring failure to declare history of conversation '{0}' as loaded. The current messages model state is '{1}'.", this.Id, this.stateMachine.State);
            }
        }

        #endregion
    }
}
