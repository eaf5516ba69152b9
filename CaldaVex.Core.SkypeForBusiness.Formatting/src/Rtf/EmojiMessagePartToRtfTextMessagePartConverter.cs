/*
 * Renders an emoji part as RTF text, replacing the emoji with its emoticon through the injected
 * string mapper when the mapper knows it.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class EmojiMessagePartToRtfTextMessagePartConverter : AbstractMessagePartConverter<EmojiMessagePart, IRtfMessagePart>
    {
        private readonly IEntityMapper<string, string> emojiToEmoticonMapper;

        public EmojiMessagePartToRtfTextMessagePartConverter(IEntityMapper<string, string> emojiToEmoticonMapper)
        {
            AssertionHelper.NotNull(emojiToEmoticonMapper, nameof(emojiToEmoticonMapper));

            this.emojiToEmoticonMapper = emojiToEmoticonMapper;
        }

        protected override void Convert(EmojiMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // CanMap guards Map, so an emoji missing from the mapping passes through as its
            // original text; either way exactly one text part is added.
            var textMessagePartText = this.emojiToEmoticonMapper.CanMap(messagePart.Text)
                ? this.emojiToEmoticonMapper.Map(messagePart.Text)
                : messagePart.Text;

            messagePartAccumulator.Add(new RtfTextMessagePart(textMessagePartText));
        }
    }
}
