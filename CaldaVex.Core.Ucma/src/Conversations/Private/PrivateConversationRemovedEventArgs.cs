namespace CaldaVex.Core.Ucma.Conversations.Private
{
    using System;
    using CaldaVex.Core.Common.Runtime;

    /// <summary>
    /// Represents the event data for private conversation removed event.
    /// </summary>
    internal sealed class PrivateConversationRemovedEventArgs : EventArgs
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="PrivateConversationRemovedEventArgs"/> class.
        /// </summary>
        /// <param name="conversation">The conversation.</param>
        public PrivateConversationRemovedEventArgs(IConversation conversation)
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
