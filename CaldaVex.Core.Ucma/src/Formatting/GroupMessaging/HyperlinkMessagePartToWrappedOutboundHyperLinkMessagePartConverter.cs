/*
 * Turns a hyperlink part into an outbound part after sanitizing both its URL and its text. Links
 * that lack either value are dropped. Absolute, well-formed URLs become a real hyperlink part, and
 * any other URL is sent as plain text written as anchor markup.
 */
using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class HyperlinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter
        : AbstractMessagePartConverter<HyperlinkMessagePart, IWrappedOutboundMessagePart>
    {
        private readonly ISanitizationStrategy sanitizationStrategy;

        public HyperlinkMessagePartToWrappedOutboundHyperLinkMessagePartConverter(ISanitizationStrategy sanitizationStrategy)
        {
            AssertionHelper.NotNull(sanitizationStrategy, "sanitizationStrategy");

            this.sanitizationStrategy = sanitizationStrategy;
        }

        protected override void Convert(
            HyperlinkMessagePart messagePart, IMessagePartAccumulator<IWrappedOutboundMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            string sanitizedUrl = sanitizationStrategy.Sanitize(messagePart.Url);
            string sanitizedText = sanitizationStrategy.Sanitize(messagePart.Text);

            // Both values must survive sanitizing; if either is null or empty, nothing is added
            // for this part.
            if (string.IsNullOrEmpty(sanitizedUrl) || string.IsNullOrEmpty(sanitizedText))
            {
                return;
            }

            // A relative or malformed URL can't be turned into a Uri, so it is kept as text
            // instead. For example, URL "/docs/a" with text "Docs" becomes the plain text <a
            // href="/docs/a">Docs</a>.
            if (!Uri.IsWellFormedUriString(sanitizedUrl, UriKind.Absolute))
            {
                messagePartAccumulator.Add(new WrappedOutboundPlainTextMessagePart($"<a href=\"{sanitizedUrl}\">{sanitizedText}</a>"));
                return;
            }

            // This Uri constructor can't fail here, because the absolute well-formed check above
            // has already passed.
            messagePartAccumulator.Add(new WrappedOutboundHyperLinkMessagePart(sanitizedText, new Uri(sanitizedUrl)));
        }
    }
}
