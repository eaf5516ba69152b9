using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.FrontEnd.UserServices.Model;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// A collection of per-entity deltas that is itself disposable, so disposing it is expected to
    /// release every delta it holds. The out variance lets a collection of a derived delta type be
    /// used where a base delta type is expected.
    /// </summary>
    internal interface IDeltaCollection<out TDelta, TDeltaChangedReasonMetadata> : IModelCollection<TDelta>, IDisposable
        where TDelta : IDisposable
    {
        /// <summary>
        /// Occurs when the value of the underlying model changes.
        /// </summary>
        event EventHandler<DeltaChangedEventArgs<TDeltaChangedReasonMetadata>> DeltaChanged;
    }
}
