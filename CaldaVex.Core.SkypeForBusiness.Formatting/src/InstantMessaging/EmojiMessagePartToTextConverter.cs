/*
 * Renders an emoji part as text. The emoji is replaced by an emoticon when the injected mapper
 * knows it, and the original text passes through unchanged otherwise.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class EmojiMessagePartToTextConverter : AbstractMessagePartConverter<EmojiMessagePart, string>
    {
        /// <summary>
        /// Consulted once per part, with CanMap checked before Map so that an unknown emoji never
        /// reaches Map.
        /// </summary>
        private readonly IEntityMapper<string, string> emojiToEmoticonMapper;

        public EmojiMessagePartToTextConverter(IEntityMapper<string, string> emojiToEmoticonMapper)
        {
            AssertionHelper.NotNull(emojiToEmoticonMapper, "emojiToEmoticonMapper");

            this.emojiToEmoticonMapper = emojiToEmoticonMapper;
        }

        protected override void Convert(EmojiMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Falls back to the part's own text, so an emoji the mapper cannot map is still shown
            // rather than dropped.
            string textToAccumulate = emojiToEmoticonMapper.CanMap(messagePart.Text) ? emojiToEmoticonMapper.Map(messagePart.Text) : messagePart.Text;

            messagePartAccumulator.Add(textToAccumulate);
        }
    }
}
