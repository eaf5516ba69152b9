/*
 * Renders a user link as an XML <a> element whose href is the user ID and whose text is the
 * display name, adding that element to the accumulator.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class UserLinkMessagePartToHtmlHyperlinkMessagePartConverter
        : AbstractMessagePartConverter<UserLinkMessagePart, XNode>
    {
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // LINQ to XML escapes the attribute value and text when the element is serialized, so
            // no manual HTML encoding is done here.
            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.UserId), messagePart.DisplayName));
        }
    }
}
