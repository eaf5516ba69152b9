/*
 * Renders a group-link part back into an HTML anchor whose href is the group identifier and whose
 * text is the group name, the same anchor shape the group-link parser matches.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class GroupLinkMessagePartToTextConverter : AbstractMessagePartConverter<GroupLinkMessagePart, string>
    {
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            messagePartAccumulator
                .Add("<a href=\"")
                .Add(messagePart.GroupId)
                .Add("\">")
                .Add(messagePart.GroupName)
                .Add("</a>");
        }
    }
}
