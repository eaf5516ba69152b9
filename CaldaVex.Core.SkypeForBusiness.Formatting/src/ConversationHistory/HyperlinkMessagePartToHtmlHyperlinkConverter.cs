/*
 * Renders a HyperlinkMessagePart for conversation history as an HTML anchor.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class HyperlinkMessagePartToHtmlHyperlinkConverter : AbstractMessagePartConverter<HyperlinkMessagePart, XNode>
    {
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.Url), messagePart.Text));
        }
    }

}
