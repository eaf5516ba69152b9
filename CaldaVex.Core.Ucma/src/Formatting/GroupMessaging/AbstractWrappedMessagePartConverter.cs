/*
 * Lets a converter written for one concrete wrapped part type serve as a converter over any
 * IWrappedMessagePart. CanConvert is the type test a caller uses to pick a converter. The public
 * Convert checks the type again, casts, and passes the part to the subclass's typed Convert.
 */
using System;

using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    public abstract class AbstractWrappedMessagePartConverter<TInMessagePart, TOutMessagePart>
        : IMessagePartConverter<IWrappedMessagePart, TOutMessagePart>
        where TInMessagePart : IWrappedMessagePart
    {
        /// <summary>
        /// Subclasses add zero or more output parts to the accumulator for one input part of their
        /// own type.
        /// </summary>
        protected abstract void Convert(TInMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator);

        public bool CanConvert(IWrappedMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            return messagePart is TInMessagePart;
        }

        public void Convert(IWrappedMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");
            // A part that would make CanConvert return false fails here, before the cast below can
            // throw.
            AssertionHelper.OfType(messagePart, typeof(TInMessagePart), "messagePart");

            Convert((TInMessagePart)messagePart, messagePartAccumulator);
        }
    }
}
