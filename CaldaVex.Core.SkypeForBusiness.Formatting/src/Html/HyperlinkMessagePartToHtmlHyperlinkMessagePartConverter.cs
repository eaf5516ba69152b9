/*
 * Renders a HyperlinkMessagePart as an HTML anchor whose href is the part's Url and whose text is
 * its Text.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class HyperlinkMessagePartToHtmlHyperlinkMessagePartConverter : AbstractMessagePartConverter<HyperlinkMessagePart, XNode>
    {
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // XLinq escapes the Url when writing the attribute, so characters such as & or quotes
            // stay part of the href value.
            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.Url), messagePart.Text));
        }
    }
}
