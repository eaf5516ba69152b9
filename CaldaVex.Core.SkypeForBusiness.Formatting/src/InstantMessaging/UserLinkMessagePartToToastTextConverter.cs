using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     An implementation of <see cref="IMessagePartConverter{TOutMessagePart}"/> that converts <see cref="UserLinkMessagePart"/>s
    ///     into plain text that is suitable for displaying in a toast message.
    /// </summary>
    public sealed class UserLinkMessagePartToToastTextConverter : AbstractMessagePartConverter<UserLinkMessagePart, string>
    {
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Toasts show only the display name. The link target is dropped.
            messagePartAccumulator.Add(messagePart.DisplayName);
        }
    }
}
