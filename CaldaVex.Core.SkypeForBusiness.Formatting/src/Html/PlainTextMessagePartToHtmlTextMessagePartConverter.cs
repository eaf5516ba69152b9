/*
 * Renders a PlainTextMessagePart as HTML nodes. Each newline found by the injected matcher becomes
 * a br element, and each non-empty stretch of text between newlines becomes a span. Convert
 * repeatedly takes the first match, emits the text before it and a br, and then continues on the
 * rest of the text. The two static helpers do all the emitting.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class PlainTextMessagePartToHtmlTextMessagePartConverter : AbstractMessagePartConverter<PlainTextMessagePart, XNode>
    {
        readonly IStringMatcher<string> newLineMatcher;

        public PlainTextMessagePartToHtmlTextMessagePartConverter(IStringMatcher<string> newLineMatcher)
        {
            AssertionHelper.NotNull(newLineMatcher, nameof(newLineMatcher));

            this.newLineMatcher = newLineMatcher;
        }

        protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            string message = messagePart.Text;

            // Only the first match is used here; the loop below runs the matcher again on whatever
            // text remains.
            var foundNewLine = newLineMatcher.GetFirstMatch(message);

            // The message part is entirely the found newline
            if (foundNewLine != null && foundNewLine.Length == message.Length)
            {
                AccumulateNewLine(messagePartAccumulator);

                return;
            }

            // Example: for "ab", then a newline, then "cd", with the newline matched at index 2,
            // the loop emits span "ab" and a br, and the final step emits span "cd". Two newlines
            // in a row give two br elements with no empty span between them.
            while (foundNewLine != null)
            {
                AccumulateText(
                    message.Substring(0, foundNewLine.Index),
                    messagePartAccumulator);
                AccumulateNewLine(messagePartAccumulator);
                // Drops the text up to and including the matched newline, so the next search
                // starts just after it.
                message = message.Substring(foundNewLine.Index + foundNewLine.Length);
                foundNewLine = newLineMatcher.GetFirstMatch(message);
            }

            // Emits whatever follows the last newline, or the whole text when no newline was
            // found.
            AccumulateText(message, messagePartAccumulator);
        }

        static void AccumulateText(string text, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(text, nameof(text));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Empty segments, such as the text before a leading newline or a wholly empty message,
            // add no node.
            if (!string.IsNullOrEmpty(text))
            {
                messagePartAccumulator.Add(new XElement("span", text));
            }
        }

        static void AccumulateNewLine(IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Giving the element empty-string content makes XLinq write <br></br> rather than a
            // self-closing <br />.
            messagePartAccumulator.Add(new XElement("br", string.Empty));
        }
    }

}
