namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a history manager for a multiparty conversation.
    /// </summary>
    public interface IMultipartyConversationHistoryManager : IConversationHistoryManager
    {
        /// <summary>
        /// Add a participant that is participating in the share.
        /// </summary>
        /// <param name="participantId">The participant's identifier.</param>
        /// <param name="participantDisplayName">The participant's display name.</param>
        void AddOrUpdateParticipant(string participantId, string participantDisplayName);

        /// <summary>
        /// Updates the conversation properties for the multiparty conversation.
        /// </summary>
        /// <param name="conferenceUri">Conference URI.</param>
        /// <param name="subject">Subject of the conversation.</param>
        void UpdateConversationProperties(string conferenceUri, string subject);
    }
}
