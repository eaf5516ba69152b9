namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents the event data for private conversation added event.
    /// </summary>
    internal sealed class PrivateConversationAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="PrivateConversationAddedEventArgs"/> class.
        /// </summary>
        /// <param name="conversation">The conversation.</param>
        public PrivateConversationAddedEventArgs(IConversation conversation)
        {
            // The event always carries a conversation; null is rejected when the event is created.
            AssertionHelper.NotNull(conversation, "conversation");
            this.Conversation = conversation;
        }

        /// <summary>
        /// Gets the conversation.
        /// </summary>
        public IConversation Conversation { get; }
    }
}
