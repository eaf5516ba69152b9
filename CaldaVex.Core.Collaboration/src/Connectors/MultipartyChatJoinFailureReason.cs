namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Enumerates possible multiparty chat join failure reasons.
    /// </summary>
    public enum MultipartyChatJoinFailureReason
    {
        /// <summary>
        ///     The join is denied.
        /// </summary>
        Denied = 0,

        /// <summary>
        ///     Connection to the server is lost before the server's response was received.
        /// </summary>
        Disconnected = 1,

        /// <summary>
        ///     The multiparty chat does not exist.
        /// </summary>
        MultipartyDoesNotExist = 2,

        /// <summary>
        ///     The multiparty chat limit is exceeded.
        /// </summary>
        MultipartyLimitExceeded = 3,

        /// <summary>
        ///     The multiparty chat participant limit is exceeded.
        /// </summary>
        MultipartyParticipantLimitExceeded = 4,

        /// <summary>
        ///     The server does not support multiparty chat.
        /// </summary>
        NotSupported = 5,

        /// <summary>
        ///     The server is not available or failure communicating with the server.
        /// </summary>
        ServerUnavailable = 6,

        /// <summary>
        ///     The user is not available.
        /// </summary>
        UserUnavailable = 7,

        /// <summary>
        ///     A join is already in progress.
        /// </summary>
        JoinInProgress = 8,

        /// <summary>
        ///     The user is connected to the chat elsewhere.
        /// </summary>
        ConnectedElsewhere = 9,

        /// <summary>
        ///     Unknown error.
        /// </summary>
        Unknown = 10,

        /// <summary>
        ///     The automatic join for this chat is still in progress.
        /// </summary>
        AutoJoinInProgress = 11
    }
}
