/*
 * Renders an EmojiMessagePart for conversation history as a span. When the injected mapper
 * recognises the emoji text, the span holds the emoticon equivalent instead.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class EmojiMessagePartToHtmlTextConverter : AbstractMessagePartConverter<EmojiMessagePart, XNode>
    {
        /// <summary>
        /// Lookup from emoji text to emoticon text; Convert asks CanMap before calling Map, so Map
        /// is only called for keys the mapper reports as known.
        /// </summary>
        private readonly IEntityMapper<string, string> emojiToEmoticonMapper;

        public EmojiMessagePartToHtmlTextConverter(IEntityMapper<string, string> emojiToEmoticonMapper)
        {
            AssertionHelper.NotNull(emojiToEmoticonMapper, nameof(emojiToEmoticonMapper));

            this.emojiToEmoticonMapper = emojiToEmoticonMapper;
        }

        /// <summary>
        /// When CanMap returns false for the part's text, the text is emitted unchanged, so unknown
        /// emoji still appear in the output rather than being dropped.
        /// </summary>
        protected override void Convert(EmojiMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The usual XML escaping should take care of whatever symbols might be needed.
            var emoticon = emojiToEmoticonMapper.CanMap(messagePart.Text)
                            ? emojiToEmoticonMapper.Map(messagePart.Text)
                            : messagePart.Text;

            messagePartAccumulator.Add(new XElement("span", emoticon));
        }
    }
}
