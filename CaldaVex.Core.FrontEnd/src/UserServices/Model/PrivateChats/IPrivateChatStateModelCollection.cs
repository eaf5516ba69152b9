namespace CaldaVex.Core.FrontEnd.UserServices.Model.PrivateChats
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Connectors;
    using CaldaVex.Core.Collaboration.Model;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
    using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

    /// <summary>
    /// Contract of <see cref="PrivateChatStateModelCollection"/>, as its callers use it.
    /// </summary>
    internal interface IPrivateChatStateModelCollection : IModelCollection<IPrivateChatStateModel>
    {
        /// <summary>
        /// Occurs when private chat state changes.
        /// </summary>
        event EventHandler<PrivateChatStateChangedEventArgs> PrivateChatStateChanged;

        /// <summary>
        /// Does nothing when the chat is unknown or has no pending request, so a stale accept from
        /// the client is logged and dropped rather than thrown.
        /// </summary>
        void AcceptChatRequest(string chatId);

        /// <summary>
        /// Close chat.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void CloseChat(string chatId);

        /// <summary>
        /// Creates the conversation rather than the state model; the state model appears through
        /// OnConversationMessagesModelAdded. If a conversation already exists under this ID but is
        /// not private, no state model is added at all.
        /// </summary>
        void AddPrivateChatStateModel(string chatId);

        /// <summary>
        /// Remove private chat state model.
        /// </summary>
        /// <param name="chatId">The chat id.</param>
        void RemovePrivateChatStateModel(string chatId);
    }
}
