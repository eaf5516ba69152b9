/*
 * Contract for a disposable tracker of pending unread-count changes. It raises an event when the
 * changes move, hands them out as one update when flushed, and can undo them.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using System;

    using Model.UnreadCounts;
    using Protocol.Model.Conversation;

    internal interface IUnreadCountDelta : IDisposable
    {
        event EventHandler<DeltaChangedEventArgs<UnreadCountChangeReason>> DeltaChanged;
        UnreadCountUpdate Flush(FlushMechanism flushMechanism);
        void Revert();
        void Revert(UnreadCountUpdate unreadCountUpdate);
    }
}
