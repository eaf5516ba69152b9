namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Archiver for a group conversation. It also tracks the participants and the conference
    /// details.
    /// </summary>
    internal interface IMultipartyConversationArchiver : IConversationArchiver
    {
        /// <summary>
        /// Add a participant that is participating in the share.
        /// </summary>
        /// <param name="participantId">The participant's identifier.</param>
        /// <param name="participantDisplayName">The participant's display name.</param>
        void AddOrUpdateParticipant(string participantId, string participantDisplayName);

        /// <summary>
        /// Updates the conversation properties for the conversation.
        /// </summary>
        /// <param name="conferenceUri">Conference URI.</param>
        /// <param name="subject">Subject of the conversation.</param>
        void UpdateConversationProperties(string conferenceUri, string subject);
    }
}
