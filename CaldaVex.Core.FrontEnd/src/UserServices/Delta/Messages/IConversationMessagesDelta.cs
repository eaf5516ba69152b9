using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Tracks messages, history state and the failed-message count for one conversation. Each flush
    /// advances its own record, so a message already flushed is not returned again.
    /// </summary>
    internal interface IConversationMessagesDelta : IDisposable
    {
        /// <summary>
        /// Raised when the messages model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// <para>
        /// This function will check for a difference between the model and the last saved 'delta' where the model was
        /// last flushed, i.e. the value of this delta is the difference between the model and the last time this
        /// function was called. The update resulting from the flush will only capture changes made to the model since the
        /// last flush.
        /// </para>
        /// <para>
        /// If the model is different this function will return a list of messages that need to be sent
        /// that represent the changes.
        /// This function also reverts the delta 'record' to the current state of the model.
        /// </para>
        /// </summary>
        /// <returns>
        /// A set of updates that model the change in state since the last flush. 
        /// Only changes since the last flush are captured.
        /// </returns>
        IEnumerable<ConversationMessageItem> Flush();

        
        /// <summary>
        /// <para>
        /// This function will check for a difference between the model and the last saved 'delta' where the model was
        /// last flushed, i.e. the value of this delta is the difference between the model and the last time this
        /// function was called. The update resulting from the flush will only capture changes made to the model since the
        /// last flush.
        /// </para>
        /// <para>
        /// If the model is different this function will return a list of failed messages that need to be sent
        /// that represent the changes. This will only retrieve pending and failed messages.
        /// This function also reverts the delta 'record' to the current state of the model.
        /// </para>
        /// </summary>
        /// <returns>
        /// A set of updates that model the change in state since the last flush. 
        /// Only changes since the last flush are captured.
        /// </returns>
        IEnumerable<ConversationMessageItem> Flush(IEnumerable<ConversationMessageItem> messages);

        /// <summary>
        /// Generates ConversationMessagesHistoryStateUpdate from the current delta model of this instance.
        /// </summary>
        ConversationMessagesHistoryStateUpdate FlushHistoryStateUpdate();

        /// <summary>
        /// Flushes the failed message count and clears the failed message count.
        /// </summary>
        int FlushFailedMessageCount();

        /// <summary>
        /// This function will revert the delta 'record' to the state the model was last flushed.
        /// </summary>
        void Revert();

        /// <summary>
        /// This function will revert the delta 'record' to the state the model was last flushed with the
        /// capacity set the one given.
        /// </summary>
        /// <param name="messageIds">
        /// The list of IDs of messages that were not saved to persistence.
        /// </param>
        void Revert(IEnumerable<long> messageIds);

        /// <summary>
        /// Reverts the history state together with a capacity, for example after the history window
        /// is resized and the push fails.
        /// </summary>
        void Revert(int capacity, ConversationMessagesHistoryState state);
    }
}
