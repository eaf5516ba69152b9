/*
 * Turns a plain-text message part into a wrapped outbound plain-text part for the group chat
 * server. The text is sanitized first, then its new lines are normalized, and the part is dropped
 * if either step leaves nothing. Parts are added to the caller's accumulator rather than returned,
 * so a dropped part just adds nothing. The sanitizer and normalizer are injected and kept for the
 * life of the converter.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    /// <summary>
    /// Handles only PlainTextMessagePart input and emits at most one
    /// WrappedOutboundPlainTextMessagePart per call.
    /// </summary>
    internal sealed class PlainTextMessagePartToWrappedOutboundPlainTextMessagePartConverter : AbstractMessagePartConverter<PlainTextMessagePart, IWrappedOutboundMessagePart>
    {
        private readonly ISanitizationStrategy sanitizationStrategy;
        private readonly INewLineNormalizer    newLineNormalizer;

        /// <summary>
        /// Both collaborators are checked with AssertionHelper before being stored, and every
        /// Convert call uses them.
        /// </summary>
        public PlainTextMessagePartToWrappedOutboundPlainTextMessagePartConverter(ISanitizationStrategy sanitizationStrategy, INewLineNormalizer newLineNormalizer)
        {
            AssertionHelper.NotNull(sanitizationStrategy, nameof(sanitizationStrategy));
            AssertionHelper.NotNull(newLineNormalizer, nameof(newLineNormalizer));

            this.sanitizationStrategy = sanitizationStrategy;
            this.newLineNormalizer    = newLineNormalizer;
        }

        protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // NOTE: It's very important we sanitize unicode control characters (and other invalid XML characters) BEFORE we perform new line normalization as some normalization strategies can introduce them
            var sanitizedText = this.sanitizationStrategy.Sanitize(messagePart.Text);

            // If sanitization strips every character, for example text made only of control
            // characters, the normalizer is never called and no part is added.
            if (string.IsNullOrEmpty(sanitizedText))
            {
                return;
            }

            var newlineNormalizedText = this.newLineNormalizer.NormalizeNewLines(sanitizedText);

            // Checked again because normalization works on the sanitized text and its result is
            // what gets sent.
            if (string.IsNullOrEmpty(newlineNormalizedText))
            {
                return;
            }

            // The emitted part carries the text after both steps, not the original
            // messagePart.Text.
            messagePartAccumulator.Add(new WrappedOutboundPlainTextMessagePart(newlineNormalizedText));
        }
    }
}
