/*
 * Builds every inbound and outbound instant-messaging formatter once, in the constructor, and
 * hands out those same instances through its getters. The inbound RTF, HTML and plain-text
 * formatters turn raw message strings into message content. All three draw on one list of part
 * parsers for links, emoticons and emoji, and the multipart formatter reuses the RTF and
 * plain-text ones. The outbound formatters turn content back into plain text, toast text, HTML or
 * RTF, each from its own list of part converters. The file-transfer flag decides whether the text,
 * toast, HTML and RTF lists also get a converter for uploaded files.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.StreamHandling;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.SkypeForBusiness.Formatting.Html;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{ 
	/// <summary>
	/// Holds nine formatters, all readonly and set only in the constructor, so each getter returns
	/// the same shared instance on every call.
	/// </summary>
	public sealed class MessageFormatterProvider
	{
		/// <summary>
		/// Typed to the concrete MessageContent rather than IMessageContent; it also serves as the
		/// plain-text branch of the multipart formatter.
		/// </summary>
		private readonly IMessageFormatter<string, MessageContent> inboundMessageFormatter;
		private readonly IMessageFormatter<string, IMessageContent> inboundRtfMessageFormatter;
		private readonly IMessageFormatter<string, IMessageContent> inboundHtmlMessageFormatter;
		private readonly IMessageFormatter<string, IMessageContent> inboundMultipartMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundTextMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundToastMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundHtmlMessageFormatter;
		/// <summary>
		/// Unlike outboundTextMessageFormatter, this one is an OutboundTextMessageFormatter, which
		/// marks alert messages. It converts download links but has no uploaded-file converter,
		/// whatever the flag says.
		/// </summary>
		private readonly IMessageFormatter<IMessageContent, string> outboundMessageFormatter;
		private readonly IMessageFormatter<IMessageContent, string> outboundRtfMessageFormatter;

		/// <summary>
		/// Every reference argument is asserted non-null. The four hyperlink parsers come from the
		/// caller, while the group-link, user-link, emoticon and emoji parsers are built here.
		/// </summary>
		public MessageFormatterProvider(
			IMessageTrimmer messageTrimmer,
			IMessagePartParser inlineHyperlinkMessagePartParser,
			IMessagePartParser formattedHyperlinkMessagePartParser,
			IMessagePartParser brokenFormattedHyperlinkMessagePartParser,
			IMessagePartParser brokenHyperlinkMessagePartParser,
			Common.Utilities.IHyperlinkNormalizer hyperlinkNormalizer,
			IMultipartMessageProcessor multipartMessageProcessor,
			IChatIdHelper chatIdHelper,
			AbstractRtfMessagePartConverter<RtfTextMessagePart, IMessagePart> rtfTextMessagePartToPlainTextMessagePartConverter,
			bool isPrivateFileTransferEnabled)
		{
			Common.Runtime.AssertionHelper.NotNull(messageTrimmer, nameof (messageTrimmer));
			Common.Runtime.AssertionHelper.NotNull(inlineHyperlinkMessagePartParser, nameof (inlineHyperlinkMessagePartParser));
			Common.Runtime.AssertionHelper.NotNull(formattedHyperlinkMessagePartParser, nameof (formattedHyperlinkMessagePartParser));
			Common.Runtime.AssertionHelper.NotNull(brokenFormattedHyperlinkMessagePartParser, nameof (brokenFormattedHyperlinkMessagePartParser));
			Common.Runtime.AssertionHelper.NotNull(brokenHyperlinkMessagePartParser, nameof (brokenHyperlinkMessagePartParser));
			Common.Runtime.AssertionHelper.NotNull(hyperlinkNormalizer, nameof (hyperlinkNormalizer));
			Common.Runtime.AssertionHelper.NotNull(multipartMessageProcessor, nameof (multipartMessageProcessor));
			Common.Runtime.AssertionHelper.NotNull(chatIdHelper, nameof (chatIdHelper));
			Common.Runtime.AssertionHelper.NotNull(rtfTextMessagePartToPlainTextMessagePartConverter, nameof (rtfTextMessagePartToPlainTextMessagePartConverter));

			// Create shared parsers.
			var emojiMessagePartParser =
				new MatcherBasedMessagePartParser<string>(new EmojiMatcher(), new EmojiMatchProcessor());
			// One mapper instance serves both the emoticon matcher and its match processor, so
			// emoticons are matched and replaced through the same mapping.
			var emoticonToEmojiMapper = new EmoticonToEmojiMapper();
			var emojiCompatibleEmoticonMatcher =
				new EmojiCompatibleEmoticonMatcher(emoticonToEmojiMapper);
			var emoticonMessagePartParser =
				new MatcherBasedMessagePartParser<string>(emojiCompatibleEmoticonMatcher, new EmoticonToEmojiMatchProcessor(emoticonToEmojiMapper));
			// This single list is given to the RTF and HTML composite parsers and to the
			// plain-text formatter, so all three inbound paths work from the same parsers in the
			// same order: group and user links, then the broken and well-formed hyperlink
			// variants, then emoticons and emoji.
			var messagePartParsers = new List<IMessagePartParser>
				{
					new GroupLinkMessagePartParser(),
					new UserLinkMessagePartParser(),
					brokenFormattedHyperlinkMessagePartParser,
					formattedHyperlinkMessagePartParser,
					brokenHyperlinkMessagePartParser,
					inlineHyperlinkMessagePartParser,
					emoticonMessagePartParser,
					emojiMessagePartParser
				};

			// RTF input is parsed into RTF parts, which then go through a list of three
			// converters: text parts via the shared parsers, the injected plain-text converter,
			// and RTF hyperlinks into link parts using hyperlinkNormalizer and chatIdHelper. It
			// gets a new MessageTrimmer of its own, not the injected one.
			this.inboundRtfMessageFormatter = new RtfToMessageContentFormatter(
				new RtfMessagePartsToMessagePartsFormatter(Common.Utilities.EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IRtfMessagePart, IMessagePart>>(
					new RtfTextMessagePartParserBasedMessagePartConverter(new CompositeMessagePartParser(messagePartParsers)),
					rtfTextMessagePartToPlainTextMessagePartConverter,
					new RtfHyperlinkMessagePartToLinkMessagePartConverter(hyperlinkNormalizer, chatIdHelper))), new MessageTrimmer(), new RtfMessageParser(new RtfReaderFactory(), new InboundRtfMessageBuilderFactory()));

			// Mirrors the RTF path with two converters, hyperlinks first and then text through the
			// shared parsers, and it too gets a new MessageTrimmer.
			this.inboundHtmlMessageFormatter = new HtmlToMessageContentFormatter(
				new HtmlMessagePartsToMessagePartsFormatter(Common.Utilities.EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IHtmlMessagePart, IMessagePart>>(
					new HtmlHyperlinkMessagePartToLinkMessagePartConverter(hyperlinkNormalizer, chatIdHelper),
					new HtmlTextMessagePartParserBasedMessagePartConverter(new CompositeMessagePartParser(messagePartParsers)))), new MessageTrimmer(), new HtmlMessageParser(new HtmlDocumentLoader(), new HtmlMessageReaderFactory()));

			// Only this formatter receives the injected messageTrimmer.
			this.inboundMessageFormatter = new TextToMessageContentFormatter(
				messagePartParsers,
				messageTrimmer);

			// Must come after the RTF and plain-text formatters are assigned, because it takes
			// those fields; built any earlier, it would receive null.
			this.inboundMultipartMessageFormatter =
				new MultipartMessageToMessageContentFormatter(multipartMessageProcessor,
					this.inboundRtfMessageFormatter,
					this.inboundMessageFormatter);

			// This one reverse mapper is shared by the emoji converters of all five outbound
			// formatters.
			var emojiToEmoticonMapper = new EmojiToEmoticonMapper();

			// Create plain text formatters.
			this.outboundMessageFormatter =
				new OutboundTextMessageFormatter(
					new StringMessageBuilderFactory(),
					EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, string>>(
						new PlainTextMessagePartToTextConverter(escapeMarkup: true),
						new HyperlinkMessagePartToTextConverter(),
						new UserLinkMessagePartToTextConverter(),
						new GroupLinkMessagePartToTextConverter(),
						new DownloadLinkMessagePartToTextConverter(),
						new EmojiMessagePartToTextConverter(emojiToEmoticonMapper)));
			// A List rather than a fixed sequence, so the uploaded-file converter can be appended
			// below. Plain text is escaped because this output is read as markup.
			var plainTextMessagePartConverters = new List<IMessagePartConverter<IMessagePart, string>>(EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, string>>(
					new PlainTextMessagePartToTextConverter(escapeMarkup: true),
					new HyperlinkMessagePartToTextConverter(),
					new UserLinkMessagePartToTextConverter(),
					new GroupLinkMessagePartToTextConverter(),
					new EmojiMessagePartToTextConverter(emojiToEmoticonMapper)));
			// With the flag off, uploaded-file parts have no converter in this list; the same
			// choice is repeated for the toast, HTML and RTF lists.
			if (isPrivateFileTransferEnabled)
			{
				plainTextMessagePartConverters.Add(
					new UploadedFileMessagePartToTextConverter());
			}

			this.outboundTextMessageFormatter =
				new MessageContentToTextFormatter(
					new StringMessageBuilderFactory(),
					plainTextMessagePartConverters);
			// The toast list uses the toast-specific converters for hyperlinks, user links and
			// group links. Emoji are converted the same way as in the text list, and plain text is,
			// but unescaped, as toast text is not markup.
			var plainTextToastMessagePartConverters = new List<IMessagePartConverter<IMessagePart, string>>(
				EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, string>>(
					new PlainTextMessagePartToTextConverter(),
					new HyperlinkMessagePartToToastTextConverter(),
					new UserLinkMessagePartToToastTextConverter(),
					new GroupLinkMessagePartToToastTextConverter(),
					new EmojiMessagePartToTextConverter(emojiToEmoticonMapper)));
			if (isPrivateFileTransferEnabled)
			{
				plainTextToastMessagePartConverters.Add(
					new UploadedFileMessagePartToTextConverter());
			}

			this.outboundToastMessageFormatter =
				new MessageContentToToastTextFormatter(
					new StringMessageBuilderFactory(),
					plainTextToastMessagePartConverters);

			// Create Html formatter.
			var messagePartToHtmlMessagePartConverters = new List<IMessagePartConverter<IMessagePart, XNode>>(
				EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, XNode>>(
					new HyperlinkMessagePartToHtmlHyperlinkMessagePartConverter(),
					new PlainTextMessagePartToHtmlTextMessagePartConverter(new NewLineMatcher()),
					new GroupLinkMessagePartToHtmlHyperlinkMessagePartConverter(),
					new UserLinkMessagePartToHtmlHyperlinkMessagePartConverter(),
					new Formatting.ConversationHistory.EmojiMessagePartToHtmlTextConverter(emojiToEmoticonMapper)));
			// The HTML list ends with the uploaded-file converter only when the flag is set, after
			// the emoji converter.
			if (isPrivateFileTransferEnabled)
			{
				messagePartToHtmlMessagePartConverters.Add(
					new UploadedFileMessagePartToHtmlTextMessagePartConverter());
			}

			// Tells the HTML formatter how to assemble the converted nodes into the final string.
			var htmlStringMessageBuilderFactory = new HtmlStringMessageBuilderFactory();
			this.outboundHtmlMessageFormatter = new CollaborationToHtmlMessageFormatter(
				messagePartToHtmlMessagePartConverters,
				htmlStringMessageBuilderFactory);

			// Create RTF formatter.
			var rtfMessagePartConverters = new List<IMessagePartConverter<IMessagePart, IRtfMessagePart>>(
				EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IMessagePart, IRtfMessagePart>>(
					new HyperlinkMessagePartToRtfHyperlinkMessagePartConverter(),
					new PlainTextMessagePartToRtfTextMessagePartConverter(),
					new GroupLinkMessagePartToRtfHyperlinkMessagePartConverter(),
					new UserLinkMessagePartToRtfHyperlinkMessagePartConverter(),
					new EmojiMessagePartToRtfTextMessagePartConverter(emojiToEmoticonMapper)));
			if (isPrivateFileTransferEnabled)
			{
				rtfMessagePartConverters.Add(
					new UploadedFileMessagePartToRtfTextMessagePartConverter());
			}

			// Wraps the RTF formatter so that, like the other outbound formatters, it exposes an
			// IMessageContent-to-string contract. GuidUniqueIdProvider supplies identifiers to the
			// RTF formatter.
			this.outboundRtfMessageFormatter =
				new MessageContentToMessageDataFormatter<string>(
					new MessageContentToRtfFormatter(
						rtfMessagePartConverters,
						new GuidUniqueIdProvider()));
		}

		/// <summary>
		/// Like every getter below, this returns the instance built in the constructor, so callers
		/// share it and nothing is created per call.
		/// </summary>
		public IMessageFormatter<string, MessageContent>
			GetInboundTextMessageFormatter()
		{
			return this.inboundMessageFormatter;
		}

		public IMessageFormatter<IMessageContent, string>
			GetOutboundTextMessageFormatter()
		{
			return this.outboundTextMessageFormatter;
		}

		public IMessageFormatter<IMessageContent, string>
			GetOutboundToastMessageFormatter()
		{
			return this.outboundToastMessageFormatter;
		}

		public IMessageFormatter<IMessageContent, string>
			GetOutboundMessageFormatter()
		{
			return this.outboundMessageFormatter;
		}

		public IMessageFormatter<string, IMessageContent>
			GetInboundRtfMessageFormatter()
		{
			return this.inboundRtfMessageFormatter;
		}

		public IMessageFormatter<string, IMessageContent>
			GetInboundMultipartMessageFormatter()
		{
			return this.inboundMultipartMessageFormatter;
		}

		public IMessageFormatter<IMessageContent, string>
			GetOutboundRtfMessageFormatter()
		{
			return this.outboundRtfMessageFormatter;
		}

		public IMessageFormatter<IMessageContent, string>
			GetOutboundHtmlMessageFormatter()
		{
			return this.outboundHtmlMessageFormatter;
		}

		public IMessageFormatter<string, IMessageContent>
			GetInboundHtmlMessageFormatter()
		{
			return this.inboundHtmlMessageFormatter;
		}
	}
}
