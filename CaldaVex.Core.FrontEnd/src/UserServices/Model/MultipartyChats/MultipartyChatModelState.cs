namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChats
{
    /// <summary>
    /// Multiparty chat lifecycle: Idle, then Creating or Incoming, Joining, InLobby and Joined, then Ended; Disposed is terminal.
    /// </summary>
    internal enum MultipartyChatModelState
    {
        /// <summary>
        /// The chat has not been created, joined or offered yet.
        /// </summary>
        Idle,

        /// <summary>
        /// The local user is creating the chat.
        /// </summary>
        Creating,

        /// <summary>
        /// The local user has been invited to the chat.
        /// </summary>
        Incoming,

        /// <summary>
        /// The local user is joining the chat.
        /// </summary>
        Joining,

        /// <summary>
        /// The local user waits in the lobby to be admitted.
        /// </summary>
        InLobby,

        /// <summary>
        /// The local user has joined the chat.
        /// </summary>
        Joined,

        /// <summary>
        /// The chat has ended for the local user.
        /// </summary>
        Ended,

        /// <summary>
        /// The model has been disposed.
        /// </summary>
        Disposed,
    }
}
