namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
    /// <summary>
    /// Specifies reasons for a change in the multiparty chat participant state.
    /// </summary>
    public enum MultipartyChatParticipantStateChangeReason
    {
        /// <summary>
        /// Due to user action, to join or leave the multiparty chat.
        /// </summary>
        InvitationAccepted,

        /// <summary>
        /// When invitations to other users, or to self, fail to be delivered to server.
        /// </summary>
        InvitationFailed,

        /// <summary>
        /// When users rejects an incoming invitation, or if an invitation was sent rejected it.
        /// </summary>
        InvitationDeclined,

        /// <summary>
        /// A user in the process of joining was timed out without being successfully joined.
        /// </summary>
        TimedOut,

        /// <summary>
        /// The invited user could not be found.
        /// </summary>
        UserNotFound,

        /// <summary>
        /// When a user is determined as lost connection due to network failures.
        /// </summary>
        Disconnected,
    }
}
