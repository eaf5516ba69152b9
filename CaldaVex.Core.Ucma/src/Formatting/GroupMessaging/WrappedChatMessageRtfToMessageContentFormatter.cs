/*
 * Turns the RTF body of an inbound chat message into MessageData. It parses the RTF and records
 * the sender alias as metadata when one is present. It then converts and trims the parts and
 * combines the RTF and wrapped alert flags. It looks for a story title first in the RTF and then
 * in the plain message content; a title makes the result StoryContent, and otherwise it is
 * MessageContent.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using
    CaldaVex.Core.SkypeForBusiness.Formatting.Rtf;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using System.Linq;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedChatMessageRtfToMessageContentFormatter : IMessageFormatter<WrappedChatMessage, MessageData>
    {
        private readonly IMessageFormatter<IEnumerable<CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.IRtfMessagePart>, IEnumerable<IMessagePart>> messagePartFormatter;
        private readonly IMessageTrimmer messageTrimmer;
        private readonly IRtfMessageParser rtfMessageParser;
        private readonly IStringMatcher<string> storyTitleMatcher;

        public WrappedChatMessageRtfToMessageContentFormatter(
            IMessageFormatter<IEnumerable<CaldaVex.Core.SkypeForBusiness.Formatting.Rtf.IRtfMessagePart>,
            IEnumerable<IMessagePart>> messagePartFormatter, IMessageTrimmer messageTrimmer,
            IRtfMessageParser rtfMessageParser, IStringMatcher<string> storyTitleMatcher)
        {
            AssertionHelper.NotNull(messagePartFormatter, "messagePartFormatter");
            AssertionHelper.NotNull(messageTrimmer, "messageTrimmer");
            AssertionHelper.NotNull(rtfMessageParser, "rtfMessageParser");
            AssertionHelper.NotNull(storyTitleMatcher, "storyTitleMatcher");
            this.messagePartFormatter = messagePartFormatter;
            this.messageTrimmer = messageTrimmer;
            this.rtfMessageParser = rtfMessageParser;
            this.storyTitleMatcher = storyTitleMatcher;
        }

        public MessageData Format(WrappedChatMessage message)
        {
            AssertionHelper.NotNull(message, "message");
            // Passes MessageRtfContent on unchecked. RtfPreferringInboundMessageFormatter calls
            // this formatter only when that value is non-null.
            var rtfMessage = rtfMessageParser.ParseMessage(message.MessageRtfContent);
            List<IRtfMessagePart> sfbMessageParts = rtfMessage.MessageParts.ToList();
            var messageMetadatas = new List<IMessageMetadata>();
            string senderAlias = rtfMessage.SenderAlias;
            // Without a sender alias, the metadata list stays empty, but it is still passed on
            // rather than null.
            if (senderAlias != null)
            {
                messageMetadatas.Add(new SenderAliasMessageMetadata(senderAlias));
            }

            var formattedMessagePartsEnumerable = messagePartFormatter.Format(sfbMessageParts);
            var trimmedMessagePartsEnumerable = messageTrimmer.Trim(formattedMessagePartsEnumerable);
            // The result is an alert if either source marks it. For example, RTF false and wrapped
            // true gives true.
            bool isAlert = rtfMessage.IsAlert || message.IsAlert;
            var storyTitle = rtfMessage.StoryTitle;
            // A title from the RTF takes precedence. The plain content is searched only when that
            // title is null or empty and the content itself is non-empty. When there is no match,
            // storyTitle becomes null.
            if (string.IsNullOrEmpty(storyTitle) && !string.IsNullOrEmpty(message.MessageContent))
            {
                var match = storyTitleMatcher.GetFirstMatch(message.MessageContent);
                storyTitle = match?.Match;
            }

            // A null or empty title, from either source, produces ordinary MessageContent with the
            // same trimmed parts and alert flag.
            if (string.IsNullOrEmpty(storyTitle))
            {
                return new MessageData(
                    new MessageContent(trimmedMessagePartsEnumerable, isAlert),
                    messageMetadatas);
            }

            return new MessageData(
                    new StoryContent(storyTitle, trimmedMessagePartsEnumerable, isAlert),
                    messageMetadatas);
        }
    }
}
