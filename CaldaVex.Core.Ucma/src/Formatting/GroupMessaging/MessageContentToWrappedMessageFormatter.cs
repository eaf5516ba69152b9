/*
 * Formats collaboration message data as a wrapped outbound chat message. Its two overrides supply
 * the body parts to convert and the builder that gathers the converted parts. StoryContent and
 * MessageContent are the only content types handled. A story also supplies a subject, and sender
 * alias metadata, when present, is handed to the builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class MessageContentToWrappedMessageFormatter : AbstractMessageFormatter<MessageData, IMessagePart, IWrappedFormattedOutboundChatMessage, IWrappedOutboundMessagePart>
    {
        private readonly IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory;

        public MessageContentToWrappedMessageFormatter(
            IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory, 
            IEnumerable<IMessagePartConverter<IMessagePart, IWrappedOutboundMessagePart>> messagePartConverters)
            : base(messagePartConverters)
        {
            AssertionHelper.NotNull(formattedOutboundChatMessageFactory, "formattedOutboundChatMessageFactory");

            this.formattedOutboundChatMessageFactory = formattedOutboundChatMessageFactory;
        }

        /// <summary>
        /// StoryContent is tested before MessageContent, so a story's body is returned by the first
        /// branch.
        /// </summary>
        protected override IEnumerable<IMessagePart> GetMessageParts(MessageData message)
        {
            AssertionHelper.NotNull(message, "message");

            StoryContent storyMessage = message.MessageContent as StoryContent;
            if (storyMessage != null)
            {
                return storyMessage.Body;
            }

            MessageContent messageContent = message.MessageContent as MessageContent;
            if (messageContent != null)
            {
                return messageContent.Body;
            }

            // Any other content type, including null content, ends in this exception.
            throw new ArgumentException("Could not get message parts for unrecognized message type '" + message.GetType().FullName + "'.", "message");
        }

        protected override IMessageBuilder<IWrappedOutboundMessagePart, IWrappedFormattedOutboundChatMessage> CreateBuilder(MessageData message)
        {
            AssertionHelper.NotNull(message, "message");

            // These defaults stand for content with no alert flag, no subject and no alias: false,
            // null and null.
            bool isAlert = false;
            string subject = null;
            string senderAlias = null;

            StoryContent storyMessage = message.MessageContent as StoryContent;
            if (storyMessage != null)
            {
                isAlert    = storyMessage.IsAlert;
                // Only story content carries a subject; for MessageContent it stays null.
                subject    = storyMessage.Subject;
            }

            MessageContent messageContent = message.MessageContent as MessageContent;
            if (messageContent != null)
            {
                // This runs after the story branch, so content matching both casts takes its alert
                // flag from here.
                isAlert    = messageContent.IsAlert;                
            }

            // When several alias entries exist, the last one wins. Entries "A" then "B" give the
            // alias "B".
            var aliasMetadata = message.Metadata.OfType<SenderAliasMessageMetadata>();
            if (aliasMetadata.Any())
            {
                senderAlias = aliasMetadata.Last().SenderAlias;
            }
            
            // The factory sets the alert flag and subject on the message, while the alias goes to
            // the builder, which adds the converted parts.
            return new WrappedFormattedOutboundChatMessagePartBuilder(
                        formattedOutboundChatMessageFactory.CreateFormattedOutboundChatMessage(
                            isAlert, 
                            subject), 
                        senderAlias);
        }
    }
}
