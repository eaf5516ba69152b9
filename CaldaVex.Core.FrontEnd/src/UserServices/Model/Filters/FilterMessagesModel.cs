using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Collections;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Filters
{
    /// <summary>
    ///     Provides a model for messages that match a filter.
    /// </summary>
    internal sealed class FilterMessagesModel : IFilterMessagesModel
    {
        /// <summary>
        /// Orders items by message timestamp only, so the list keeps the oldest item first and the
        /// newest last. Items from different conversations with equal timestamps compare as equal,
        /// so their relative order is left to the sorted list.
        /// </summary>
        private static readonly IComparer<FilteredItem> MessagesComparer = new ComparisonComparer<FilteredItem>(
            (cm1, cm2) => cm1.ConversationMessageItem.Message.Timestamp.CompareTo(cm2.ConversationMessageItem.Message.Timestamp));

        /// <summary>
        ///     The disposal flag.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("filter messages model");

        /// <summary>
        ///     The conversation messages model collection.
        /// </summary>
        private readonly IConversationMessagesModelCollection conversationMessagesModelCollection;

        /// <summary>
        ///     The message matcher.
        /// </summary>
        private readonly IMessageMatcher messageMatcher;

        /// <summary>
        ///     The history messages.
        /// </summary>
        private readonly LimitedList<FilteredItem> historyMessages;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FilterMessagesModel" /> class.
        /// </summary>
        /// <param name="filterId"> The filter id. </param>
        /// <param name="conversationMessagesModelCollection"> The conversation messages model collection. </param>
        /// <param name="messageMatcher"> The message matcher. </param>
        /// <param name="maxMessageCount"> The max message count. </param>
        public FilterMessagesModel(
            string filterId,
            IConversationMessagesModelCollection conversationMessagesModelCollection,
            IMessageMatcher messageMatcher,
            int maxMessageCount)
        {
            AssertionHelper.NotNull(filterId, "filterId");
            AssertionHelper.NotNull(conversationMessagesModelCollection, "conversationMessagesModelCollection");
            AssertionHelper.NotNull(messageMatcher, "messageMatcher");

            // Trimming from the start means that once the count passes maxMessageCount the oldest
            // items are dropped and the newest are kept.
            historyMessages = new LimitedList<FilteredItem>(
                new SortedList<FilteredItem>(MessagesComparer),
                maxMessageCount,
                TrimStartingPoint.Start);

            Id = filterId;
            // The model starts as waiting. The refresh at the end of the constructor moves it to
            // Loaded when every matching conversation has already finished loading.
            State = FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad;
            this.conversationMessagesModelCollection = conversationMessagesModelCollection;
            // Handlers are attached before the first refresh, so a conversation that changes state
            // during construction is still picked up.
            this.conversationMessagesModelCollection.ModelAdded += OnConversationAdded;
            this.conversationMessagesModelCollection.ModelRemoved += OnConversationRemoved;
            this.conversationMessagesModelCollection.MessagesChanged += OnMessagesChanged;
            this.conversationMessagesModelCollection.StateChanged += OnStateChanged;
            this.messageMatcher = messageMatcher;
            this.messageMatcher.Reconfigured += OnReconfigured;

            Logger.Verbose(
                "Refreshing model state of filter '{0}' with change reason '{1}' as part of initializing the filter.",
                Id,
                MessagesChangeReason.HistoryLoaded);

            // The state starts as waiting, so this refresh either returns at once (still waiting)
            // or fills the history and raises StateChanged and MessagesChanged from inside the
            // constructor. Subscribers attached later will not see those first events.
            RefreshMessagesModelState(MessagesChangeReason.HistoryLoaded);
        }

        /// <summary>
        ///     Event raised when the state of the model has changed.
        /// </summary>
        public event EventHandler<MessagesModelStateChangedEventArgs<FilterMessagesModelState>> StateChanged;

        /// <summary>
        ///     Event raised when the state of the model is about to change.
        /// </summary>
        public event EventHandler<MessagesModelStateChangedEventArgs<FilterMessagesModelState>> BeforeStateChanged;

        /// <summary>
        ///     Event raised when messages are changed.
        /// </summary>
        public event EventHandler<MessagesChangedEventArgs<FilteredItem>> MessagesChanged;

        /// <summary>
        ///     Event raised after messages are changed and all other event handlers have been invoked.
        /// </summary>
        public event EventHandler<MessagesChangedEventArgs<FilteredItem>> AfterMessagesChanged;

        /// <summary>
        ///     Gets the id of the model.
        /// </summary>
        public string Id { get; }

        /// <summary>
        ///     Gets the connector conversation id of the model.
        /// </summary>
        public string ConnectorConversationId => throw new NotSupportedException();

        /// <summary>
        ///     Gets the state of the model.
        /// </summary>
        /// <value> The state of the model. </value>
        public FilterMessagesModelState State { get; private set; }
        
        /// <summary>
        ///     Gets the capacity of the model.
        /// </summary>
        public int Capacity => historyMessages.Limit;

        /// <summary>
        ///     Disposes the model.
        /// </summary>
        public void Dispose()
        {
            // A second call to Dispose returns here, so handlers are only detached once.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            conversationMessagesModelCollection.MessagesChanged -= OnMessagesChanged;
            conversationMessagesModelCollection.StateChanged -= OnStateChanged;
            conversationMessagesModelCollection.ModelAdded -= OnConversationAdded;
            conversationMessagesModelCollection.ModelRemoved -= OnConversationRemoved;
            messageMatcher.Reconfigured -= OnReconfigured;
        }

        /// <summary>
        ///     Gets the chat conversations.
        /// </summary>
        /// <returns> </returns>
        public IEnumerable<string> GetConversations()
        {
            // Conversation ids are compared without regard to case, so ids differing only in case
            // count as one conversation.
            return historyMessages.Select(m => m.ConversationId).Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     Gets the conversation messages.
        /// </summary>
        /// <returns> </returns>
        public IEnumerable<FilteredItem> GetMessages()
        {
            return historyMessages.AsEnumerable();
        }

        /// <summary>
        ///     Gets the users.
        /// </summary>
        /// <returns> </returns>
        public IEnumerable<string> GetUsers()
        {
            return historyMessages.Select(m => m.ConversationMessageItem.Message.SenderId)
                .Distinct(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        ///     Determines whether the model has any messages.
        /// </summary>
        /// <returns> </returns>
        public bool HasMessages()
        {
            return historyMessages.Count > 0;
        }

        /// <summary>
        ///     Gets the most recent remote message.
        /// </summary>
        /// <param name="sessionStateModel"> The session state model. </param>
        /// <returns> </returns>
        public FilteredItem GetMostRecentRemoteMessage(ISessionStateModel sessionStateModel)
        {
            AssertionHelper.NotNull(sessionStateModel, "sessionStateModel");

            disposalFlag.AssertNotDisposed("Could not get the most recent remote message for filter as it has been disposed.");

            // The list is sorted oldest first, so the last item that was not sent by the local
            // user is the most recent remote message. Returns null when every message is local or
            // the list is empty.
            return historyMessages.LastOrDefault(item => !item.ConversationMessageItem.Message.SenderId.Equals(sessionStateModel.LocalUserId, StringComparison.Ordinal));
        }

        /// <summary>
        ///     Determines whether the specified messages model state is loaded.
        /// </summary>
        /// <param name="messagesModelState"> State of the messages model. </param>
        /// <returns> </returns>
        private static bool IsMessagesModelLoaded(ConversationMessagesModelState messagesModelState)
        {
            // A conversation with history disabled counts as loaded, so it never holds the filter
            // in the waiting state.
            return messagesModelState == ConversationMessagesModelState.HistoryLoaded
                || messagesModelState == ConversationMessagesModelState.HistoryDisabled;
        }

        /// <summary>
        ///     Replies to the reconfigured event of matcher.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="eventArgs"> The <see cref="EventArgs" /> instance containing the event data. </param>
        private void OnReconfigured(object sender, EventArgs eventArgs)
        {
            Logger.Verbose(
                "Handling reconfiguration of matcher for filter '{0}' by refreshing model state with reason '{1}'.",
                Id,
                MessagesChangeReason.ConfigurationChange);

            RefreshMessagesModelState(MessagesChangeReason.ConfigurationChange);
        }

        /// <summary>
        ///     Replies to the model removed event of the conversation collection.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="modelChangedEventArgs"> The <see cref="ModelChangedEventArgs" /> instance containing the event data. </param>
        private void OnConversationRemoved(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var removedConversationId = modelChangedEventArgs.ModelId;
            // Removal of a conversation the matcher rejects cannot affect this filter's list.
            if (!messageMatcher.IsMatch(removedConversationId))
            {
                Logger.Verbose(
                    "Ignoring removal of conversation '{0}' in filter '{1}' as the conversation is not a match candidate.",
                    removedConversationId,
                    Id);

                return;
            }

            // While waiting, removing a conversation may leave only loaded ones, so the aggregate
            // state is recomputed rather than the history.
            if (State == FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad)
            {
                Logger.Verbose(
                   "Handling removal of conversation '{0}' in filter '{1}' by refreshing model state as the filter is currently pending history load.",
                   removedConversationId,
                   Id);

                RefreshMessagesModelState(MessagesChangeReason.ConversationRemoved);

                return;
            }

            Logger.Verbose(
                "Handling removal of conversation '{0}' in filter '{1}' by refreshing message history.",
                removedConversationId,
                Id);

            // The list is copied before the rebuild so the change event can report exactly which
            // items left.
            var oldMessages = new List<FilteredItem>(historyMessages);
            RefreshMessageHistory();

            RaiseMessagesChanged(oldMessages, historyMessages, MessagesChangeReason.ConversationRemoved);
        }

        /// <summary>
        ///     Replies to the model added event of the conversation collection.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="modelChangedEventArgs"> The <see cref="ModelChangedEventArgs" /> instance containing the event data. </param>
        private void OnConversationAdded(object sender, ModelChangedEventArgs modelChangedEventArgs)
        {
            var addedConversationId = modelChangedEventArgs.ModelId;
            if (!messageMatcher.IsMatch(addedConversationId))
            {
                Logger.Verbose(
                    "Ignoring addition of conversation '{0}' in filter '{1}' as the conversation is not a match candidate.",
                    addedConversationId,
                    Id);

                return;
            }

            // Until the filter is loaded, messages are not tracked one by one. The full rebuild on
            // reaching Loaded will pick this conversation up.
            if (State != FilterMessagesModelState.Loaded)
            {
                Logger.Verbose(
                    "Ignoring addition of conversation '{0}' in filter '{1}' as the current filter state is '{2}'.",
                    addedConversationId,
                    Id,
                    FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad);

                return;
            }

            var conversationMessagesModel = conversationMessagesModelCollection.GetModel(addedConversationId);
            // A newly added conversation that is still loading should move the filter back to
            // waiting. The refresh recomputes the aggregate state to do that.
            if (conversationMessagesModel.State == ConversationMessagesModelState.LoadingInitialHistory)
            {
                Logger.Verbose(
                    "Handling addition of conversation '{0}' in filter '{1}' by refreshing model state as the conversation is currently pending history load.",
                    addedConversationId,
                    Id);

                RefreshMessagesModelState(MessagesChangeReason.ConfigurationChange);

                return;
            }

            Logger.Verbose(
                "Handling addition of conversation '{0}' in filter '{1}' by adding conversation messages with reason '{2}'.",
                addedConversationId,
                Id,
                MessagesChangeReason.HistoryLoaded);

            // Every message of the new conversation is treated as added, and nothing as removed.
            UpdateMessagesFromConversation(
                addedConversationId,
                conversationMessagesModel.GetMessages(),
                Enumerable.Empty<ConversationMessageItem>(),
                MessagesChangeReason.HistoryLoaded);
        }

        /// <summary>
        ///     Replies to the messages changed event of the conversation collection.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="messagesChangedEventArgs"> The <see cref="MessagesChangedEventArgs{T}" /> instance containing the event data. </param>
        private void OnMessagesChanged(
            object sender,
            MessagesChangedEventArgs<ConversationMessageItem> messagesChangedEventArgs)
        {
            var conversationId = messagesChangedEventArgs.ModelId;
            if (!messageMatcher.IsMatch(conversationId))
            {
                Logger.Verbose(
                    "Ignoring change of message in conversation '{0}' in filter '{1}' as the conversation is not a match candidate.",
                    conversationId,
                    Id);

                return;
            }

            // Changes that arrive while waiting are dropped. The rebuild on reaching Loaded reads
            // the current messages anyway.
            if (State != FilterMessagesModelState.Loaded)
            {
                Logger.Verbose(
                    "Ignoring change of message in conversation '{0}' in filter '{1}' as the filter state is '{2}'.",
                    conversationId,
                    Id,
                    State);

                return;
            }

            var addedMessages = messagesChangedEventArgs.MessagesAdded;
            var removedMessages = messagesChangedEventArgs.MessagesRemoved;

            Logger.Verbose(
                "Handling change of conversation messages '{0}' in filter '{1}' by adding '{2}' and removing '{3}' conversation messages with reason '{4}'.",
                conversationId,
                Id,
                addedMessages.Count(),
                removedMessages.Count(),
                messagesChangedEventArgs.ChangeReason);

            UpdateMessagesFromConversation(
                conversationId,
                addedMessages,
                removedMessages,
                messagesChangedEventArgs.ChangeReason);
        }

        /// <summary>
        ///     Replies to the state changed event of the conversation collection.
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="messagesModelStateChangedEventArgs"> The <see cref="MessagesModelStateChangedEventArgs{TState}" /> instance containing the event data. </param>
        private void OnStateChanged(
            object sender,
            MessagesModelStateChangedEventArgs<ConversationMessagesModelState> messagesModelStateChangedEventArgs)
        {
            var conversationId = messagesModelStateChangedEventArgs.ModelId;
            if (!messageMatcher.IsMatch(conversationId))
            {
                Logger.Verbose(
                    "Ignoring change of state of conversation '{0}' in filter '{1}' as the conversation is not a match candidate.",
                    conversationId,
                    Id);

                return;
            }

            var conversationMessageModelState = messagesModelStateChangedEventArgs.State;
            // A single matching conversation reloading its history is enough to put the whole
            // filter back into waiting.
            if (conversationMessageModelState == ConversationMessagesModelState.LoadingInitialHistory)
            {
                Logger.Verbose(
                    "Handling change of state of conversation '{0}' in filter '{1}' by setting filter state to '{2}'.",
                    conversationId,
                    Id,
                    ConversationMessagesModelState.LoadingInitialHistory);

                SetState(FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad);

                return;
            }

            Logger.Verbose(
                "Handling change of state of conversation '{0}' in filter '{1}' by refreshing messages model state with reason '{2}'.",
                conversationId,
                Id,
                MessagesChangeReason.HistoryLoaded);

            // Any other state of a matching conversation may complete loading, so the aggregate
            // state is recomputed.
            RefreshMessagesModelState(MessagesChangeReason.HistoryLoaded);
        }

        /// <summary>
        ///     Refreshes the messages model aggregate state.
        /// </summary>
        /// <param name="messagesChangeReason"> The messages change reason. </param>
        private void RefreshMessagesModelState(MessagesChangeReason messagesChangeReason)
        {
            var aggregateState = GetAggregateModelState();
            var oldState = State;
            // Staying in waiting needs no action. Staying in Loaded falls through and rebuilds,
            // which a matcher reconfiguration relies on.
            if (aggregateState == oldState && oldState == FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad)
            {
                Logger.Verbose(
                    "Ignoring refresh of model state in filter '{0}' taking no action as the aggregate state has not changed from '{1}'.",
                    Id,
                    FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad);

                return;
            }

            if (aggregateState == FilterMessagesModelState.Loaded)
            {
                Logger.Verbose(
                    "Handling refresh of model state in filter '{0}' to new state '{1}' by refreshing message history and raising state changed event.",
                    Id,
                    aggregateState);

                var oldMessages = new List<FilteredItem>(historyMessages);
                // The history is rebuilt before the state changes, so StateChanged handlers
                // already see the loaded messages. MessagesChanged follows the state change.
                RefreshMessageHistory();
                SetState(aggregateState);

                RaiseMessagesChanged(oldMessages, historyMessages, messagesChangeReason);

                return;
            }

            Logger.Verbose(
                "Handling refresh of model state in filter '{0}' to new state '{1}' by raising state changed event.",
                Id,
                aggregateState);

            SetState(aggregateState);
        }

        /// <summary>
        ///     Updates the history messages from conversation.
        /// </summary>
        /// <param name="conversationId"> The conversation id. </param>
        /// <param name="addedMessages"> The added messages. </param>
        /// <param name="removedMessages"> The removed messages. </param>
        /// <param name="messagesChangeReason"> The messages change reason. </param>
        private void UpdateMessagesFromConversation(
            string conversationId,
            IEnumerable<ConversationMessageItem> addedMessages,
            IEnumerable<ConversationMessageItem> removedMessages,
            MessagesChangeReason messagesChangeReason)
        {
            AssertionHelper.NotNull(conversationId, "conversationId");
            AssertionHelper.NotNull(addedMessages, "addedMessages");
            AssertionHelper.NotNull(removedMessages, "removedMessages");

            var oldMessages = new List<FilteredItem>(historyMessages);

            // Additions are applied before removals. When an item appears in both, it ends up
            // removed, as long as FilteredItem equality matches newly built items.
            foreach (var addedFilteredItem in addedMessages.Where(message => messageMatcher.IsMatch(conversationId, message))
                .Select(message => new FilteredItem(conversationId, message)))
            {
                historyMessages.Add(addedFilteredItem);
            }

            foreach (var removedFilteredItem in removedMessages.Where(message => messageMatcher.IsMatch(conversationId, message))
                .Select(message => new FilteredItem(conversationId, message)))
            {
                // A newly constructed item is removed, so this relies on FilteredItem value
                // equality rather than reference identity.
                historyMessages.Remove(removedFilteredItem);
            }

            RaiseMessagesChanged(oldMessages, historyMessages, messagesChangeReason);
        }

        /// <summary>
        ///     Refreshes the message history.
        /// </summary>
        private void RefreshMessageHistory()
        {
            // Clearing and re-adding goes through the size limit again, so only the newest
            // maxMessageCount matching items survive.
            historyMessages.Clear();
            foreach (var filterItem in conversationMessagesModelCollection.ModelIds.Where(messageMatcher.IsMatch)
                .SelectMany(
                    conversation =>
                        conversationMessagesModelCollection.GetModel(conversation)
                            .GetMessages()
                            .Where(message => messageMatcher.IsMatch(conversation, message))
                            .Select(m => new FilteredItem(conversation, m))))
            {
                historyMessages.Add(filterItem);
            }
        }

        /// <summary>
        ///     Raises the messages changed event.
        /// </summary>
        /// <param name="oldMessages"> The old messages. </param>
        /// <param name="newMessages"> The new messages. </param>
        /// <param name="messagesChangeReason"> The messages change reason. </param>
        private void RaiseMessagesChanged(
            IEnumerable<FilteredItem> oldMessages,
            IEnumerable<FilteredItem> newMessages,
            MessagesChangeReason messagesChangeReason)
        {
            AssertionHelper.NotNull(oldMessages, "oldMessages");
            AssertionHelper.NotNull(newMessages, "newMessages");

            // Except uses FilteredItem equality and drops duplicates, so the added and removed
            // lists are set differences of the two snapshots.
            var messagesAdded = newMessages.Except(oldMessages).ToList();
            var messagesRemoved = oldMessages.Except(newMessages).ToList();

            // No event is raised when a change leaves the visible list unchanged, for example a
            // message trimmed off straight away by the limit.
            if (messagesAdded.Any() || messagesRemoved.Any())
            {
                Logger.Verbose(
                    "Raising messages changed event in filter '{0}' with '{1}' added messages and '{2}' removed messages.",
                    Id,
                    messagesAdded.Count,
                    messagesRemoved.Count);

                EventUtilities.SafeRaise(
                    this,
                    ref MessagesChanged,
                    new MessagesChangedEventArgs<FilteredItem>(
                        Id,
                        messagesAdded,
                        messagesRemoved,
                        messagesChangeReason));

                // AfterMessagesChanged is raised after every MessagesChanged handler, with its own
                // args instance carrying the same lists.
                EventUtilities.SafeRaise(
                    this,
                    ref AfterMessagesChanged,
                    new MessagesChangedEventArgs<FilteredItem>(
                        Id,
                        messagesAdded,
                        messagesRemoved,
                        messagesChangeReason));

                return;
            }

            Logger.Verbose("Skipping raising messages changed event in filter '{0}' as no messages were added or removed.", Id);
        }

        /// <summary>
        ///     Gets the aggregate model state.
        /// </summary>
        /// <returns> </returns>
        private FilterMessagesModelState GetAggregateModelState()
        {
            // With no matching conversations, All returns true, so an empty filter counts as
            // Loaded.
            var allConversationModelsLoaded =
                conversationMessagesModelCollection.ModelIds.All(
                    conversationId => !messageMatcher.IsMatch(conversationId)
                        || IsMessagesModelLoaded(conversationMessagesModelCollection.GetModel(conversationId).State));

            return allConversationModelsLoaded ? FilterMessagesModelState.Loaded : FilterMessagesModelState.WaitingForMatchingConversationsHistoryLoad;
        }

        /// <summary>
        ///     Sets the state of the model.
        /// </summary>
        /// <param name="newState"> The new state. </param>
        private void SetState(FilterMessagesModelState newState)
        {
            var oldState = State;
            if (newState == oldState)
            {
                Logger.Verbose("Skipping setting state in filter '{0}' as no the state has not changed from '{1}'.", Id, State);

                return;
            }

            Logger.Verbose(
                "Raising state changed event in filter '{0}' with old state '{1}' and new state '{2}'.",
                Id,
                oldState,
                newState);

            // State is updated before either event is raised, so BeforeStateChanged handlers
            // already read the new State. Both events share one args object.
            State = newState;

            var messagesModelStateChangedEventArgs = new MessagesModelStateChangedEventArgs<FilterMessagesModelState>(
                Id,
                oldState,
                newState);

            EventUtilities.SafeRaise(this, ref BeforeStateChanged, messagesModelStateChangedEventArgs);
            EventUtilities.SafeRaise(this, ref StateChanged, messagesModelStateChangedEventArgs);
        }
    }
}
