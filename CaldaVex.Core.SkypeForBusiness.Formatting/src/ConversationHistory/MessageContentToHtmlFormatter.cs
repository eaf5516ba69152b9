/*
 * Turns an IMessageContent into a sequence of HTML nodes for conversation history. It fills in the
 * two hooks AbstractMessageFormatter declares: GetMessageParts picks which body to convert, and
 * CreateBuilder supplies an EnumerableMessageBuilder to hold the XNode output. The injected
 * per-type converters are handed to the base class unchanged.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class MessageContentToHtmlFormatter : AbstractMessageFormatter<IMessageContent, IMessagePart, IEnumerable<XNode>, XNode>
    {
        public MessageContentToHtmlFormatter(IEnumerable<IMessagePartConverter<IMessagePart, XNode>> messagePartConverters)
            : base(messagePartConverters) { }

        protected override IEnumerable<IMessagePart> GetMessageParts(IMessageContent message)
        {
            AssertionHelper.NotNull(message, nameof(message));

            // StoryContent is tested before MessageContent, so an object matching both types would
            // yield the story body.
            var story = message as StoryContent;

            if (story != null)
            {
                return story.Body;
            }

            var messageContent = message as MessageContent;

            if (messageContent != null)
            {
                return messageContent.Body;
            }

            // Any other IMessageContent implementation fails here with an ArgumentException that
            // names its runtime type.
            throw new ArgumentException($"Could not get message parts for unrecognized message type '{message.GetType().FullName}'.", nameof(message));
        }

        protected override IMessageBuilder<XNode, IEnumerable<XNode>> CreateBuilder(IMessageContent message)
        {
            AssertionHelper.NotNull(message, nameof(message));
            // A new builder per call keeps each message's nodes separate; the message is only
            // null-checked here and not otherwise inspected.
            return new EnumerableMessageBuilder<XNode>();
        }
    }
}
