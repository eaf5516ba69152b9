using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.PrivateChats
{
    /// <summary>
    /// Tracks the state of one private chat. Flush takes a mechanism, so the same change can be
    /// prepared as a push, a persistent update or both.
    /// </summary>
    internal interface IPrivateChatStateDelta : IDisposable
    {
        /// <summary>
        /// Raised when the chat state changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Check for a difference between the model and the last saved 'delta' where the model was last flushed, i.e.
        /// the value of this delta is the difference between the model and the last time this function was called.
        /// If the model is different this function will return a <see cref="PrivateChatStateUpdate"/> that represents the changes;
        /// if the model is the same nothing will be returned; i.e. the function will only return the changes made to the model since
        /// the last flush.
        /// This function also reverts the delta "record" to the current state of the model.
        /// </summary>
        /// <param name="flushMechanism">
        /// The <see cref="FlushMechanism"/> that will be applied to the delta.
        /// </param>
        /// <returns>
        /// A <see cref="PrivateChatStateUpdate"/> that represents the changes in the model since the last flush.
        /// </returns>
        PrivateChatStateUpdate Flush(FlushMechanism flushMechanism);

        /// <summary>
        /// This function will revert the delta "record" to the state the model was last flushed.
        /// </summary>
        void Revert();
    }
}
