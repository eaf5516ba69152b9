namespace CaldaVex.Core.FrontEnd.UserServices.Delta.UnreadCounts
{
    using CaldaVex.Core.Common.Runtime;
    using Model.UnreadCounts;

    /// <summary>
    /// Builds unread count deltas that may be flushed at any time, as for filters.
    /// </summary>
    internal sealed class UnreadCountDeltaFactory : IUnreadCountDeltaFactory
    {
        /// <inheritdoc />
        public IUnreadCountDelta CreateUnreadCountDelta(string chatId, IUnreadCountModel unreadCountModel)
        {
            AssertionHelper.NotNull(chatId, nameof(chatId));
            AssertionHelper.NotNull(unreadCountModel, nameof(unreadCountModel));

            return new UnreadCountDelta(unreadCountModel, flushMechanism => true);
        }
    }
}
