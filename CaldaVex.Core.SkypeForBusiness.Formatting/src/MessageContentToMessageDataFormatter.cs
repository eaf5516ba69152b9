/*
 * Adapts a formatter that takes MessageData so that it can be called with bare message content,
 * passing the result of the wrapped formatter straight through.
 */
using System.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class MessageContentToMessageDataFormatter<TMessageOut> : IMessageFormatter<IMessageContent, TMessageOut>
        where TMessageOut : class
    {
        private readonly IMessageFormatter<MessageData, TMessageOut> messageFormatter;
        public MessageContentToMessageDataFormatter(IMessageFormatter<MessageData, TMessageOut> messageFormatter)
        {
            AssertionHelper.NotNull(messageFormatter, nameof(messageFormatter));

            this.messageFormatter = messageFormatter;
        }

        public TMessageOut Format(IMessageContent message)
        {
            // Metadata is always empty here, so if the inner formatter is
            // MessageContentToRtfFormatter, its sender alias falls back to the empty string.
            return this.messageFormatter.Format(new MessageData(message, Enumerable.Empty<IMessageMetadata>()));
        }
    }
}
