/*
 * Converts an inbound hyperlink part into a hyperlink message part, copying the display text and
 * the link's string form.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class WrappedHyperLinkMessagePartToHyperlinkMessagePartConverter : AbstractWrappedMessagePartConverter<WrappedHyperLinkMessagePart, HyperlinkMessagePart>
    {
        protected override void Convert(WrappedHyperLinkMessagePart messagePart, IMessagePartAccumulator<HyperlinkMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // The link is stored as text through ToString, so the result holds a string and not a
            // URI object.
            messagePartAccumulator.Add(new HyperlinkMessagePart(messagePart.DisplayText, messagePart.HyperLink.ToString()));
        }
    }
}
