namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    /// <summary>
    /// Holds one unread count delta per chat or filter and raises DeltaChanged, with the reason of
    /// the change, when any of them changes.
    /// </summary>
    /// <typeparam name="TDeltaChangedReasonMetadata">The type of the reason metadata.</typeparam>
    internal interface IUnreadCountDeltaCollection<TDeltaChangedReasonMetadata> : IRevertableDeltaCollection<IUnreadCountDelta, TDeltaChangedReasonMetadata>
    {
    }
}
