namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Why the messages of a messages model changed.
    /// </summary>
    internal enum MessagesChangeReason
    {
        /// <summary>
        /// The reason is not known; treated like received messages.
        /// </summary>
        Unspecified,

        /// <summary>
        /// Messages were received.
        /// </summary>
        MessagesReceived,

        /// <summary>
        /// Messages were sent by the local user.
        /// </summary>
        MessagesSent,

        /// <summary>
        /// The conversation's history was loaded.
        /// </summary>
        HistoryLoaded,

        /// <summary>
        /// Older history was loaded in front of the messages already held.
        /// </summary>
        MoreHistoryLoaded,

        /// <summary>
        /// The configuration of a filter changed.
        /// </summary>
        ConfigurationChange,

        /// <summary>
        /// A conversation was removed from a filter.
        /// </summary>
        ConversationRemoved,
    }
}
