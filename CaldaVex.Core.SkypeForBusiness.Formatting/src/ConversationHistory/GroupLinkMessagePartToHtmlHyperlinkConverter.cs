/*
 * Renders a GroupLinkMessagePart for conversation history as an HTML anchor pointing at the group.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class GroupLinkMessagePartToHtmlHyperlinkConverter : AbstractMessagePartConverter<GroupLinkMessagePart, XNode>
    {
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The group id becomes the href and the group name the visible text; for example, id
            // "g1" and name "Team" give <a href="g1">Team</a>, and XLinq escapes both values.
            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.GroupId), messagePart.GroupName));
        }
    }

}
