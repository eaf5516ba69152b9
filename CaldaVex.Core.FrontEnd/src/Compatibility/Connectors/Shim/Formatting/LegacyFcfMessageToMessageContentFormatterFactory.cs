/*
 * Builds the formatters that turn legacy messages into message content. Each returned
 * LegacyFcfToMessageFormatter wraps a LegacyFcfToMessagePartParser holding a freshly built set of
 * part parsers. Inbound and outbound formatters share the common parser list, and outbound adds
 * the file upload parser after it. The connector passed in goes to the file link and file upload
 * parsers for file id conversion.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Compatibility.Connectors.Shim.Formatting
{
	/// <summary>
	/// <para>Constructs instances of <see cref="IMessageFormatter{TMessage, TMessageContent}"/>
	/// that can format downgraded non-compliant messages.</para>
	/// </summary>
	public sealed class LegacyFcfMessageToMessageContentFormatterFactory
		: ILegacyFcfMessageToMessageContentFormatterFactory
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="connector">The connector producing messages that should be formatted.</param>
		public LegacyFcfMessageToMessageContentFormatterFactory(IShimmableConnector connector)
		{
			AssertionHelper.NotNull(connector, nameof(connector));

			this.connector = connector;
		}

		/// <summary>
		/// Creates an <see cref="IMessageFormatter{TMessage, TMessageContent}"/> that
		/// formats non-compliant inbound messages.
		/// </summary>
		/// <returns>The new <see cref="IMessageFormatter{TMessage, TMessageContent}"/>.</returns>
		public IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> CreateInboundMessageFormatter()
		{
			return new LegacyFcfToMessageFormatter(CreateInboundMessagePartParser());
		}

		/// <summary>
		/// Creates an <see cref="IMessageFormatter{TMessage, TMessageContent}"/> that
		/// formats non-compliant outbound messages.
		/// </summary>
		/// <returns>The new <see cref="IMessageFormatter{TMessage, TMessageContent}"/>.</returns>
		public IMessageFormatter<BaseLegacyFcfFormattedMessage, IMessageContent> CreateOutboundMessageFormatter()
		{
			return new LegacyFcfToMessageFormatter(CreateOutboundMessagePartParser());
		}

		private IMessagePartParser CreateInboundMessagePartParser()
		{
			return new LegacyFcfToMessagePartParser(
				CreateCommonMessagePartParsers());
		}

		private IMessagePartParser CreateOutboundMessagePartParser()
		{
			// Concat appends the upload parser after all the common parsers, so only the outbound
			// parser list contains a parser for cls=fileupload markup.
			return new LegacyFcfToMessagePartParser(
				CreateCommonMessagePartParsers().Concat(
					new LegacyFcfFileUploadMessagePartParser(connector).ToEnumerable()));
		}


		private IEnumerable<IMessagePartParser> CreateCommonMessagePartParsers()
		{
			// One mapper instance serves both the emoticon matcher and its processor, so matching
			// and replacement draw on the same mapping.
			var emoticonToEmojiMapping = new EmoticonToEmojiMapper();
			var emojiCompatibleEmoticonMatcher = new EmojiCompatibleEmoticonMatcher(emoticonToEmojiMapping);
			var emoticonMatchProcessor = new EmoticonToEmojiMatchProcessor(emoticonToEmojiMapping);
			var emojiCompatibleEmoticonParser = new MatcherBasedMessagePartParser<string>(
				emojiCompatibleEmoticonMatcher,
				emoticonMatchProcessor);

			// Each call creates new parser instances. The four bracket-markup parsers come first,
			// followed by the inline URL, emoticon, emoji, carriage return and hashtag parsers, in
			// that order.
			return EnumerableUtilities.CreateEnumerable<IMessagePartParser>(
				new LegacyFcfFileLinkMessagePartParser(connector),
				new LegacyFcfGroupLinkMessageParser(),
				new LegacyFcfPrettyLinkMessageParser(),
				new LegacyFcfUserLinkMessagePartParser(),
				new LegacyFcfUnformattedLinkMessagePartParser(new InlineHyperlinkMatcher()),
				emojiCompatibleEmoticonParser,
				new MatcherBasedMessagePartParser<string>(
					new EmojiMatcher(),
					new EmojiMatchProcessor()),
				new LegacyFcfPlainTextMessagePartFormatter(),
				new MatcherBasedMessagePartParser<string>(
					new HashtagMatcher(),
					new HashtagMatchProcessor()));
		}

		private readonly IShimmableConnector connector;
	}
}
