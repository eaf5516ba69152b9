using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Adds the name of the chat to a push notification: the name of a group, the subject of a
    /// multiparty chat, or the display name of the other user of a private chat. A chat whose name
    /// is not known gets no metadata.
    /// </summary>
    internal sealed class ChatNameMessageMetadataGenerationStrategy : IMessageMetadataGenerationStrategy
    {
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChatNameMessageMetadataGenerationStrategy"/> class.
        /// </summary>
        /// <param name="sessionModel">The session model.</param>
        public ChatNameMessageMetadataGenerationStrategy(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.sessionModel = sessionModel;
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetChatStateMessageMetadata(IMessageContent messageContent, string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            return GetChatNameMetadata(chatId);
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetUnreadCountMessageMetadata(IMessage message, string chatId)
        {
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(chatId, "chatId");

            return GetChatNameMetadata(chatId);
        }

        private IEnumerable<IUnreadMessageMetadata> GetChatNameMetadata(string chatId)
        {
            string chatName = null;
            if (this.sessionModel.Groups.HasModel(chatId))
            {
                chatName = this.sessionModel.Groups.GetModel(chatId).Name;
            }
            else if (this.sessionModel.MultipartyChats.HasModel(chatId))
            {
                chatName = this.sessionModel.MultipartyChats.GetModel(chatId).Subject;
            }
            else if (this.sessionModel.Users.UserExists(chatId))
            {
                chatName = this.sessionModel.Users.GetModel(chatId).DisplayName;
            }

            return string.IsNullOrEmpty(chatName)
                ? Enumerable.Empty<IUnreadMessageMetadata>()
                : new ChatNameMessageMetadata(chatName).ToEnumerable<IUnreadMessageMetadata>();
        }
    }
}
