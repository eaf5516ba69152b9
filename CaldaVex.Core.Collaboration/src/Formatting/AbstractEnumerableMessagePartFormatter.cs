using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Abstract base class for <see cref="AbstractMessageFormatter{TMessageIn,TMessageInPart,TMessageOut,TMessageOutPart}"/> implementations
    /// which can format enumerable message content with an enumerable of message parts.
    /// </summary>
    public abstract class AbstractEnumerableMessagePartFormatter<TMessageIn, TMessageInPart, TMessageOut, TMessageOutPart> :
        AbstractMessageFormatter<TMessageIn, TMessageInPart, TMessageOut, TMessageOutPart>
        where TMessageIn : IEnumerable<TMessageInPart>
    {
        private readonly IMessageBuilderFactory<TMessageOutPart, TMessageOut> builderFactory;

        /// <summary>
        /// Initializes a new <see cref="AbstractEnumerableMessagePartFormatter{TMessageIn,TMessageInPart,TMessageOut,TMessageOutPart}"/> instance with the specified
        /// <paramref name="converters"/>.
        /// </summary>
        /// <param name="converters">The collection of available message part converters.</param>
        /// <param name="builderFactory">The <see cref="IMessageBuilderFactory{T,TResult}"/> instance responsible
        /// for creating new <see cref="IMessageBuilder{T,TResult}"/> instances.</param>
        protected AbstractEnumerableMessagePartFormatter(IEnumerable<IMessagePartConverter<TMessageInPart, TMessageOutPart>> converters,
            IMessageBuilderFactory<TMessageOutPart, TMessageOut> builderFactory)
            : base(converters)
        {
            AssertionHelper.NotNull(converters, "converters");

            this.builderFactory = builderFactory;
        }

        /// <summary>
        /// Gets the sequence of message parts from the original message content.
        /// </summary>
        /// <param name="message">The message content to get the parts from.</param>
        /// <returns>The sequence of message parts from the original message content.</returns>
        protected override IEnumerable<TMessageInPart> GetMessageParts(TMessageIn message)
        {
            // The message is itself the part sequence and is returned without copying. A
            // value-type message never fails the check.
            AssertionHelper.NotNull(message, "message");

            return message;
        }

        /// <summary>
        /// Creates a new <see cref="IMessageBuilder{T,TResult}"/> to use when building the
        /// output message content.
        /// </summary>
        /// <param name="message">The original message content being formatted.</param>
        /// <returns>The new <see cref="IMessageBuilder{T,TResult}"/> instance.</returns>
        protected override IMessageBuilder<TMessageOutPart, TMessageOut> CreateBuilder(TMessageIn message)
        {
            AssertionHelper.NotNull(message, "message");

            // The message is only checked here, not used. Every call gets its builder from the
            // factory, and with MessagePartBuilderFactory that is a new builder each time, so
            // separate formatting runs never share accumulated parts.
            return builderFactory.GetBuilder();
        }
    }
}
