/*
 * Renders a UserLinkMessagePart for conversation history as an HTML anchor pointing at the user.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using System.Xml.Linq;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class UserLinkMessagePartToHtmlHyperlinkConverter : AbstractMessagePartConverter<UserLinkMessagePart, XNode>
    {
        protected override void Convert(UserLinkMessagePart messagePart, IMessagePartAccumulator<XNode> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The user id becomes the href and the display name the link text; for example, id
            // "u1" and name "Ann" give <a href="u1">Ann</a>.
            messagePartAccumulator.Add(new XElement("a", new XAttribute("href", messagePart.UserId), messagePart.DisplayName));
        }
    }

}
