/*
 * Converts each RTF text part into a plain text part that carries the same text over unchanged.
 */
namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Runtime;

    public sealed class RtfTextMessagePartToPlainTextMessagePartConverter : AbstractRtfMessagePartConverter<RtfTextMessagePart, IMessagePart>
    {
        protected override void DoConvert(RtfTextMessagePart messagePart, IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Exactly one output part is added for each input part, even when the text is empty.
            // The text is not split or parsed.
            messagePartAccumulator.Add(new PlainTextMessagePart(messagePart.Text));
        }
    }
}
