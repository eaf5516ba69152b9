/*
 * Renders a PlainTextMessagePart for conversation history as a span holding its text.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class PlainTextMessagePartToHtmlTextConverter : AbstractMessagePartConverter<PlainTextMessagePart, XNode>
    {
        protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The text goes in as element content, so XLinq escapes characters such as < and & on
            // output; newlines are kept as text, unlike in the Html plain-text converter.
            messagePartAccumulator.Add(new XElement("span", messagePart.Text));
        }
    }
}
