using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System;
using System.Collections.Generic;
using System.Linq;
using ConversationMessagesHistoryState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.ConversationMessagesHistoryState;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Concrete implementation of <see cref="IConversationMessagesDelta"/>.
    /// </summary>
    internal sealed class ConversationMessagesDelta : IConversationMessagesDelta
    {
        private readonly IConversationMessagesModel conversationMessagesModel;
        private readonly IPrivateChatStateModelCollection privateConversationStateModelCollection;
        /// <summary>
        /// Pending messages not yet sent; flushes remove from it and reverts add back to it.
        /// </summary>
        private readonly IList<ConversationMessageItem> deltaMessages;

        private int deltaHistorySize;
        private ConversationMessagesHistoryState deltaHistoryState;

        /// <summary>
        /// Set when history size or state differs from the last flushed value, or after a revert.
        /// </summary>
        private bool isFlushRequired;

        /// <summary>
        /// The number of messages that failed on the server.
        /// </summary>
        private int failedMessageCount;

        /// <summary>
        /// Creates a new conversation message delta instance.<para/>
        /// </summary>
        /// <param name="conversationMessagesModel">The conversation messages model to track changes to.</param>
        /// <param name="privateConversationStateModelCollection">The underlying shared private conversation state model collection used to notify when message state deltas are flushed.</param>
        public ConversationMessagesDelta(IConversationMessagesModel conversationMessagesModel, IPrivateChatStateModelCollection privateConversationStateModelCollection)
        {
            AssertionHelper.NotNull(conversationMessagesModel, nameof(conversationMessagesModel));
            AssertionHelper.NotNull(privateConversationStateModelCollection, nameof(privateConversationStateModelCollection));

            failedMessageCount = 0;   
            
            this.conversationMessagesModel = conversationMessagesModel;
            this.conversationMessagesModel.AfterMessagesChanged += OnAfterMessagesChanged;
            this.conversationMessagesModel.StateChanged += OnStateChanged;
            this.conversationMessagesModel.SendMessageFailed += OnSendMessageFailed;
            this.privateConversationStateModelCollection = privateConversationStateModelCollection;

            deltaMessages = new List<ConversationMessageItem>();

            // Seeds the pending history state from the model so the first flush reports its
            // current capacity and state.
            deltaHistorySize = this.conversationMessagesModel.Capacity;
            deltaHistoryState = ConvertModelStateToProtocolState(this.conversationMessagesModel.State);

            // The delta state needs to be flushed unless it starts up in a state where it is not possible to know the complete history, which is when the model is synchronizing
            // to reload history. As soon as the history load completes will a flush be required, or when moving out of this state to a HistoryDisabled state for instance when the
            // history size is manually reduced to zero.
            isFlushRequired = deltaHistoryState != ConversationMessagesHistoryState.Synchronizing;
        }

        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <inheritdoc />
        public void Dispose()
        {
            conversationMessagesModel.AfterMessagesChanged -= OnAfterMessagesChanged;
            conversationMessagesModel.StateChanged -= OnStateChanged;
            conversationMessagesModel.SendMessageFailed -= OnSendMessageFailed;
        }

        /// <inheritdoc />
        public IEnumerable<ConversationMessageItem> Flush()
        {
            // Copies the list before clearing it, because the returned sequence must not be
            // emptied by the Clear that follows.
            List<ConversationMessageItem> flushedDeltaMessages = deltaMessages.ToList();
            deltaMessages.Clear();

            Logger.Verbose("Flushing entire message delta for conversation '{0}' by clearing and returning '{1}' messages.",
                conversationMessagesModel.Id, flushedDeltaMessages.Count);

            // Notify the shared model collection that a persistent flush has occurred. This handles the scenarios where the same logical chat is open, but the ID / tracking ID for the
            // underlying model has changed. It means that the client side user can switch between instances of a conversation between different tabs etc and not have to worry about the
            // local persisted message history being flushed twice and sent to the service repeatedly. Conflict resolution is implement server side, however this minimizes the risk
            // of any over time. In the client although they are different chats, runtime wise they are exactly the same instance and should be treated as such server side. The DeltaCollectionLink
            // service has the additional responsibility of translating client chat ID into server chat ID for outgoing flush messages etc. The runtime model doesn't have to worry about this,
            // other than to notify when something that should in reality be treated as persisted local history has already been flushed by another delta collection.
            if (privateConversationStateModelCollection.HasModel(conversationMessagesModel.Id))
            {
                // Fires for any model sharing this conversation ID, even when zero messages were
                // flushed.
                privateConversationStateModelCollection.GetModel(conversationMessagesModel.Id).NotifyPersistentFlushHasOccurred();
            }

            return flushedDeltaMessages;
        }

        /// <inheritdoc />
        public IEnumerable<ConversationMessageItem> Flush(IEnumerable<ConversationMessageItem> messages)
        {
            AssertionHelper.NotNull(messages, nameof(messages));

            // Remove runs as a side effect inside Where, and ToList forces it once, so only
            // messages actually present are removed and returned; a duplicate in the input matches
            // only as many times as it is present.
            List<ConversationMessageItem> flushedDeltaMessages = messages
                .Where(message => deltaMessages.Remove(message))
                .ToList();

            // Example: 5 requested, 3 present and removed, then the log shows '5', '3' and the
            // remaining count.
            Logger.Verbose("Flushing '{0}' specific messages from delta for conversation '{1}' by removing '{2}' messages - still '{3}' messages in the delta.", messages.Count(), conversationMessagesModel.Id, flushedDeltaMessages.Count, deltaMessages.Count);

            // Notify shared model collection that a persistent flush has occurred. Note that remove only needs to fire for partial flushes, because a full .Flush() will always be called when persistent flush occurs.
            if (privateConversationStateModelCollection.HasModel(conversationMessagesModel.Id))
            {
                privateConversationStateModelCollection.GetModel(conversationMessagesModel.Id).NotifyPersistentFlushHasOccurred();
            }

            return flushedDeltaMessages;
        }

        /// <inheritdoc />
        public ConversationMessagesHistoryStateUpdate FlushHistoryStateUpdate()
        {
            if (!isFlushRequired)
            {
                Logger.Verbose("Flushing no conversation history state delta for conversation '{0}' as a flush is not required.", conversationMessagesModel.Id);
                return null;
            }

            // If we get this far a flush is required - the active state differs from the last flushed/reverted state.
            Logger.Verbose("Flushing conversation history state delta for conversation '{0}' with state '{1}' and history length '{2}'", conversationMessagesModel.Id, deltaHistoryState, deltaHistorySize);

            // Cleared before returning, so a failed send has to call Revert(capacity, state) to
            // get the update sent again.
            isFlushRequired = false;

            return new ConversationMessagesHistoryStateUpdate(deltaHistorySize, deltaHistoryState);
        }

        /// <inheritdoc />
        public int FlushFailedMessageCount()
        {
            // The count is read then reset in one go, so each failure is reported once unless the
            // caller keeps the returned value.
            int count = failedMessageCount;

            // Reset the failed message count.
            failedMessageCount = 0;

            return count;
        }
        
        /// <inheritdoc />
        public void Revert()
        {
            // Clears first so the rebuilt delta holds exactly the model's current history with no
            // duplicates.
            deltaMessages.Clear();

            IEnumerable<ConversationMessageItem> history = conversationMessagesModel.GetMessages();

            Logger.Verbose("Reverting entire message delta for conversation '{0}' by clearing and re-adding entire history of '{1}' messages, and marking the state delta as non flushed.",
                conversationMessagesModel.Id, history.Count());

            foreach (ConversationMessageItem message in history)
            {
                deltaMessages.Add(message);
            }

            // Ensure that the active state is flushed next time a flush occurs.
            isFlushRequired = true;
        }

        /// <inheritdoc />
        public void Revert(IEnumerable<long> messageIds)
        {
            AssertionHelper.NotNull(messageIds, nameof(messageIds));

            IEnumerable<ConversationMessageItem> historyMessages = conversationMessagesModel.GetMessages();

            // Find the specified messages in the history, and avoid reverting to the delta any messages that are already in there. The delta keeps a copy of each individual message
            // that has flushed locally, instead of a reference to the message in the local history. This ensures that any modifications to the message in the local history will not
            // modify the message in the delta. Since the reference is followed, make sure not to revert a message that has already flushed. We want the current flush state in the
            // local history to be the one that is transmitted to the collaboration service, not the one that is in the delta.
            IList<ConversationMessageItem> messagesToRevert = messageIds
                .Where(messageId => deltaMessages.All(message => message.MessageId != messageId))
                .Select(messageId => historyMessages.FirstOrDefault(message => message.MessageId == messageId))
                .Where(message => message != null)
                .ToList();

            int revertMessagesCount = messagesToRevert.Count;
            int deltaSize = deltaMessages.Count;

            Logger.Verbose("Reverting '{0}' specific messages to delta for conversation '{1}' by adding '{2}' messages - delta size will change from '{3}' to '{4}'.",
                messageIds.Count(), conversationMessagesModel.Id, revertMessagesCount, deltaSize, deltaSize + revertMessagesCount);
            
            foreach (ConversationMessageItem message in messagesToRevert)
            {
                // Add messages - these were only flushed from the delta so should be 'advisory' in nature because the client failed to send them, ensuring that they are re-sent.
                deltaMessages.Add(message);
            }
        }

        /// <inheritdoc />
        public void Revert(int capacity, ConversationMessagesHistoryState state)
        {
            // The arguments are only logged; the delta resets to the model's current capacity and
            // state, not to the values passed in.
            int activeCapacity = conversationMessagesModel.Capacity;
            ConversationMessagesHistoryState activeState = ConvertModelStateToProtocolState(conversationMessagesModel.State);

            Logger.Verbose("Handling request to revert the state update delta for conversation '{0}' to history state '{1}' and length '{2}' by reverting the flush state - the current history state is '{3}', length '{4}'.",
                conversationMessagesModel.Id, state, capacity, activeState, activeCapacity);

            // Forces the next FlushHistoryStateUpdate to return an update even if nothing changed
            // since.
            isFlushRequired = true;
            deltaHistorySize = activeCapacity;
            deltaHistoryState = activeState;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return string.Format("[ConversationMessagesDelta: Conversation ID='{0}', Message Count='{1}', Failed Message Count='{2}', History State='{3}', History Length='{4}']",
                conversationMessagesModel.Id, deltaMessages.Count, failedMessageCount, deltaHistoryState, deltaHistorySize);
        }

        /// <summary>
        /// Converts the specific internal model state to the client protocol equivalent.
        /// </summary>
        /// <param name="modelState">The state to convert.</param>
        /// <returns>The converted client protocol history state.</returns>
        private static ConversationMessagesHistoryState ConvertModelStateToProtocolState(ConversationMessagesModelState modelState)
        {
            switch (modelState)
            {
                case ConversationMessagesModelState.HistoryDisabled:
                    return ConversationMessagesHistoryState.HistoryDisabled;

                case ConversationMessagesModelState.HistoryLoaded:
                    return ConversationMessagesHistoryState.HistoryLoaded;

                // Any other model state, such as initial loading, is reported to the protocol as
                // Synchronizing.
                default:
                    return ConversationMessagesHistoryState.Synchronizing;
            }
        }

        private void OnAfterMessagesChanged(object sender, MessagesChangedEventArgs<ConversationMessageItem> messagesChangedEventArgs)
        {
            ConversationMessagesModelState state = conversationMessagesModel.State;

            // Unless we're in one of the expected states, ignore message changes. Should only capture changes for model states where we know there can be no further changes.
            if (state != ConversationMessagesModelState.HistoryLoaded &&
                state != ConversationMessagesModelState.HistoryDisabled &&
                state != ConversationMessagesModelState.Synchronizing)
            {
                return;
            }

            // Capture which messages were added or removed since the previous AfterMessagesChanged event.
            IEnumerable<ConversationMessageItem> messagesAdded = messagesChangedEventArgs.MessagesAdded;
            IEnumerable<ConversationMessageItem> messagesRemoved = messagesChangedEventArgs.MessagesRemoved;
            
            int addedCount = messagesAdded.Count();
            int removedCount = messagesRemoved.Count();
         
            Logger.Verbose("Handling change of messages in conversation '{0}' by adding '{1}' messages, removing '{2}' messages from the message delta and raising delta changed event - delta size will change from '{3}' to '{4}'.",
                conversationMessagesModel.Id, addedCount, removedCount, deltaMessages.Count, deltaMessages.Count + addedCount - removedCount);
            
            // Add all of the newly added messages to the delta of messages.
            foreach (ConversationMessageItem messageToAdd in messagesChangedEventArgs.MessagesAdded)
            {
                // Adds run before removes, so a message both added and removed in one event ends
                // up absent from the delta.
                deltaMessages.Add(messageToAdd);
            }

            foreach (ConversationMessageItem messageToRemove in messagesChangedEventArgs.MessagesRemoved)
            {
                // Remove uses the list's equality and drops only the first match; a message not
                // pending is ignored.
                deltaMessages.Remove(messageToRemove);
            }

            // Raised even when both lists are empty.
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(conversationMessagesModel.Id, null));
        }

        /// <summary>
        /// Callback triggered when a conversation message fails server-side.
        /// </summary>
        /// <param name="sender">The runtime message model.</param>
        /// <param name="eventArgs">The event args providing more detail.</param>
        private void OnSendMessageFailed(object sender, EventArgs eventArgs)
        {
            // Notify that the state is changing.
            failedMessageCount++;
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(conversationMessagesModel.Id, null));
        }

        private void OnStateChanged(object sender, MessagesModelStateChangedEventArgs<ConversationMessagesModelState> messagesModelStateChangedEventArgs)
        {
            ConversationMessagesModelState newState = messagesModelStateChangedEventArgs.State;

            // Unless we're in one of the expected states, state and capacity can, for all intents and purposes be ignored.
            if (newState != ConversationMessagesModelState.HistoryLoaded &&
                newState != ConversationMessagesModelState.HistoryDisabled &&
                newState != ConversationMessagesModelState.Synchronizing)
            {
                return;
            }

            ConversationMessagesHistoryState historyState = ConvertModelStateToProtocolState(newState);

            int capacity = conversationMessagesModel.Capacity;

            // Marks a flush only on a real change of state or capacity, so repeated identical
            // state events do not resend history state.
            if (historyState != deltaHistoryState || capacity != deltaHistorySize)
            {
                Logger.Verbose("Handling state changed for conversation '{0}' by storing the new capacity of '{1}', state '{2}' and resetting flush state.", conversationMessagesModel.Id, capacity, historyState);

                deltaHistorySize = capacity;
                deltaHistoryState = historyState;

                isFlushRequired = true;
            }

            // Clear the delta and add the specified history of messages.
            if (messagesModelStateChangedEventArgs.PreviousState == ConversationMessagesModelState.LoadingInitialHistory && newState == ConversationMessagesModelState.HistoryLoaded)
            {
                IEnumerable<ConversationMessageItem> history = conversationMessagesModel.GetMessages();

                Logger.Verbose("Handling state changed for conversation '{0}' from '{1}', to '{2}' by clearing and re-adding entire history of '{3}' messages.",
                    conversationMessagesModel.Id, messagesModelStateChangedEventArgs.PreviousState, newState, history.Count());

                deltaMessages.Clear();

                foreach (ConversationMessageItem message in history)
                {
                    deltaMessages.Add(message);
                }
            }

            // Raise delta changed in case the state of the history size or length needs to be flushed.
            EventUtilities.SafeRaise(this, ref DeltaChanged, new DeltaChangedEventArgs<object>(conversationMessagesModel.Id, null));
        }
    }
}
