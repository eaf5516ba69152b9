namespace CaldaVex.Core.FrontEnd.UserServices.Model.MultipartyChatParticipants
{
    /// <summary>
    /// The state of one participant of a multiparty chat.
    /// </summary>
    internal enum MultipartyChatParticipantState
    {
        /// <summary>
        /// The participant is joining the chat.
        /// </summary>
        Joining,

        /// <summary>
        /// The participant has joined the chat.
        /// </summary>
        Joined,

        /// <summary>
        /// The participant has left the chat.
        /// </summary>
        Left,
    }
}
