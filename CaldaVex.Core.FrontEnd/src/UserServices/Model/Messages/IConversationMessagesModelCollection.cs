namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using System;

    /// <summary>
    /// An interface for a collection of messaging models, that can be used to perform actions on
    /// individual conversations.
    internal interface IConversationMessagesModelCollection : IModelCollection<IConversationMessagesModel>, IDisposable
    {
        /// <summary>
        /// Occurs when messages were added to or removed from any conversation model in the collection.
        event EventHandler<MessagesChangedEventArgs<ConversationMessageItem>> MessagesChanged;

        /// <summary>
        /// Occurs when a conversation's state changes.
        event EventHandler<MessagesModelStateChangedEventArgs<ConversationMessagesModelState>> StateChanged;

        /// <summary>
        /// Adds a conversation messages model to the collection for the specified conversation ID.
        /// <param name="conversationId">The model conversation ID.</param>
        /// <param name="connectorConversationId">The connector conversation ID.</param>
        void AddConversation(string conversationId, string connectorConversationId);

        /// <summary>
        /// Removes a conversation messages model to the collection for the specified conversation ID.
        /// <param name="conversationId">The conversation ID.</param>
        void RemoveConversation(string conversationId);
    }
}
