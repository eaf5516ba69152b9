/*
 * Copies a hyperlink part's text and URL one-to-one into an RTF hyperlink part; no normalization
 * happens here, so any URL cleanup has to happen earlier, as in FormattedHyperlinkMatchProcessor.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class HyperlinkMessagePartToRtfHyperlinkMessagePartConverter : AbstractMessagePartConverter<HyperlinkMessagePart, IRtfMessagePart>
    {
        protected override void Convert(HyperlinkMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            messagePartAccumulator.Add(new RtfHyperlinkMessagePart(messagePart.Text, messagePart.Url));
        }
    }
}
