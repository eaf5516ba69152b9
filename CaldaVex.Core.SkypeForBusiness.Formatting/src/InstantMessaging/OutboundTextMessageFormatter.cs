/*
 * Writes message content out as plain text, letting the base class run each body part through the
 * given converters into a string builder. Only MessageContent is accepted: both overrides cast to
 * it, so any other IMessageContent makes them throw InvalidCastException.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
	public sealed class OutboundTextMessageFormatter
	   : AbstractMessageFormatter<IMessageContent, IMessagePart, string, string>
	{
		private readonly IMessageBuilderFactory<string, string> messageBuilderFactory;

		public OutboundTextMessageFormatter(
			IMessageBuilderFactory<string, string> messageBuilderFactory,
			IEnumerable<IMessagePartConverter<IMessagePart, string>> messagePartConverters)
			: base(messagePartConverters)
		{
			Common.Runtime.AssertionHelper.NotNull(messageBuilderFactory, nameof (messageBuilderFactory));

			this.messageBuilderFactory = messageBuilderFactory;
		}

		protected override
			IEnumerable<IMessagePart> GetMessageParts(
				IMessageContent message)
		{
			Common.Runtime.AssertionHelper.NotNull(message, nameof (message));

			return ((MessageContent)message).Body;
		}

		protected override IMessageBuilder<string, string> CreateBuilder(IMessageContent message)
		{
			Common.Runtime.AssertionHelper.NotNull(message, nameof (message));

			var messageBuilder = this.messageBuilderFactory.GetBuilder();
			// For an alert, "[ALERT]" is the first item added to the fresh builder.
			if (((MessageContent)message).IsAlert)
			{
				messageBuilder.Add("[ALERT]");
			}

			return messageBuilder;
		}
	}
}
