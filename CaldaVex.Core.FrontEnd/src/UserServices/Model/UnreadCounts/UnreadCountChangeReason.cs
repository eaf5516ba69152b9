namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    /// <summary>
    /// Why the unread count of a chat changed.
    /// </summary>
    internal enum UnreadCountChangeReason
    {
        /// <summary>
        /// A new message arrived.
        /// </summary>
        NewMessage,

        /// <summary>
        /// The chat was marked as read.
        /// </summary>
        MarkedAsRead,

        /// <summary>
        /// The chat's history was loaded.
        /// </summary>
        HistoryLoaded,

        /// <summary>
        /// Any other change.
        /// </summary>
        Other,
    }
}
