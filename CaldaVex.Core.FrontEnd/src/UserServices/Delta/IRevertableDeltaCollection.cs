using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// A delta collection that can revert all of its deltas in one call.
    /// </summary>
    internal interface IRevertableDeltaCollection<out TDelta, TDeltaChangedReasonMetadata> : IDeltaCollection<TDelta, TDeltaChangedReasonMetadata>
            where TDelta : IDisposable
    {
        /// <summary>
        /// Revert's all deltas in the collection to their state since the last time revert was called.
        /// </summary>
        void Revert();
    }
}
