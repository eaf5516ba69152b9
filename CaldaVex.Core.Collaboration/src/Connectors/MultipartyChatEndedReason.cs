namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible reasons for a multiparty chat ending.
    /// </summary>
    public enum MultipartyChatEndedReason
    {
        /// <summary>
        ///     The chat has ended.
        /// </summary>
        Ended,

        /// <summary>
        ///     The modality has been disabled.
        /// </summary>
        ModalityDisabled,

        /// <summary>
        ///     The invitation was abandoned.
        /// </summary>
        InvitationAbandoned,

        /// <summary>
        ///     The user was denied.
        /// </summary>
        UserDenied,

        /// <summary>
        ///     The chat was closed locally.
        /// </summary>
        ClosedLocally
    }
}
