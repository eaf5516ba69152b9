using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Observation
{
    /// <summary>
    /// Produces unread and chat-state metadata that carries a single preview snippet of the message
    /// content.
    /// </summary>
    public sealed class MessageSnippetMessageMetadataGenerationStrategy : IMessageMetadataGenerationStrategy
    {
        public MessageSnippetMessageMetadataGenerationStrategy(IMessageSnippetGenerator messageSnippetGenerator)
        {
            AssertionHelper.NotNull(messageSnippetGenerator, "messageSnippetGenerator");

            this.messageSnippetGenerator = messageSnippetGenerator;
        }

        public IEnumerable<IUnreadMessageMetadata> GetChatStateMessageMetadata(IMessageContent messageContent, string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");

            // A chat-state update may carry no message content; an empty sequence then adds no
            // metadata instead of asking the generator for a snippet of null.
            if (messageContent is null)
            {
                return Enumerable.Empty<IUnreadMessageMetadata>();
            }

            return new MessageSnippetMessageMetadata(this.messageSnippetGenerator.GenerateSnippet(messageContent)).ToEnumerable<IUnreadMessageMetadata>();
        }

        public IEnumerable<IUnreadMessageMetadata> GetUnreadCountMessageMetadata(IMessage message, string chatId)
        {
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(chatId, "chatId");

            // Unlike the chat-state path, a message is required here, and its content is passed to
            // the generator without a null check.
            return new MessageSnippetMessageMetadata(this.messageSnippetGenerator.GenerateSnippet(message.Content)).ToEnumerable<IUnreadMessageMetadata>();
        }

        private readonly IMessageSnippetGenerator messageSnippetGenerator;
    }
}
