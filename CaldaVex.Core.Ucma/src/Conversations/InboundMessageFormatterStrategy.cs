/*
 * Picks which of four injected inbound formatters turns a message string into message content,
 * based on the media type of the message. Rich text, HTML and multipart/alternative each have
 * their own formatter, and every other media type, including plain text, uses the text formatter.
 * The formatters are set once in the constructor and never change.
 */
using System.Net.Mime;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Ucma.Conversations
{
	internal sealed class InboundMessageFormatterStrategy : IMessageFormatterStrategy<string, IMessageContent>
	{
		private readonly IMessageFormatter<string, IMessageContent> inboundTextMessageFormatter;
		private readonly IMessageFormatter<string, IMessageContent> inboundRtfMessageFormatter;
		private readonly IMessageFormatter<string, IMessageContent> inboundHtmlMessageFormatter;

		private readonly IMessageFormatter<string, IMessageContent> inboundMultipartMessageFormatter;

		public InboundMessageFormatterStrategy(
			IMessageFormatter<string, IMessageContent> inboundTextMessageFormatter,
			IMessageFormatter<string, IMessageContent> inboundRtfMessageFormatter,
			IMessageFormatter<string, IMessageContent> inboundHtmlMessageFormatter,
			IMessageFormatter<string, IMessageContent> inboundMultipartMessageFormatter)
		{
			AssertionHelper.NotNull(inboundTextMessageFormatter, nameof(inboundTextMessageFormatter));
			AssertionHelper.NotNull(inboundRtfMessageFormatter, nameof(inboundRtfMessageFormatter));
			AssertionHelper.NotNull(inboundHtmlMessageFormatter, nameof(inboundHtmlMessageFormatter));
			AssertionHelper.NotNull(inboundMultipartMessageFormatter, nameof(inboundMultipartMessageFormatter));

			this.inboundTextMessageFormatter = inboundTextMessageFormatter;
			this.inboundRtfMessageFormatter = inboundRtfMessageFormatter;
			this.inboundHtmlMessageFormatter = inboundHtmlMessageFormatter;
			this.inboundMultipartMessageFormatter = inboundMultipartMessageFormatter;
		}

		/// <summary>
		/// The content type is read without a null check, so callers must pass one.
		/// </summary>
		public IMessageFormatter<string, IMessageContent> GetFormatter(System.Net.Mime.ContentType contentType)
		{
			// MediaType holds only the bare type without parameters, so "text/html; charset=utf-8"
			// still matches the HTML case.
			switch (contentType.MediaType)
			{
				case "text/rtf":
					return inboundRtfMessageFormatter;
				case MediaTypeNames.Text.Html:
					return inboundHtmlMessageFormatter;
				case "multipart/alternative":
					return inboundMultipartMessageFormatter;
				// Any type not listed above, such as "text/plain" or "application/json", falls
				// through to the text formatter.
				default:
					return inboundTextMessageFormatter;
			}
		}
	}
}
