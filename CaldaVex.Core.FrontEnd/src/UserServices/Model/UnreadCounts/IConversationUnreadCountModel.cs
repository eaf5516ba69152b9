namespace CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts
{
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    /// The number of unread messages of one conversation, which can start from the last read
    /// message stored in the user's preferences.
    /// </summary>
    internal interface IConversationUnreadCountModel : IUnreadCountModel
    {
        /// <summary>
        /// Sets the last message read before this session, as stored in the preferences.
        /// </summary>
        /// <param name="lastReadMessageId">The server ID of the last message read.</param>
        void SetInitialLastReadMessageId(IMessageId lastReadMessageId);
    }
}
