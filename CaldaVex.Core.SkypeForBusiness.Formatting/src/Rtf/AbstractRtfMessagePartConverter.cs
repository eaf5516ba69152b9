/*
 * Base for converters that take RTF message parts: it accepts any IRtfMessagePart, claims only
 * those of type TRtfMessagePart, and hands matching parts to the subclass's DoConvert, which
 * writes its output into the accumulator.
 */
using System;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Rtf
{
    public abstract class AbstractRtfMessagePartConverter<TRtfMessagePart, TOutMessagePart> : IMessagePartConverter<IRtfMessagePart, TOutMessagePart>
        where TRtfMessagePart : IRtfMessagePart
    {
        protected abstract void DoConvert(TRtfMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator);

        public bool CanConvert(IRtfMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            return messagePart is TRtfMessagePart;
        }

        public void Convert(IRtfMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));
            AssertionHelper.NotNull(messagePartAccumulator, nameof(messagePartAccumulator));

            // Convert repeats the type test, so a caller that skips CanConvert gets an
            // ArgumentException instead of an invalid cast below.
            if(!CanConvert(messagePart))
            {
                throw new ArgumentException("Cannot convert RTF message part at it is not supported by this converter.");
            }

            DoConvert((TRtfMessagePart)messagePart, messagePartAccumulator);
        }
    }
}
