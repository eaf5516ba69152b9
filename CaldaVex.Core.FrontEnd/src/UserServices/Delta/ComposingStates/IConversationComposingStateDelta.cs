using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.ComposingStates
{
    /// <summary>
    /// Tracks composing-state changes for one conversation. There are two kinds of revert: back to
    /// the last flush, or back to the state held in a given update.
    /// </summary>
    internal interface IConversationComposingStateDelta : IDisposable
    {
        /// <summary>
        /// Raised when the composing state changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Flush the changes.
        /// </summary>
        /// <returns>
        /// The <see cref="ConversationComposingStateUpdate"/> that represents the updates that need to be sent out.
        /// </returns>
        ConversationComposingStateUpdate Flush();

        /// <summary>
        /// Revert back to the changes at last flush.
        /// </summary>
        void Revert();

        /// <summary>
        /// Revert back to the state of the delta defined in the update passed in.
        /// </summary>
        /// <param name="update">
        /// The update containing the state to revert to.
        /// </param>
        void Revert(ConversationComposingStateUpdate update);
    }
}
