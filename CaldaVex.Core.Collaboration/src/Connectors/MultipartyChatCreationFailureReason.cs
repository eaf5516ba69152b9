namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible multiparty chat creation failure reasons.
    /// </summary>
    public enum MultipartyChatCreationFailureReason
    {
        /// <summary>
        ///     The creation is denied.
        /// </summary>
        Denied,

        /// <summary>
        ///     Connection to the server is lost before the server's response was received.
        /// </summary>
        Disconnected,

        /// <summary>
        ///     The multiparty chat does not exist.
        /// </summary>
        MultipartyDoesNotExist,

        /// <summary>
        ///     The multiparty chat limit is exceeded.
        /// </summary>
        MultipartyLimitExceeded,

        /// <summary>
        ///     The multiparty chat participant limit is exceeded.
        /// </summary>
        MultipartyParticipantLimitExceeded,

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
