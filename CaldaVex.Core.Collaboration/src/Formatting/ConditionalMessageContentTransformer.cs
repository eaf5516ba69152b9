using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides an implementation of <see cref="IMessageContentTransformer"/> which can perform
    /// transformation on <see cref="IMessageContent"/> depending on whether an
    /// <see cref="IMessagePartConverter{TIn,TOut}"/> instance is available to convert a
    /// particular message part type.
    /// </summary>
    public sealed class ConditionalMessageContentTransformer : AbstractMessageContentTransformer
    {
        /// <summary>
        /// The collection of all <see cref="IMessagePartConverter{TIn,TOut}"/> instances that can
        /// be used to perform content transformation.
        /// </summary>
        private readonly IEnumerable<IMessagePartConverter<IMessagePart, IMessagePart>>
            messagePartConverters;

        /// <summary>
        /// Initializes a new <see cref="ConditionalMessageContentTransformer"/> instance with the
        /// specified collection of <paramref name="messagePartConverters"/>.
        /// </summary>
        /// <param name="messagePartConverters">The collection of
        /// <see cref="IMessagePartConverter{TIn,TOut}"/> instances that can be used to perform
        /// content transformation.</param>
        public ConditionalMessageContentTransformer(
            IEnumerable<IMessagePartConverter<IMessagePart, IMessagePart>> messagePartConverters)
        {
            AssertionHelper.NotNull(messagePartConverters, "messagePartConverters");

            this.messagePartConverters = messagePartConverters;
        }

        /// <summary>
        /// Transforms the specified <paramref name="messageParts"/>.
        /// </summary>
        /// <param name="messageParts">The sequence of <see cref="IMessagePart"/>s to transform.</param>
        /// <returns>The transformed sequence of <see cref="IMessagePart"/>s.</returns>
        protected override IEnumerable<IMessagePart> Transform(IEnumerable<IMessagePart> messageParts)
        {
            AssertionHelper.NotNull(messageParts, "messageParts");

            // When no converter accepts any part, the input sequence itself is returned so callers
            // can detect "no change" by reference. The sequence is enumerated again below, so it
            // must support being enumerated more than once.
            if (!messageParts.Any(messagePart =>
                messagePartConverters.Any(converter => converter.CanConvert(messagePart))))
                return messageParts;

            var builder = new MessagePartBuilder();
            foreach (IMessagePart messagePart in messageParts)
            {
                // The first converter that accepts a part wins, so the order of the converters
                // sets their priority. The converter writes its output into the builder at that
                // position; parts no converter accepts are copied in their original place.
                var converter = messagePartConverters.FirstOrDefault(c => c.CanConvert(messagePart));
                if (converter != null)
                    converter.Convert(messagePart, builder);
                else
                    builder.Add(messagePart);
            }
            return builder.Result;
        }
    }
}
