namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using System;

    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

    /// <summary>
    /// The state of one private chat: idle, an incoming chat request waiting to be accepted, or
    /// established.
    /// </summary>
    internal interface IPrivateChatStateModel : IDisposable
    {
        /// <summary>
        /// Occurs when the state or the pending incoming request of the chat changes.
        /// </summary>
        event EventHandler<PrivateChatStateChangedEventArgs> PrivateChatStateChanged;

        /// <summary>
        /// Gets the ID of the chat.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the state of the chat.
        /// </summary>
        PrivateChatState PrivateChatState { get; }

        /// <summary>
        /// Gets the ID of the incoming chat request waiting to be accepted, or <see langword="null" /> if there is none.
        /// </summary>
        IRequestId CurrentIncomingRequestId { get; }

        /// <summary>
        /// Gets the message that came with the pending incoming chat request, if any.
        /// </summary>
        IMessageContent CurrentIncomingMessage { get; }

        /// <summary>
        /// Gets a value indicating whether the state of this chat has ever been flushed to the client.
        /// </summary>
        bool PersistentFlushHasEverOccurred { get; }

        /// <summary>
        /// Sets the state of the chat, with the message and the request that came with it.
        /// </summary>
        /// <param name="privateChatState">The new state.</param>
        /// <param name="incomingMessage">The message of the incoming request, or <see langword="null" />.</param>
        /// <param name="requestId">The ID of the incoming request, or <see langword="null" />.</param>
        void UpdateState(PrivateChatState privateChatState, IMessageContent incomingMessage, IRequestId requestId);

        /// <summary>
        /// Accepts the incoming chat request with the given ID.
        /// </summary>
        /// <param name="requestId">The ID of the request to accept.</param>
        void AcceptChatRequest(IRequestId requestId);

        /// <summary>
        /// Opens the chat, which establishes it.
        /// </summary>
        void OpenChat();

        /// <summary>
        /// Closes the chat, which makes it idle.
        /// </summary>
        void CloseChat();

        /// <summary>
        /// Records that the state of this chat has been flushed to the client.
        /// </summary>
        void NotifyPersistentFlushHasOccurred();
    }
}
