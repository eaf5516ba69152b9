/*
 * Renders a group-link part for a toast notification, where only the group's display name is shown
 * and the identifier is left out.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class GroupLinkMessagePartToToastTextConverter : AbstractMessagePartConverter<GroupLinkMessagePart, string>
    {
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // No markup is added, so a link to a group named Team appears in the toast simply as
            // Team.
            messagePartAccumulator.Add(messagePart.GroupName);
        }
    }
}
