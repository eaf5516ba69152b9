namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines possible reasons for an incoming chat state change.
    /// </summary>
    public enum IncomingChatStateChangeReason
    {
        /// <summary>
        ///     Unknown reason.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///     A chat request was received.
        /// </summary>
        RequestReceived = 1,

        /// <summary>
        ///     The request was canceled by the remote side.
        /// </summary>
        CanceledRemotely = 2,

        /// <summary>
        ///     The request was declined locally.
        /// </summary>
        DeclinedLocally = 3,

        /// <summary>
        ///     The request was accepted automatically.
        /// </summary>
        AutoAccepted = 4,

        /// <summary>
        ///     The request was accepted locally.
        /// </summary>
        AcceptedLocally = 5
    }
}
