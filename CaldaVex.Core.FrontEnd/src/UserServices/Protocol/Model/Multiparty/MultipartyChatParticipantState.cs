namespace CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Multiparty
{
    /// <summary>
    /// The users join states of a multiparty chat
    /// </summary>
    public enum MultipartyChatParticipantState
    {
        /// <summary>
        /// The user is not a member of the multiparty chat and is in the process of joining the multiparty chat.
        /// </summary>
        Joining,
        
        /// <summary>
        /// The user is a member of the multiparty chat.
        /// </summary>
        Joined,

        /// <summary>
        /// The user is either not a member of the multiparty chat and did not
        /// try to join the multiparty chat, or the user was a member of the
        /// multiparty chat, but is no longer a member.
        /// </summary>
        Left,
    }

}
