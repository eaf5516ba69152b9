using System;
using System.Net.Mime;
using System.Text;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
	/// <summary>
	/// An outbound message generation strategy implementation that considers the current active call's supported content
	/// types and generates the message in a single content type.
	/// 
	/// RTF is used when the remote endpoint supports it, otherwise HTML when supported, falling back to plain text.
	/// </summary>
	internal sealed class SingleContentOutboundMessageGenerationStrategy : IOutboundMessageGenerationStrategy
	{
		#region Constructors

		/// <summary>
		/// Creates a new <see cref="SingleContentOutboundMessageGenerationStrategy"/> instance.
		/// </summary>
		/// <param name="outboundTextMessageFormatter">The message formatter instance responsible for generating the plain text message.</param>
		/// <param name="outboundRtfMessageFormatter">The message formatter instance responsible for generating the RTF message.</param>
		/// <param name="outboundHtmlMessageFormatter">The message formatter instance responsible for generating the HTML message.</param>
		/// <param name="outboundToastMessageFormatter">The message formatter instance responsible for generating the user-facing toast message.</param>
		/// <exception cref="ArgumentNullException">
		///		<para><paramref name="outboundTextMessageFormatter" /> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="outboundRtfMessageFormatter" /> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="outboundHtmlMessageFormatter" /> is <see langword="null" />.</para>
		///		<para>- or -</para>
		///		<para><paramref name="outboundToastMessageFormatter" /> is <see langword="null" />.</para>
		/// </exception>
		public SingleContentOutboundMessageGenerationStrategy(
			IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter,
			IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter,
			IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter,
			IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter)
		{
			AssertionHelper.NotNull(outboundTextMessageFormatter, nameof(outboundTextMessageFormatter));
			AssertionHelper.NotNull(outboundRtfMessageFormatter, nameof(outboundRtfMessageFormatter));
			AssertionHelper.NotNull(outboundHtmlMessageFormatter, nameof(outboundHtmlMessageFormatter));
			AssertionHelper.NotNull(outboundToastMessageFormatter, nameof(outboundToastMessageFormatter));
			this.outboundTextMessageFormatter = outboundTextMessageFormatter;
			this.outboundRtfMessageFormatter = outboundRtfMessageFormatter;
			this.outboundHtmlMessageFormatter = outboundHtmlMessageFormatter;
			this.outboundToastMessageFormatter = outboundToastMessageFormatter;
		}

		#endregion

		#region Methods

		/// <inheritdoc/>
		public IWrappedOutboundInstantMessage GetOutboundPrivateInstantMessage(IWrappedInstantMessagingCall wrappedInstantMessagingCall, IMessageContent messageContent)
		{
			// The flow may still be null, in which case plain text is used without checking
			// capabilities.
			AssertionHelper.NotNull(wrappedInstantMessagingCall, nameof(wrappedInstantMessagingCall));
			AssertionHelper.NotNull(messageContent, nameof(messageContent));

			// 
			// pick the message format based on the supported remote endpoint capabilities, preferring RTF,
			// then HTML, with plain text as the baseline
			// 
			var messageFormatter = this.outboundTextMessageFormatter;
			var mediaType = MediaTypeNames.Text.Plain;
			if (wrappedInstantMessagingCall.Flow != null)
			{
				// A remote side that advertises All is treated as accepting RTF, so RTF always
				// wins over HTML when both are possible.
				if (wrappedInstantMessagingCall.Flow.SupportedRemoteMediaCapabilities.SupportedFormats.HasFlag(WrappedInstantMessagingFormat.RichTextFormat)
					|| wrappedInstantMessagingCall.Flow.SupportedRemoteMediaCapabilities.SupportedFormats.HasFlag(WrappedInstantMessagingFormat.All))
				{
					messageFormatter = this.outboundRtfMessageFormatter;
					// No constant for RTF exists among the media type names used here, so the
					// media type is written out.
					mediaType = "text/rtf";
				}
				else if (wrappedInstantMessagingCall.Flow.SupportedRemoteMediaCapabilities.SupportedFormats.HasFlag(WrappedInstantMessagingFormat.HtmlText))
				{
					messageFormatter = this.outboundHtmlMessageFormatter;
					mediaType = MediaTypeNames.Text.Html;
				}
			}

			// 
			// format the message based on the selected media type, then create the wrapped outbound
			// message based on the encoded bytes and the media type we're using
			// 
			var serializedMessage = messageFormatter.Format(messageContent);
			// Always UTF-8, whatever formatter was chosen; the content type built below carries
			// only the media type.
			var messageBytes = Encoding.UTF8.GetBytes(serializedMessage);
			return new WrappedOutboundInstantMessage(new ContentType(mediaType), messageBytes);
		}

		/// <inheritdoc/>
		public string GetToastMessage(IMessageContent messageContent)
		{
			AssertionHelper.NotNull(messageContent, nameof(messageContent));
			// The toast text goes with the call invitation, before any format has been negotiated,
			// so it uses its own formatter regardless of capabilities.
			return this.outboundToastMessageFormatter.Format(messageContent);
		}

		#endregion

		#region Fields

		private readonly IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter;

		#endregion
	}
}
