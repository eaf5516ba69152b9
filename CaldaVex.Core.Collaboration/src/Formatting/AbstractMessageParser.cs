using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents a <see cref="IMessagePartParser"/> which can chain parsing through other
    /// parsers.  This composite pattern ensures parsing can continue even after a matching
    /// <see cref="IMessagePartParser"/> has been found.
    /// </summary>
    public abstract class AbstractMessageParser : IMessagePartParser
    {
        private readonly IEnumerable<IMessagePartParser> messagePartParsers;

        /// <summary>
        /// Initializes a new <see cref="AbstractMessageParser"/> instance with the
        /// specified <paramref name="messagePartParsers"/>.
        /// </summary>
        /// <param name="messagePartParsers">The sequence of <see cref="IMessagePartParser"/>
        /// instances to use when parsing newly created
        /// <see cref="PlainTextMessagePart"/>s.</param>
        protected AbstractMessageParser(IEnumerable<IMessagePartParser> messagePartParsers)
        {
            AssertionHelper.NotNull(messagePartParsers, "messagePartParsers");

            this.messagePartParsers = messagePartParsers;
        }

        /// <summary>
        /// Parses the specified <paramref name="messagePart"/> and returns the newly created
        /// message parts.
        /// </summary>
        /// <param name="messagePart">The message part to parse.</param>
        /// <returns>The parsed <see cref="IMessagePart"/>s.</returns>
        public IEnumerable<IMessagePart> Parse(PlainTextMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, "messagePart");

            var parsedParts = new List<IMessagePart> { messagePart };
            // Parsers run in sequence order, and each one sees only the plain text parts left by
            // earlier ones. Parts already produced are never parsed again, so the order decides
            // which parser claims overlapping text.
            foreach (IMessagePartParser parser in messagePartParsers)
            {
                // The list is copied because it changes inside the loop; each plain part is
                // replaced in place by its parsed output. If no parser changes anything, the list
                // still holds the original part instance.
                foreach (PlainTextMessagePart plainTextPart in parsedParts.OfType<PlainTextMessagePart>().ToList())
                {
                    int index = parsedParts.IndexOf(plainTextPart);
                    parsedParts.Remove(plainTextPart);
                    parsedParts.InsertRange(index, parser.Parse(plainTextPart));
                }
            }
            return parsedParts;
        }
    }
}
