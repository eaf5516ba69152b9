using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using System;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.Html
{
    /// <summary>
    ///     An abstract base class for a <see cref="IMessagePartConverter{TOutMessagePart}"/> classes that convert
    ///     implementations of <see cref="IHtmlMessagePart"/> into another form.
    /// </summary>
    /// <typeparam name="THtmlMessagePart"> The type of <see cref="IHtmlMessagePart"/> to convert. </typeparam>
    /// <typeparam name="TOutMessagePart"> The type of <see cref="IMessagePart"/> that the instance can convert to. </typeparam>
    public abstract class AbstractHtmlMessagePartConverter<THtmlMessagePart, TOutMessagePart>
            : IMessagePartConverter<IHtmlMessagePart, TOutMessagePart>
        where THtmlMessagePart : IHtmlMessagePart
    {
        /// <summary>
        /// Type test only, so a subclass claims every part of type THtmlMessagePart and subtypes of
        /// it.
        /// </summary>
        public bool CanConvert(IHtmlMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            return messagePart is THtmlMessagePart;
        }

        public void Convert(IHtmlMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            // Guards the cast below. Passing a part of another type throws here rather than
            // raising an InvalidCastException.
            if (!this.CanConvert(messagePart)) throw new ArgumentException("Cannot convert HTML message part at it is not supported by this converter.");

            this.DoConvert((THtmlMessagePart)messagePart, messagePartAccumulator);
        }

        protected abstract void DoConvert(THtmlMessagePart messagePart, IMessagePartAccumulator<TOutMessagePart> messagePartAccumulator);
    }
}
