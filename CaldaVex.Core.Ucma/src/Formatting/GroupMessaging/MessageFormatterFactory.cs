/*
 * Builds the formatters that convert messages between the collaboration message model and
 * persistent-chat wrapped messages, in both directions. The constructor checks its dependencies.
 * It then assembles two outbound converter lists, one producing wrapped outbound parts and one
 * producing RTF parts, and a complete inbound pipeline, which it passes to a
 * RtfPreferringInboundMessageFormatterFactory. CreateMessageFormatter reuses the stored outbound
 * lists on each call, adds a chat-room-link converter built from the resolvers it is given, and
 * adds an RTF formatter only when rich text is enabled. A small normalizer in the same namespace
 * strips carriage returns that come before line feeds.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.SkypeForBusiness.Formatting;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using CaldaVex.Core.Ucma.GroupMessaging;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using GroupLinkMessagePartToRtfHyperlinkMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.GroupLinkMessagePartToRtfHyperlinkMessagePartConverter;
using HyperlinkMessagePartToRtfHyperlinkMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.HyperlinkMessagePartToRtfHyperlinkMessagePartConverter;
using UploadedFileMessagePartToRtfDownloadLinkMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.UploadedFileMessagePartToRtfDownloadLinkMessagePartConverter;
using UserLinkMessagePartToRtfHyperlinkMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.UserLinkMessagePartToRtfHyperlinkMessagePartConverter;
using EmojiMessagePartToRtfTextMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.EmojiMessagePartToRtfTextMessagePartConverter;
using PlainTextMessagePartToRtfTextMessagePartConverter = CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.PlainTextMessagePartToRtfTextMessagePartConverter;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class MessageFormatterFactory : IMessageContentToWrappedMessageFormatterFactory
    {
        /// <summary>
        /// Converters shared by every outbound formatter that CreateMessageFormatter returns. The
        /// chat-room-link converter is not in this list because it needs the resolvers passed to
        /// each call, so it is appended there.
        /// </summary>
        private readonly IEnumerable<IMessagePartConverter<Collaboration.Model.Messages.IMessagePart, Wrappers.Collaboration.PersistentChat.IWrappedOutboundMessagePart>>
            standardOutboundMessagePartConverters;

        private readonly IRtfPreferringInboundMessageFormatterFactory inboundMessageFormatterFactory;
        private readonly ISanitizationStrategy sanitizationStrategy;
        /// <summary>
        /// Fixed at construction, so every formatter this factory creates either always or never
        /// produces an RTF rendering alongside the wrapped one.
        /// </summary>
        private readonly bool isRichTextFormatSupported;
        /// <summary>
        /// RTF-side outbound converters, built once and read only when isRichTextFormatSupported is
        /// true. Unlike the standard list, this one includes a group-link converter and needs no
        /// per-call resolvers.
        /// </summary>
        private readonly IEnumerable<IMessagePartConverter<Collaboration.Model.Messages.IMessagePart, IRtfMessagePart>> rtfOutboundMessagePartConverters;

        public MessageFormatterFactory(ISanitizationStrategy sanitizationStrategy,
            INewLineNormalizer newLineNormalizer, IMessageTrimmer messageTrimmer,
            IMessagePartParser inlineHyperlinkMessagePartParser,
            IMessagePartParser formattedHyperlinkMessagePartParser,
            IMessagePartParser brokenFormattedHyperlinkMessagePartParser,
            IMessagePartParser brokenHyperlinkMessagePartParser,
            bool isRichTextFormatSupported, IFileSizeDescriptionGenerator fileSizeDescriptionGenerator,
            IRtfFileIdConverter rtfFileIdConverter)
        {
            // Every dependency is checked here, including those used only inside this constructor,
            // such as the parsers and the newline normalizer.
            AssertionHelper.NotNull(sanitizationStrategy, "sanitizationStrategy");
            AssertionHelper.NotNull(newLineNormalizer, "newLineNormalizer");
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");
            AssertionHelper.NotNull(inlineHyperlinkMessagePartParser, "inlineHyperlinkMessagePartParser");
            AssertionHelper.NotNull(formattedHyperlinkMessagePartParser, "formattedHyperlinkMessagePartParser");
            AssertionHelper.NotNull(brokenFormattedHyperlinkMessagePartParser,
                "brokenFormattedHyperlinkMessagePartParser");
            AssertionHelper.NotNull(brokenHyperlinkMessagePartParser, "brokenHyperlinkMessagePartParser");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");
            AssertionHelper.NotNull(rtfFileIdConverter, "rtfFileIdConverter");
            this.sanitizationStrategy = sanitizationStrategy;
            this.isRichTextFormatSupported = isRichTextFormatSupported;
            // One emoji-to-emoticon mapper instance backs both the chained wrapped-emoticon mapper
            // and the RTF emoji converter. As a result, both outbound paths map a given emoji to
            // the same emoticon text.
            var sfbEmojiToEmoticonMapper = new EmojiToEmoticonMapper();
            // Composes two mappings: an emoji string becomes an emoticon string, and that string
            // then becomes a WrappedChatEmoticon.
            var sfbEmojiToWrappedEmoticonMapper = new ChainedEntityMapper<string, string, WrappedChatEmoticon>(
                sfbEmojiToEmoticonMapper, new EmoticonToWrappedChatEmoticonMapper());
            standardOutboundMessagePartConverters = EnumerableUtilities.CreateEnumerable<
                IMessagePartConverter<Collaboration.Model.Messages.IMessagePart,
                    Wrappers.Collaboration.PersistentChat.IWrappedOutboundMessagePart>>(
                new UserLinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter(sanitizationStrategy),
                new PlainTextMessagePartToWrappedOutboundPlainTextMessagePartConverter(sanitizationStrategy,
                    newLineNormalizer),
                new HyperlinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter(sanitizationStrategy),
                new UploadedFileMessagePartToWrappedOutboundPlainTextMessagePartConverter(sanitizationStrategy,
                    fileSizeDescriptionGenerator),
                new EmojiMessagePartToWrappedOutboundMessagePartConverter(sanitizationStrategy,
                    sfbEmojiToWrappedEmoticonMapper));
            rtfOutboundMessagePartConverters = EnumerableUtilities.CreateEnumerable<
                IMessagePartConverter<Collaboration.Model.Messages.IMessagePart,
                    IRtfMessagePart>>(
                new UploadedFileMessagePartToRtfDownloadLinkMessagePartConverter(rtfFileIdConverter),
                new HyperlinkMessagePartToRtfHyperlinkMessagePartConverter(),
                new PlainTextMessagePartToRtfTextMessagePartConverter(),
                new GroupLinkMessagePartToRtfHyperlinkMessagePartConverter(),
                new UserLinkMessagePartToRtfHyperlinkMessagePartConverter(),
                new EmojiMessagePartToRtfTextMessagePartConverter(sfbEmojiToEmoticonMapper));
            // The matcher and the match processor share one emoticon-to-emoji mapper, so the
            // emoticons that are recognised and the emoji they turn into come from the same
            // mapping.
            var emoticonToEmojiMapper = new EmoticonToEmojiMapper();
            var matchProcessor = new EmoticonToEmojiMatchProcessor(emoticonToEmojiMapper);
            var emojiCompatibleEmoticonMatcher = new EmojiCompatibleEmoticonMatcher(emoticonToEmojiMapper);

            var emoticonParser = new MatcherBasedMessagePartParser<string>(
                emojiCompatibleEmoticonMatcher, matchProcessor);
            // These parsers end up in a CompositeMessagePartParser that only the wrapped
            // plain-text converter below receives. They therefore apply to inbound plain-text
            // parts, not to parts the server already marked as links or emoticons.
            var messagePartParsers = EnumerableUtilities.CreateEnumerable<IMessagePartParser>(
                brokenFormattedHyperlinkMessagePartParser,
                formattedHyperlinkMessagePartParser,
                brokenHyperlinkMessagePartParser,
                inlineHyperlinkMessagePartParser,
                emoticonParser,
                new MatcherBasedMessagePartParser<string>(new EmojiMatcher(), new EmojiMatchProcessor()));

            // Inbound pipeline for messages without RTF. Wrapped parts are converted back to model
            // parts, with plain text re-parsed for links, emoticons and emoji, and the result is
            // then trimmed by messageTrimmer. A separate EmoticonToEmojiMapper instance is created
            // here for wrapped emoticons.
            var wrappedChatMessageMessagePartsToMessageContentFormatter =
                new WrappedChatMessageMessagePartsToMessageContentFormatter(
                    new WrappedMessagePartsToMessagePartsFormatter(
                        EnumerableUtilities.CreateEnumerable<
                            IMessagePartConverter<IWrappedMessagePart, Collaboration.Model.Messages.IMessagePart>>(
                            new WrappedEmoticonMessagePartToEmojiMessagePartConverter(
                                new EmoticonToEmojiMapper()),
                            new WrappedChatRoomLinkMessagePartToGroupLinkMessagePartConverter(),
                            new WrappedDownloadLinkMessagePartToDownloadLinkMessagePartConverter(),
                            new WrappedHyperLinkMessagePartToHyperlinkMessagePartConverter(),
                            new WrappedPlainTextMessagePartToPlainTextMessagePartConverter(
                                new CompositeMessagePartParser(messagePartParsers)),
                            new WrappedStoryTitleMessagePartToIMessagePartConverter())), messageTrimmer);
            // The inbound factory keeps this non-RTF formatter as its fallback. It also receives
            // the trimmer, file-size generator and file-id converter, which it needs to build an
            // RTF pipeline for each chat.
            inboundMessageFormatterFactory = new RtfPreferringInboundMessageFormatterFactory(
                wrappedChatMessageMessagePartsToMessageContentFormatter,
                messageTrimmer,
                fileSizeDescriptionGenerator,
                rtfFileIdConverter);
        }

        public IMessageFormatter<Collaboration.Model.Messages.MessageData,
                IWrappedFormattedOutboundChatMessage>
            CreateMessageFormatter(
                IWrappedFormattedOutboundChatMessageFactory formattedOutboundChatMessageFactory,
                IEnumerable<IWrappedChatRoomSummaryResolver> chatRoomSummaryResolvers)
        {
            AssertionHelper.NotNull(formattedOutboundChatMessageFactory, "formattedOutboundChatMessageFactory");
            AssertionHelper.NotNull(chatRoomSummaryResolvers, "chatRoomSummaryResolvers");
            // Concat leaves the stored list untouched, so calls with different resolvers do not
            // affect one another. The chat-room-link converter always comes after the standard
            // converters in the resulting sequence.
            var outboundMessagePartConverters = standardOutboundMessagePartConverters.Concat(
                new ChatRoomLinkMessagePartToWrappedOutboundChatRoomLinkMessagePartConverter(
                    chatRoomSummaryResolvers,
                    sanitizationStrategy).ToEnumerable());
            var wrappedMessageFormatter = new MessageContentToWrappedMessageFormatter(
                formattedOutboundChatMessageFactory, outboundMessagePartConverters);
            // With RTF enabled, the RTF formatter (which takes ids from GuidUniqueIdProvider) is
            // combined with the wrapped formatter into one multipart formatter. Otherwise only the
            // wrapped formatter is returned.
            if (isRichTextFormatSupported)
            {
                return new MessageContentToMultipartWrappedMessageFormatter(
                    new MessageContentToRtfFormatter(rtfOutboundMessagePartConverters,
                        new GuidUniqueIdProvider()), wrappedMessageFormatter);
            }

            return wrappedMessageFormatter;
        }

        /// <summary>
        /// Returns the single inbound factory built in the constructor, so every caller shares the
        /// same instance.
        /// </summary>
        public IRtfPreferringInboundMessageFormatterFactory GetInboundMessageFormatterFactory()
        {
            return inboundMessageFormatterFactory;
        }
    }
    internal sealed class NewLineNormalizer : INewLineNormalizer
    {
        /// <summary>
        /// Matches a carriage return only when a line feed follows it and no backslash precedes it.
        /// Because the lookarounds consume nothing, only the \r is removed. For example, "a\r\nb"
        /// becomes "a\nb", while "a\rb" and a backslash followed by \r\n stay unchanged.
        /// </summary>
        private static readonly Regex CarriageReturnRegex = new Regex(@"((?<!\\)\r(?=\n))", RegexOptions.Compiled);

        public string NormalizeNewLines(string text)
        {
            AssertionHelper.NotNull(text, "text");
            return CarriageReturnRegex.Replace(text, string.Empty);
        }
    }
}
