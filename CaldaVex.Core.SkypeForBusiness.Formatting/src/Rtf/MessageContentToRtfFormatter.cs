/*
 * Formats message data into RTF by supplying the two hooks the abstract formatter base needs:
 * which message parts to convert, and which builder collects the converted RTF parts. Story
 * content and chat message content are both supported. Both carry their alert flag, a story's
 * subject becomes the title, and the sender alias is taken from the message metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class MessageContentToRtfFormatter : AbstractMessageFormatter<MessageData, IMessagePart, string, IRtfMessagePart>
    {
        private readonly IUniqueIdProvider uniqueIdProvider;

        public MessageContentToRtfFormatter(IEnumerable<IMessagePartConverter<IMessagePart, IRtfMessagePart>> messagePartConverters, IUniqueIdProvider uniqueIdProvider) : base(messagePartConverters)
        {
            // Used only when creating each builder.
            this.uniqueIdProvider = uniqueIdProvider;
        }

        protected override IEnumerable<IMessagePart> GetMessageParts(MessageData message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            IMessageContent messageContent = message.MessageContent;
            if(messageContent is StoryContent storyContent)
            {
                return storyContent.Body;
            }
            else if(messageContent is MessageContent chatMessageContent)
            {
                return chatMessageContent.Body;
            }
            else
            {
                // Any other content type is rejected with an ArgumentException that names its
                // runtime type.
                throw new ArgumentException($"Could not get message parts for unrecognized message type '{messageContent.GetType().FullName}'.", nameof(message));
            }
        }

        protected override IMessageBuilder<IRtfMessagePart, string> CreateBuilder(MessageData message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            IMessageContent messagePartsContent = message.MessageContent;
            var isAlert = false;
            // Stays null for chat messages, since only story content supplies a subject.
            string storyTitle = null;
            if (messagePartsContent is StoryContent storyContent)
            {
                isAlert = storyContent.IsAlert;
                storyTitle = storyContent.Subject;
            }

            if (messagePartsContent is MessageContent chatMessageContent)
            {
                isAlert = chatMessageContent.IsAlert;
            }

            string senderAlias = string.Empty;
            // If several sender-alias entries exist the last one wins; with none, the alias is the
            // empty string rather than null.
            var senderAliasMetadata = message.Metadata.OfType<SenderAliasMessageMetadata>();
            if (senderAliasMetadata.Any())
            {
                senderAlias = senderAliasMetadata.Last().SenderAlias;
            }

            return new RtfFormattedOutboundChatMessagePartBuilder(this.uniqueIdProvider, isAlert, storyTitle, senderAlias);
        }
    }
}
