namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    /// <summary>
    /// Provide functionality to create <see cref="ConversationMessagesModel"/> instances with the specified parameters.
    /// </summary>
    internal interface IConversationMessagesModelFactory
    {
        /// <summary>
        /// Create a <see cref="ConversationMessagesModel"/> for the conversation with the specified ID.
        /// <param name="conversationId">The model conversation ID.</param>
        /// <param name="connectorConversationId">The connector conversation ID.</param>
        /// <param name="maxMessageCount">The maximum number of messages the model can hold.</param>
        /// <returns>The created <see cref="IConversationMessagesModel"/>.</returns>
        IConversationMessagesModel CreateConversationMessagesModel(string conversationId, string connectorConversationId, int maxMessageCount);
    }
}
