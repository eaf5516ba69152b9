namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    /// Enumerates possible reasons for message send failure.
    /// </summary>
    public enum MessageSendFailureReason
    {
        /// <summary>
        /// Unknown cause.
        /// </summary>
        Unknown,

        /// <summary>
        /// The destination is not available.
        /// </summary>
        DestinationUnavailable,

        /// <summary>
        /// The destination does not exist.
        /// </summary>
        DestinationDoesNotExist,

        /// <summary>
        /// The local user is not authorized to send a message to the specified target.
        /// </summary>
        NotAuthorized,

        /// <summary>
        /// Remote side declined.
        /// </summary>
        Declined,

        /// <summary>
        /// The operation timed out.
        /// </summary>
        TimedOut,

        /// <summary>
        /// The message content is too long.
        /// </summary>
        MessageTooLong,

        /// <summary>
        /// The story content is too long.
        /// </summary>
        StoryContentTooLong,

        /// <summary>
        /// The story title is too long.
        /// </summary>
        StoryTitleTooLong,

        /// <summary>
        /// The server is busy due to maximum concurrency reached.
        /// </summary>
        ServerBusy
    }
}
