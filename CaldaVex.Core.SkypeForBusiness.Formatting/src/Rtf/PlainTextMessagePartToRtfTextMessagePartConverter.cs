/*
 * Copies a plain-text part's text unchanged into an RTF text part, one output part per input part;
 * no escaping or other change to the text happens here.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public sealed class PlainTextMessagePartToRtfTextMessagePartConverter : AbstractMessagePartConverter<PlainTextMessagePart, IRtfMessagePart>
    {
        protected override void Convert(PlainTextMessagePart messagePart, IMessagePartAccumulator<IRtfMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            messagePartAccumulator.Add(new RtfTextMessagePart(messagePart.Text));
        }
    }
}
