using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    /// <summary>
    /// Holds one call delta per call. Revert takes updates grouped by call ID, so a failed batch
    /// spanning several calls can be undone in one pass.
    /// </summary>
    internal interface ICallDeltaCollection : IDeltaCollection<ICallDelta, object>
    {
        /// <summary>
        /// Revert the specified updates in the corresponding call deltas.
        /// </summary>
        /// <param name="updates">
        /// A dictionary of callId and updates that need to be reverted.
        /// </param>
        void Revert(IDictionary<string, IEnumerable<AbstractCallUpdate>> updates);
    }
}
