namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents the result of an add call operation.
    /// </summary>
    internal sealed class AddCallResult
    {
        /// <summary>
        /// The conversation is required; the flag says whether the add created it or found an
        /// existing one.
        /// </summary>
        public AddCallResult(IConversation conversation, bool isNewConversation)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            this.Conversation = conversation;
            this.IsNewConversation = isNewConversation;
        }

        /// <summary>
        /// Gets the conversation.
        /// </summary>
        public IConversation Conversation { get; }

        /// <summary>
        /// Gets a value indicating whether this is a new conversation.
        /// </summary>
        public bool IsNewConversation { get; }
    }
}
