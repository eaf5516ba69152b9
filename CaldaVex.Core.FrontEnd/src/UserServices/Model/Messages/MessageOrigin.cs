namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Where a message held by a messages model came from.
    /// </summary>
    internal enum MessageOrigin
    {
        /// <summary>
        /// The message was received.
        /// </summary>
        Received,

        /// <summary>
        /// The message was sent by the local user.
        /// </summary>
        Sent,

        /// <summary>
        /// The message was loaded from the history.
        /// </summary>
        History,
    }
}
