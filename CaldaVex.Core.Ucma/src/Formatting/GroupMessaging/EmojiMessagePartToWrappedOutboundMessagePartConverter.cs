/*
 * Converts one emoji message part into outbound chat parts. If the mapper recognises the text, it
 * becomes a single chat emoticon part. Otherwise the text is sanitized and added as plain text,
 * and text that sanitizes to null or empty adds nothing.
 */
using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class EmojiMessagePartToWrappedOutboundMessagePartConverter : AbstractMessagePartConverter<EmojiMessagePart, IWrappedOutboundMessagePart>
    {
        /// <summary>
        /// Used only when the mapper cannot handle the emoji text.
        /// </summary>
        private readonly ISanitizationStrategy sanitizationStrategy;
        private readonly IEntityMapper<string, WrappedChatEmoticon> emojiToWrappedChatEmoticonMapper;

        public EmojiMessagePartToWrappedOutboundMessagePartConverter(ISanitizationStrategy sanitizationStrategy, IEntityMapper<string, WrappedChatEmoticon> emojiToWrappedChatEmoticonMapper)
        {
            AssertionHelper.NotNull(sanitizationStrategy, "sanitizationStrategy");
            AssertionHelper.NotNull(emojiToWrappedChatEmoticonMapper, "emojiToWrappedChatEmoticonMapper");

            this.sanitizationStrategy = sanitizationStrategy;
            this.emojiToWrappedChatEmoticonMapper = emojiToWrappedChatEmoticonMapper;
        }

        protected override void Convert(EmojiMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            string emojiText = messagePart.Text;

            // The mapper is checked against the raw, unsanitized text, so an emoticon such as ":)"
            // is matched before sanitization can change it.
            if (emojiToWrappedChatEmoticonMapper.CanMap(emojiText))
            {
                messagePartAccumulator.Add(new WrappedOutboundChatEmoticonMessagePart(emojiToWrappedChatEmoticonMapper.Map(emojiText)));
                return;
            }

            string sanitizedText = sanitizationStrategy.Sanitize(messagePart.Text);

            // Skipping empty results keeps a blank plain-text part out of the accumulator.
            if (String.IsNullOrEmpty(sanitizedText))
            {
                return;
            }

            messagePartAccumulator.Add(new WrappedOutboundPlainTextMessagePart(sanitizedText));
        }
    }
}
