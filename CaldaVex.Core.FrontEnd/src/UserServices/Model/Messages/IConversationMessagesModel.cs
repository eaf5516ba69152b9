namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Collaboration.Model.Messages;

    /// <summary>
    /// An in-memory representation of the messages of a single conversation.
    /// </summary>
    internal interface IConversationMessagesModel : IMessagesModel<ConversationMessageItem, ConversationMessagesModelState>, IDisposable
    {
        /// <summary>
        /// Occurs when sending a message fails.
        /// </summary>
        event EventHandler<EventArgs> SendMessageFailed;

        /// <summary>
        /// Occurs when the messages are about to change.
        /// </summary>
        event EventHandler<MessagesChangingEventArgs> MessagesChanging;

        /// <summary>
        /// Initializes the model.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Adds messages to the model.
        /// </summary>
        /// <param name="messages">The messages to add.</param>
        /// <param name="changeReason">The reason the messages are being added.</param>
        void AddMessages(IEnumerable<IMessage> messages, MessagesChangeReason changeReason);

        /// <summary>
        /// Gets the most recent message that originated from a remote session.
        /// </summary>
        /// <param name="sessionStateModel">The model that represents the session state of the LocalUser.</param>
        /// <returns>The most recent remote message.</returns>
        ConversationMessageItem GetMostRecentRemoteMessage(ISessionStateModel sessionStateModel);

        /// <summary>
        /// Notifies the model that the chat history can be loaded.
        /// </summary>
        void NotifyChatHistoryLoadable();

        /// <summary>
        /// Notifies the model that the chat history is disabled.
        /// </summary>
        void NotifyChatHistoryDisabled();

        /// <summary>
        /// Sends a message to the conversation asynchronously.
        /// </summary>
        /// <param name="messageContent">The content of the message to send.</param>
        /// <returns>A task whose result indicates whether the message was sent.</returns>
        Task<bool> SendMessageAsync(IMessageContent messageContent);

        /// <summary>
        /// Sends a message to the conversation.
        /// </summary>
        /// <param name="messageContent">The content of the message to send.</param>
        void SendMessage(IMessageContent messageContent);

        /// <summary>
        /// Sets the history state of the model with a new capacity.
        /// </summary>
        /// <param name="newCapacity">The new maximum number of messages.</param>
        void SetHistoryState(int newCapacity);
    }
}
