namespace CaldaVex.Core.Ucma.Conversations.Private
{
    /// <summary>
    /// Represents the result of a remove call operation.
    /// </summary>
    internal sealed class RemoveCallResult
    {
        /// <summary>
        /// Unlike AddCallResult, the conversation is not checked, so it may be null, for instance
        /// when nothing was removed.
        /// </summary>
        public RemoveCallResult(IConversation conversation, bool isConversationRemoved)
        {
            this.Conversation = conversation;
            this.IsConversationRemoved = isConversationRemoved;
        }

        /// <summary>
        /// Gets the conversation.
        /// </summary>
        public IConversation Conversation { get; }

        /// <summary>
        /// Gets a value indicating whether this in a removed conversation.
        /// </summary>
        public bool IsConversationRemoved { get; }
    }
}
