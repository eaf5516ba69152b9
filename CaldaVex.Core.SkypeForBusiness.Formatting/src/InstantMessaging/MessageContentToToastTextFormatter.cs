/*
 * Converts message content into the text shown in a toast notification. It follows the same
 * structure as the full-text formatter and hands the content's parts to the injected converters.
 * The builder it creates starts empty, so an alert never gets an [ALERT] marker here.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class MessageContentToToastTextFormatter : AbstractMessageFormatter<IMessageContent, IMessagePart, string, string>
    {
        private readonly IMessageBuilderFactory<string, string> messageBuilderFactory;

        public MessageContentToToastTextFormatter(
            IMessageBuilderFactory<string, string> messageBuilderFactory,
            IEnumerable<IMessagePartConverter<IMessagePart, string>> messagePartConverters)
            : base(messagePartConverters)
        {
            AssertionHelper.NotNull(messageBuilderFactory, "messageBuilderFactory");

            this.messageBuilderFactory = messageBuilderFactory;
        }

        protected override IEnumerable<IMessagePart> GetMessageParts(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            return ((MessageContent)message).Body;
        }

        protected override IMessageBuilder<string, string> CreateBuilder(IMessageContent message)
        {
            AssertionHelper.NotNull(message, "message");

            // The builder comes straight from the factory with nothing added, and IsAlert is not
            // consulted.
            return this.messageBuilderFactory.GetBuilder();
        }
    }
}
