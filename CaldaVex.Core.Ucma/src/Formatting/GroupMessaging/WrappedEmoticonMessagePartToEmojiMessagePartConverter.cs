/*
 * Replaces an inbound emoticon with an emoji part when the injected mapper knows it, and otherwise
 * keeps it as text. Exactly one part is added for each emoticon either way.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedEmoticonMessagePartToEmojiMessagePartConverter : AbstractWrappedMessagePartConverter<WrappedEmoticonMessagePart, IMessagePart>
    {
        /// <summary>
        /// Maps emoticon display text to emoji text, and is asked with CanMap before each Map call.
        /// </summary>
        private readonly IEntityMapper<string, string> emoticonToEmojiMapper;

        public WrappedEmoticonMessagePartToEmojiMessagePartConverter(IEntityMapper<string, string> emoticonToEmojiMapper)
        {
            AssertionHelper.NotNull(emoticonToEmojiMapper, nameof(emoticonToEmojiMapper));

            this.emoticonToEmojiMapper = emoticonToEmojiMapper;
        }

        protected override void Convert(WrappedEmoticonMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            var emoticon = messagePart.DisplayText;

            // Map is only called after CanMap succeeds, so unmapped emoticons never reach it.
            if (emoticonToEmojiMapper.CanMap(emoticon))
            {
                // The original emoticon is kept next to the mapped emoji, for example ":)" mapped
                // to a smiley still carries ":)".
                messagePartAccumulator.Add(new EmojiMessagePart(emoticonToEmojiMapper.Map(emoticon), emoticon));
            }
            else
            {
                // Emoticons without a mapped emoji are kept as plain text
                messagePartAccumulator.Add(new PlainTextMessagePart(emoticon));
            }
        }
    }
}
