namespace CaldaVex.Core.Collaboration.Connectors
{
    /// <summary>
    ///     Defines possible incoming chat states.
    /// </summary>
    public enum IncomingChatState
    {
        /// <summary>
        ///     No incoming chat.
        /// </summary>
        Idle = 0,

        /// <summary>
        ///     A chat is incoming.
        /// </summary>
        Incoming = 1
    }
}
