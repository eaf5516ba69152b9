/*
 * Turns a group link into an RTF hyperlink whose visible text is the group name and whose target
 * is the group ID.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class GroupLinkMessagePartToRtfHyperlinkMessagePartConverter : AbstractMessagePartConverter<GroupLinkMessagePart, IRtfMessagePart>
    {
        protected override void Convert(GroupLinkMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The ID fills the same argument position that a hyperlink's Url fills in the sibling
            // converter, and it is passed unchanged.
            messagePartAccumulator.Add(new RtfHyperlinkMessagePart(messagePart.GroupName, messagePart.GroupId));
        }
    }
}
