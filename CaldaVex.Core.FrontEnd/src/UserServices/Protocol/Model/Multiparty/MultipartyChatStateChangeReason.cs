namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
    /// <summary>
    /// Specifies reasons for a change in multiparty chat state.
    /// </summary>
    public enum MultipartyChatStateChangeReason
    {
        /// <summary>
        /// The multiparty chat has been reported as ended for this client.
        /// </summary>
        MultipartyEnded,

        /// <summary>
        /// The multiparty chat is disabled for the infrastructure.
        /// </summary>
        MultipartyDisabled,

        /// <summary>
        /// A situation that a multiparty chat ends because all users left
        /// the multiparty chat.
        /// </summary>
        ClosedLocally,

        /// <summary>
        /// The multiparty chat was abandoned because all invitations have
        /// been cleared.
        /// </summary>
        InvitationAbandoned,

        /// <summary>
        /// While the multiparty chat is still in creating or joining state, user hit call "cancel" to result in multiparty chat ending.
        /// </summary>
        UserDenied,
    }
}
