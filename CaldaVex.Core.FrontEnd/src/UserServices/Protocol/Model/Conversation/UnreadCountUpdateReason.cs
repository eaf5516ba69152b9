namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation
{
    /// <summary>
    /// Specifies the reasons for changes in the unread messages count for a conversation.
    /// </summary>
    public enum UnreadCountUpdateReason
    {
        /// <summary>
        /// The change was caused by a new message being received.
        /// </summary>
        NewMessage,

        /// <summary>
        /// The change was caused by chat cleared/marked-as-read action.
        /// </summary>
        MarkedAsRead,

        /// <summary>
        /// The change was caused by a history query resulting in changes to the unread messages count.
        /// </summary>
        HistoryLoaded,

        /// <summary>
        /// The change was caused by a reason that is not one of the other enumerators.
        /// </summary>
        Other
    }
}
