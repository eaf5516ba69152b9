/*
 * Renders a link to a user as an RTF hyperlink part built from the user's display name and user
 * ID.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    public sealed class UserLinkMessagePartToRtfHyperlinkMessagePartConverter : AbstractMessagePartConverter<UserLinkMessagePart, IRtfMessagePart>
    {
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));
            
            // Only these two fields are carried over, with the display name first and the user ID
            // second.
            messagePartAccumulator.Add(new RtfHyperlinkMessagePart(messagePart.DisplayName, messagePart.UserId));
        }
    }
}
