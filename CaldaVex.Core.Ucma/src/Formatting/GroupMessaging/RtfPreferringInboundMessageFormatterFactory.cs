/*
 * Creates inbound formatters that prefer a message's RTF content, one for each chat id. The
 * constructor stores the shared non-RTF formatter and the services that the RTF path needs.
 * CreateRtfPreferringInboundMessageFormatter then builds a new RTF pipeline for the given chat: an
 * RTF parser, a converter list, the trimmer and a story-title matcher. It pairs that pipeline with
 * the shared formatter inside a RtfPreferringInboundMessageFormatter. Within the pipeline, the
 * chat id reaches only the download-link converter.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using
    CaldaVex.Core.SkypeForBusiness;
using CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using CaldaVex.Core.Ucma.GroupMessaging;
using System.Collections.Generic;
using System.Linq;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class RtfPreferringInboundMessageFormatterFactory :
        IRtfPreferringInboundMessageFormatterFactory
    {
        private readonly IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
            wrappedMessageToCollaborationFormatter;

        private readonly IMessageTrimmer messageTrimmer;
        private readonly IFileSizeDescriptionGenerator fileSizeDescriptionGenerator;
        private readonly IRtfFileIdConverter rtfFileIdConverter;

        public RtfPreferringInboundMessageFormatterFactory(
            IMessageFormatter<Wrappers.Collaboration.PersistentChat.WrappedChatMessage, MessageData>
                wrappedMessageToCollaborationFormatter, IMessageTrimmer messageTrimmer,
            IFileSizeDescriptionGenerator fileSizeDescriptionGenerator, IRtfFileIdConverter rtfFileIdConverter)
        {
            AssertionHelper.NotNull(wrappedMessageToCollaborationFormatter, "wrappedMessageToCollaborationFormatter");
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");
            AssertionHelper.NotNull(fileSizeDescriptionGenerator, "fileSizeDescriptionGenerator");
            AssertionHelper.NotNull(rtfFileIdConverter, "rtfFileIdConverter");
            this.wrappedMessageToCollaborationFormatter = wrappedMessageToCollaborationFormatter;
            this.messageTrimmer = messageTrimmer;
            this.fileSizeDescriptionGenerator = fileSizeDescriptionGenerator;
            this.rtfFileIdConverter = rtfFileIdConverter;
        }

        /// <summary>
        /// Each call creates new parsers, converters, mappers and matchers, and nothing is cached
        /// by chat id. Two calls with the same id therefore return independent formatters built the
        /// same way.
        /// </summary>
        public IRtfPreferringInboundMessageFormatter CreateRtfPreferringInboundMessageFormatter(string chatId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            return new RtfPreferringInboundMessageFormatter(wrappedMessageToCollaborationFormatter,
                new WrappedChatMessageRtfToMessageContentFormatter(
                    new RtfMessagePartsToMessagePartsFormatter(GetRtfMessagePartConverters(chatId)),
                    messageTrimmer, new RtfMessageParser(new RtfReaderFactory(), new InboundRtfMessageBuilderFactory()),
                    new StoryTitleMatcher()));
        }

        /// <summary>
        /// Iterator method that creates new parser instances each time it is enumerated. The caller
        /// applies ToList, so the composite parser gets one fixed set of two parsers. Emoticon
        /// matching comes first, then raw emoji.
        /// </summary>
        private static IEnumerable<IMessagePartParser> GetRtfMessagePartParsers()
        {
            // The matcher and processor share this mapper, so the emoticons recognised and the
            // emoji they become come from one mapping.
            var emoticonToEmojiMapper = new EmoticonToEmojiMapper();
            var emojiCompatibleEmoticonMatcher = new EmojiCompatibleEmoticonMatcher(emoticonToEmojiMapper);
            var emoticonToEmojiMatchProcessor = new EmoticonToEmojiMatchProcessor(emoticonToEmojiMapper);
            yield return new MatcherBasedMessagePartParser<string>(emojiCompatibleEmoticonMatcher,
                emoticonToEmojiMatchProcessor);
            yield return new MatcherBasedMessagePartParser<string>(new EmojiMatcher(), new EmojiMatchProcessor());
        }

        /// <summary>
        /// Three converters handle RTF parts: text is re-parsed for emoticons and emoji, hyperlinks
        /// are normalised and interpreted with WrappedChatIdHelper, and download links are resolved
        /// against the given chatId.
        /// </summary>
        private IEnumerable<IMessagePartConverter<IRtfMessagePart, IMessagePart>> GetRtfMessagePartConverters(string chatId)
        {
            // Checks chatId again, although the public caller has already checked it.
            AssertionHelper.NotNull(chatId, "chatId");
            return EnumerableUtilities.CreateEnumerable<IMessagePartConverter<IRtfMessagePart, IMessagePart>>(
                new RtfTextMessagePartParserBasedMessagePartConverter(
                    new CompositeMessagePartParser(GetRtfMessagePartParsers().ToList())),
                new RtfHyperlinkMessagePartToLinkMessagePartConverter(new HyperlinkNormalizer(),
                    new WrappedChatIdHelper()),
                new RtfDownloadLinkMessagePartToDownloadLinkMessagePartConverter(chatId,
                    fileSizeDescriptionGenerator, rtfFileIdConverter));
        }
    }
}
