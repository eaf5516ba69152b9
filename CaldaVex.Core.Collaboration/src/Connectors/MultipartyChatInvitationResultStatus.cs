namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible statuses of a multiparty chat invitation.
    /// </summary>
    public enum MultipartyChatInvitationResultStatus
    {
        /// <summary>
        ///     The invitation was accepted.
        /// </summary>
        Accepted,

        /// <summary>
        ///     The invitation failed.
        /// </summary>
        Failed,

        /// <summary>
        ///     The invitation was declined.
        /// </summary>
        Declined,

        /// <summary>
        ///     The invitation timed out.
        /// </summary>
        TimedOut,

        /// <summary>
        ///     The invited user was not found.
        /// </summary>
        UserNotFound,

        /// <summary>
        ///     Connection to the server was lost.
        /// </summary>
        Disconnected
    }
}
