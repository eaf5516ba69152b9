/*
 * Renders a hyperlink part as an HTML anchor, with the part's URL as the href and its text as the
 * link label.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class HyperlinkMessagePartToTextConverter : AbstractMessagePartConverter<HyperlinkMessagePart, string>
    {
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Built as one string and added in a single call; for Url u and Text Docs the
            // accumulator receives <a href="u">Docs</a>.
            messagePartAccumulator.Add("<a href=\"" + messagePart.Url + "\">" + messagePart.Text + "</a>");
        }
    }
}
