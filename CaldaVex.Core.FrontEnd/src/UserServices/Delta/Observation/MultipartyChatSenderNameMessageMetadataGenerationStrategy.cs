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
    /// Adds the display name of the sender to the unread count notification of a multiparty chat,
    /// where the chat name alone does not tell who wrote. Other chats, chat state changes and
    /// senders without a known display name get no metadata.
    /// </summary>
    internal sealed class MultipartyChatSenderNameMessageMetadataGenerationStrategy : IMessageMetadataGenerationStrategy
    {
        private readonly ISessionModel sessionModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipartyChatSenderNameMessageMetadataGenerationStrategy"/> class.
        /// </summary>
        /// <param name="sessionModel">The session model.</param>
        public MultipartyChatSenderNameMessageMetadataGenerationStrategy(ISessionModel sessionModel)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");

            this.sessionModel = sessionModel;
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetChatStateMessageMetadata(IMessageContent messageContent, string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            return Enumerable.Empty<IUnreadMessageMetadata>();
        }

        /// <inheritdoc />
        public IEnumerable<IUnreadMessageMetadata> GetUnreadCountMessageMetadata(IMessage message, string chatId)
        {
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(chatId, "chatId");

            if (!this.sessionModel.MultipartyChats.HasModel(chatId) || message.SenderId == null || !this.sessionModel.Users.UserExists(message.SenderId))
            {
                return Enumerable.Empty<IUnreadMessageMetadata>();
            }

            var senderName = this.sessionModel.Users.GetModel(message.SenderId).DisplayName;
            return string.IsNullOrEmpty(senderName)
                ? Enumerable.Empty<IUnreadMessageMetadata>()
                : new SenderNameMessageMetadata(senderName).ToEnumerable<IUnreadMessageMetadata>();
        }
    }
}
