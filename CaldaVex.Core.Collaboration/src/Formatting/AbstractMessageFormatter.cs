/*
 * Turns an input message into an output message. A subclass supplies a builder and splits the
 * message into parts. Each part goes to the first converter that accepts it, and that converter
 * writes into the builder. The builder's accumulated Result is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public abstract class AbstractMessageFormatter<TMessageIn, TMessageInPart, TMessageOut, TMessageOutPart> :
        IMessageFormatter<TMessageIn, TMessageOut>
    {
        protected abstract IEnumerable<TMessageInPart> GetMessageParts(TMessageIn message);

        protected abstract IMessageBuilder<TMessageOutPart, TMessageOut> CreateBuilder(TMessageIn message);

        protected AbstractMessageFormatter(IEnumerable<IMessagePartConverter<TMessageInPart, TMessageOutPart>> converters)
        {
            AssertionHelper.NotNull(converters, "converters");

            Converters = converters;
        }

        protected IEnumerable<IMessagePartConverter<TMessageInPart, TMessageOutPart>> Converters
        {
            get;
            set;
        }

        public virtual TMessageOut Format(TMessageIn message)
        {
            AssertionHelper.NotNull(message, "message");

            // The builder is created before the parts are read, so every converter writes into
            // this one instance.
            var messageBuilder = this.CreateBuilder(message);

            var messageParts = this.GetMessageParts(message);

            foreach (var messagePart in messageParts)
            {
                // The first match wins, so the order of Converters decides which converter handles
                // a part that several converters accept.
                var converter = this.GetApplicableConverter(messagePart);

                // One part with no converter aborts the whole call, and whatever was already built
                // is discarded.
                if (converter == null)
                {
                    throw new ArgumentException(
                        $"Cannot format given message as there is no converter for unrecognized part '{messagePart}'.",
                        "message");
                }

                converter.Convert(messagePart, messageBuilder);
            }

            return messageBuilder.Result;
        }

        private IMessagePartConverter<TMessageInPart, TMessageOutPart> GetApplicableConverter(
            TMessageInPart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            // Converters is enumerated again for each part, so a lazy sequence is re-evaluated
            // every time.
            return this.Converters.FirstOrDefault(conv => conv.CanConvert(messagePart));
        }
    }
}
