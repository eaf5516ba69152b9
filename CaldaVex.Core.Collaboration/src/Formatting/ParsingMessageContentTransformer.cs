using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Transforms an instance of <see cref="T:MessageContent"/> converting all plain text
    /// instances of <see cref="PlainTextMessagePart"/> into more appropriate instances
    /// of <see cref="IMessagePart"/> implementations by applying all available
    /// <see cref="IMessagePartParser"/> instances.
    /// </summary>
    public sealed class ParsingMessageContentTransformer : AbstractMessageContentTransformer
    {
        private readonly IMessagePartParser messagePartParser;

        /// <summary>
        /// Initializes a new <see cref="T:ParsingMessageContentTransformer"/> instance using the specified
        /// <paramref name="messagePartParser" />.
        /// </summary>
        /// <param name="messagePartParser">The <see cref="IMessagePartParser" /> instance
        /// to use when parsing message parts.</param>
        public ParsingMessageContentTransformer(IMessagePartParser messagePartParser)
        {
            AssertionHelper.NotNull(messagePartParser, "messagePartParser");

            this.messagePartParser = messagePartParser;
        }

        /// <summary>
        /// Transforms the specified <paramref name="messageParts" />.
        /// </summary>
        /// <param name="messageParts">The sequence of <see cref="IMessagePart" />s to transform.</param>
        /// <returns>The transformed sequence of <see cref="IMessagePart" />s.</returns>
        protected override IEnumerable<IMessagePart> Transform(IEnumerable<IMessagePart> messageParts)
        {
            AssertionHelper.NotNull(messageParts, "messageParts");

            var builder = new MessagePartBuilder();
            // The builder is filled from the first part onward, but its contents are used only if
            // some part was actually parsed.
            bool anyPartsParsed = false;
            foreach (IMessagePart messagePart in messageParts)
            {
                if (TryParseMessagePart(messagePart, builder))
                    anyPartsParsed = true;
                else 
                    builder.Add(messagePart);
            }
            // The original sequence instance is returned when nothing was parsed, so
            // AbstractMessageContentTransformer keeps the existing content and, through it, the
            // existing message.
            return anyPartsParsed ? builder.Result : messageParts;
        }

        private bool TryParseMessagePart(IMessagePart messagePart,
            IMessagePartAccumulator<IMessagePart> messagePartAccumulator)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");
            AssertionHelper.NotNull(messagePartAccumulator, "messagePartAccumulator");

            var plainTextMessagePart = messagePart as PlainTextMessagePart;
            // Parts that are not plain text return false and are copied unchanged by the caller.
            if (plainTextMessagePart == null)
                return false;
            var parsedParts = messagePartParser.Parse(plainTextMessagePart).ToList();
            // A single result that is the input instance itself means the parser found nothing.
            // Any other result, even a new part with the same text, replaces the original.
            if ((parsedParts.Count == 1) && ReferenceEquals(parsedParts[0], plainTextMessagePart))
                return false;
            foreach (IMessagePart parsedPart in parsedParts)
            {
                messagePartAccumulator.Add(parsedPart);
            }
            return true;
        }
    }
}
