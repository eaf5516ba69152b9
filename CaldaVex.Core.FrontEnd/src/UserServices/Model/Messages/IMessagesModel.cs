namespace CaldaVex.Core.FrontEnd.UserServices.Model.Messages
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// An in-memory list of messages with a state, shared by the messages of a conversation and the
    /// messages of a filter.
    /// </summary>
    /// <typeparam name="TMessage">The type of the items held.</typeparam>
    /// <typeparam name="TState">The type of the model's state.</typeparam>
    internal interface IMessagesModel<TMessage, TState>
    {
        /// <summary>
        /// Occurs before the state of the model changes.
        /// </summary>
        event EventHandler<MessagesModelStateChangedEventArgs<TState>> BeforeStateChanged;

        /// <summary>
        /// Occurs when the state of the model has changed.
        /// </summary>
        event EventHandler<MessagesModelStateChangedEventArgs<TState>> StateChanged;

        /// <summary>
        /// Occurs when the messages have changed.
        /// </summary>
        event EventHandler<MessagesChangedEventArgs<TMessage>> MessagesChanged;

        /// <summary>
        /// Occurs after every handler of <see cref="MessagesChanged"/> has run.
        /// </summary>
        event EventHandler<MessagesChangedEventArgs<TMessage>> AfterMessagesChanged;

        /// <summary>
        /// Gets the ID of the model.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the ID the connector uses for the conversation.
        /// </summary>
        string ConnectorConversationId { get; }

        /// <summary>
        /// Gets the state of the model.
        /// </summary>
        TState State { get; }

        /// <summary>
        /// Gets the number of messages the model keeps.
        /// </summary>
        int Capacity { get; }

        /// <summary>
        /// Gets the messages, oldest first.
        /// </summary>
        /// <returns>The messages.</returns>
        IEnumerable<TMessage> GetMessages();

        /// <summary>
        /// Gets the IDs of the users that sent the messages.
        /// </summary>
        /// <returns>The user IDs.</returns>
        IEnumerable<string> GetUsers();

        /// <summary>
        /// Gets whether the model holds any message.
        /// </summary>
        /// <returns><see langword="true" /> if the model holds a message; otherwise, <see langword="false" />.</returns>
        bool HasMessages();
    }
}
