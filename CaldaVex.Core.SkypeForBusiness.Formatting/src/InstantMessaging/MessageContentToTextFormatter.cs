/*
 * Converts message content back into a text string. The base formatter is given the part
 * converters. This class supplies the parts to convert and a fresh builder from the factory. It
 * prefixes [ALERT] when the content is flagged as an alert, mirroring the prefix the inbound
 * formatter strips.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class MessageContentToTextFormatter : AbstractMessageFormatter<IMessageContent, IMessagePart, string, string>
    {
        private readonly IMessageBuilderFactory<string, string> messageBuilderFactory;

        public MessageContentToTextFormatter(IMessageBuilderFactory<string, string> messageBuilderFactory, IEnumerable<IMessagePartConverter<IMessagePart, string>> messagePartConverters)
            : base(messagePartConverters)
        {
            AssertionHelper.NotNull(messageBuilderFactory, "messageBuilderFactory");

            this.messageBuilderFactory = messageBuilderFactory;
        }

        protected override IEnumerable<IMessagePart> GetMessageParts(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            // The cast requires the concrete MessageContent type; any other IMessageContent
            // implementation throws InvalidCastException here.
            return ((MessageContent)message).Body;
        }

        protected override IMessageBuilder<string, string> CreateBuilder(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            MessageContent messageContent = (MessageContent)message;

            IMessageBuilder<string, string> messageBuilder = this.messageBuilderFactory.GetBuilder();
            // The marker is added to the new builder before it is returned, so it is the builder's
            // first piece ahead of anything added later.
            if (messageContent.IsAlert)
            {
                messageBuilder.Add("[ALERT]");
            }

            return messageBuilder;
        }
    }
}
