/*
 * Renders a hyperlink part for a toast notification as its bare URL, dropping the link text and
 * all markup.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.InstantMessaging
{
    public sealed class HyperlinkMessagePartToToastTextConverter : AbstractMessagePartConverter<HyperlinkMessagePart, string>
    {
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<string> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Only the URL is added. The part's Text is not used here, unlike in the full-text
            // hyperlink converter.
            messagePartAccumulator.Add(messagePart.Url);
        }
    }
}
