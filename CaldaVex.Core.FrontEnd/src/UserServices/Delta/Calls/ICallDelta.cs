using System.Collections.Generic;
using System;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    /// <summary>
    /// Tracks unsent changes to one call model. Only persistent updates are flushed here; reverting
    /// takes the exact updates that were flushed, so a failed send can be undone per update.
    /// </summary>
    internal interface ICallDelta : IDisposable
    {
        /// <summary>
        /// Raised when the call model changes, so the owner can schedule a flush.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<object>> DeltaChanged;

        /// <summary>
        /// Flush any updates that are to be sent out to clients persistently.
        /// </summary>
        /// <returns>
        /// The updates that were made to this call that need to be sent using <see cref="FlushMechanism.Persistent"/>. 
        /// </returns>
        IEnumerable<AbstractCallUpdate> FlushPersistentUpdates();

        /// <summary>
        /// Revert the specified updates.
        /// </summary>
        /// <param name="updates">
        /// The updates to revert.
        /// </param>
        void Revert(IEnumerable<AbstractCallUpdate> updates);
    }
}
