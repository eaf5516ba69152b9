namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using System;

    /// <summary>
    /// The number of unread messages of one chat or filter.
    /// </summary>
    internal interface IUnreadCountModel : IDisposable
    {
        /// <summary>
        /// Occurs when the unread count changes.
        /// </summary>
        event EventHandler<UnreadCountChangedEventArgs> UnreadCountChanged;

        /// <summary>
        /// Gets the ID of the chat or filter.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the number of unread messages.
        /// </summary>
        int UnreadCount { get; }

        /// <summary>
        /// Marks the messages up to the given one as read.
        /// </summary>
        /// <param name="lastReadMessageId">The session ID of the last message read.</param>
        void MarkAsRead(long lastReadMessageId);
    }
}
