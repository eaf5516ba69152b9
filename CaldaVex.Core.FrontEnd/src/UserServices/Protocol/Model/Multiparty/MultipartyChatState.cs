namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
    /// <summary>
    /// Specifies states that a multiparty state may be in.
    /// </summary>
    public enum MultipartyChatState
    {
        /// <summary>
        /// The starting state of a multiparty chat, there exists no active multiparty chat.
        /// </summary>
        Idle,

        /// <summary>
        /// The state of the multiparty chat when there is an incoming invitation for a 
        /// multiparty chat, and is ready to be accepted or denied by the user.
        /// </summary>
        Incoming,

        /// <summary>
        /// The state of the multiparty chat when user has yet to create one, and is in the process of creating.
        /// </summary>
        Creating,

        /// <summary>
        /// The state of the multiparty chat when the user has an multiparty chat awaiting to be joined.
        /// </summary>
        Joining,

        /// <summary>
        /// The user is in the lobby waiting for people to join the multiparty chat.
        /// </summary>
        InLobby,

        /// <summary>
        /// The user has joined the multiparty chat and is able to do media.
        /// </summary>
        Joined,

        /// <summary>
        /// The exit state of a multiparty chat.
        /// </summary>
        Ended,
    }
}
