/*
 * Collects converted output parts in insertion order and returns them as a sequence.
 * MessageContentToHtmlFormatter creates a new one for each message, so parts from different
 * messages never mix.
 */
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Common.Runtime;
using System.Collections.Generic;

namespace CaldaVex.Core.SkypeForBusiness.Formatting.ConversationHistory
{
    public sealed class EnumerableMessageBuilder<TMessageOutPart> : IMessageBuilder<TMessageOutPart, IEnumerable<TMessageOutPart>>
        where TMessageOutPart : class
    {
        readonly List<TMessageOutPart> accumulatedMessageParts;

        public EnumerableMessageBuilder()
        {
            accumulatedMessageParts = new List<TMessageOutPart>();
        }

        public IMessagePartAccumulator<TMessageOutPart> Add(TMessageOutPart messagePart)
        {
            // Null parts are refused here before they reach the list.
            AssertionHelper.NotNull(messagePart, nameof(messagePart));

            accumulatedMessageParts.Add(messagePart);

            // Returning the builder itself lets callers chain Add calls.
            return this;
        }

        /// <summary>
        /// Exposes the backing list itself rather than a copy, so parts added after Result is read
        /// also appear in a sequence already handed out.
        /// </summary>
        public IEnumerable<TMessageOutPart> Result => accumulatedMessageParts;
    }

}
