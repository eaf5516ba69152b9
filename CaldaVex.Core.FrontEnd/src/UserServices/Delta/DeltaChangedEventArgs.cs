using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta
{
    /// <summary>
    /// Event arguments raised when the delta of one model changes: the ID of that delta and,
    /// where the delta records one, the reason of the change.
    /// </summary>
    /// <typeparam name="TDeltaChangeReasonMetadata">The type of the reason metadata.</typeparam>
    internal sealed class DeltaChangedEventArgs<TDeltaChangeReasonMetadata> : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeltaChangedEventArgs{TDeltaChangeReasonMetadata}"/> class.
        /// </summary>
        /// <param name="deltaId">The ID of the delta that changed (the ID of its model).</param>
        /// <param name="deltaChangeReasonMetadata">The reason of the change, if the delta records one.</param>
        public DeltaChangedEventArgs(string deltaId, TDeltaChangeReasonMetadata deltaChangeReasonMetadata = default(TDeltaChangeReasonMetadata))
        {
            DeltaId = deltaId;
            DeltaChangeReasonMetadata = deltaChangeReasonMetadata;
        }

        /// <summary>
        /// Gets the ID of the delta that changed.
        /// </summary>
        public string DeltaId { get; }

        /// <summary>
        /// Gets the reason of the change, or the default value when none was recorded.
        /// </summary>
        public TDeltaChangeReasonMetadata DeltaChangeReasonMetadata { get; }
    }
}
