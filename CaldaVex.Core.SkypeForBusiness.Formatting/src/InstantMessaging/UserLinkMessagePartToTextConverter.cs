/*
 * Writes a user link back out as an HTML anchor string, in the same shape
 * UserLinkMessagePartParser recognizes, with the user ID and display name HTML-encoded.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Net;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    /// <summary>
    ///     An implementation of <see cref="IMessagePartConverter{TOutMessagePart}"/> that converts <see cref="UserLinkMessagePart"/>s
    ///     into formatted text.
    /// </summary>
    public sealed class UserLinkMessagePartToTextConverter : AbstractMessagePartConverter<UserLinkMessagePart, string>
    {
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Encoding keeps quotes, < and & in the values from breaking the markup; a display
            // name A&B is written as A&amp;B. The five pieces are appended in order through the
            // fluent accumulator.
            messagePartAccumulator.Add("<a href=\"")
                                  .Add(WebUtility.HtmlEncode(messagePart.UserId))
                                  .Add("\">")
                                  .Add(WebUtility.HtmlEncode(messagePart.DisplayName))
                                  .Add("</a>");
        }
    }
}
