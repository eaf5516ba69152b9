/*
 * Adapts a converter written for one concrete part type to the general converter interface over
 * IMessagePart. CanConvert tests the part's runtime type. The public Convert repeats that check
 * before it casts and calls the typed overload that a subclass implements.
 */
using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Model.Messages;


namespace CaldaVex.Core.Collaboration.Formatting
{
    public abstract class AbstractMessagePartConverter<TInMessagePart, TOutMessagePart> :
        IMessagePartConverter<IMessagePart, TOutMessagePart>
        where TInMessagePart : IMessagePart
    {
        protected abstract void Convert(
            TInMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator);

        /// <summary>
        /// Subclasses may narrow acceptance further, and the public Convert uses any override
        /// because it calls CanConvert.
        /// </summary>
        public virtual bool CanConvert(IMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            return messagePart is TInMessagePart;
        }

        public void Convert(IMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            if (!this.CanConvert(messagePart))
            {
                throw new ArgumentException(
                    "Cannot convert message part at it is not supported by this converter.");
            }

            // This cast relies on the CanConvert check above.
            this.Convert((TInMessagePart) messagePart, messagePartAccumulator);
        }
    }
}
