namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    /// <summary>
    /// Provides a factory for multiparty chat history managers.
    /// </summary>
    public interface IMultipartyConversationHistoryManagerFactory
    {
        /// <summary>
        /// Creates a conversation history manager for a conversation item.
        /// </summary>
        /// <param name="conversationId">The id of the conversation to create a recent conversation history manager for.</param>
        IMultipartyConversationHistoryManager CreateMultipartyConversationHistoryManager(string conversationId);
    }
}
