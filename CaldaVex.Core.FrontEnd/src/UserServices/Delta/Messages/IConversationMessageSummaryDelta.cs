using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System;


namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Messages
{
    /// <summary>
    /// Tracks the message summary for one conversation. Flush returns nothing when the model
    /// matches the last flushed state.
    /// </summary>
    internal interface IConversationMessageSummaryDelta : IDisposable
    {

        /// <summary>
        /// Raised when the summary changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// <para>
        /// This function will check for a difference between the model and the last saved 'delta' where the model was
        /// last flushed, i.e. the value of this delta is the difference between the model and the last time this
        /// function was called.
        /// </para>
        /// <para>
        /// If the model is different this function will return a <see cref="ConversationMessageSummaryUpdate"/> that
        /// represents the changes; if the model is the same nothing will be returned; i.e. the function will only
        /// return the changes made to the model since the last flush.
        /// This function also reverts the delta 'record' to the current state of the model.
        /// </para>
        /// </summary>
        /// <returns>
        /// A <see cref="ConversationMessageSummaryUpdate"/> that represents the changes in the model since the last
        /// flush.
        /// </returns>
        ConversationMessageSummaryUpdate Flush();

        /// <summary>
        /// This function will revert the delta 'record' to the state the model was last flushed.
        /// </summary>
        void Revert();
    }
}
