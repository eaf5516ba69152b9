namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible multiparty chat escalation failure reasons.
    /// </summary>
    public enum MultipartyChatEscalationFailureReason
    {
        /// <summary>
        ///     The escalation is denied.
        /// </summary>
        Denied,

        /// <summary>
        ///     Connection to the server is lost before the server's response was received.
        /// </summary>
        Disconnected,

        /// <summary>
        ///     Multiparty chat server is overloaded.
        /// </summary>
        MultipartyLimitExceeded,

        /// <summary>
        ///     The server does not support multiparty chat.
        /// </summary>
        NotSupported,

        /// <summary>
        ///     The server is not available or failure communicating with the server.
        /// </summary>
        ServerUnavailable,

        /// <summary>
        ///     One or more of the invited users are not available or supported.
        /// </summary>
        UserUnavailable,

        /// <summary>
        ///     The automatic join for this chat is still in progress.
        /// </summary>
        AutoJoinInProgress,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown
    }
}
