/*
 * Renders a GroupLinkMessagePart as an HTML anchor whose href is the group id and whose text is
 * the group name.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    public sealed class GroupLinkMessagePartToHtmlHyperlinkMessagePartConverter : AbstractMessagePartConverter<GroupLinkMessagePart, XNode>
    {
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Both values are escaped by XLinq when the element is serialized, so a group name
            // containing < or & stays text.
            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.GroupId), messagePart.GroupName));
        }
    }
}
