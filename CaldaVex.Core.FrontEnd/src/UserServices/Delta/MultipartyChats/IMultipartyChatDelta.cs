using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.MultipartyChats
{
    /// <summary>
    /// Tracks changes to one multiparty chat. The persistent and push flushes are separate, so each
    /// mechanism gets its own set of updates.
    /// </summary>
    internal interface IMultipartyChatDelta : IDisposable
    {
        /// <summary>
        /// Raised when the chat model changes, so a flush can be scheduled.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Flush any updates that are to be sent out to clients persistently.
        /// </summary>
        /// <returns>
        /// The updates that were made to this conversation that need to be sent using <see cref="FlushMechanism.Persistent"/>.
        /// </returns>
        IEnumerable<AbstractMultipartyChatUpdate> FlushPersistentUpdates();

        /// <summary>
        /// Flush the chat state update, if it is to be sent out to clients persistently; the other updates stay unflushed.
        /// </summary>
        /// <returns>
        /// The state update of this conversation that needs to be sent using <see cref="FlushMechanism.Persistent"/>, if any.
        /// </returns>
        IEnumerable<AbstractMultipartyChatUpdate> FlushPersistentStateUpdates();

        /// <summary>
        /// Flush any updates that are to be sent to clients web-sockets as pushes.
        /// </summary>
        /// <returns>
        /// The updates that were made to this conversation that need to be sent using <see cref="FlushMechanism.Push"/>. 
        /// </returns>
        IEnumerable<AbstractMultipartyChatUpdate> FlushPushUpdates();

        /// <summary>
        /// Revert all changes made to the model since the last call revert, and if Revert has never been called since any
        /// changes were made, revert all changes since changes have ever been made.
        /// </summary>
        void Revert();

        /// <summary>
        /// Revert all changes made to the model since the last call revert, and if Revert has never been called since any
        /// changes were made, revert all changes since changes have ever been made.
        /// </summary>
        /// <param name="multipartyChatUpdates">The list of <see cref="AbstractMultipartyChatUpdate"/>s passed in from <see cref="Organizer"/></param>
        void Revert(IEnumerable<AbstractMultipartyChatUpdate> multipartyChatUpdates);
    }
}
