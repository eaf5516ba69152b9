using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IMessageBuilder{T,TResult}"/> which can accumulate
    /// a collection of <see cref="IMessagePart"/> instances.
    /// </summary>
    internal sealed class MessagePartBuilder : IMessageBuilder<IMessagePart, IEnumerable<IMessagePart>>
    {
        /// <summary>
        /// The message parts being accumulated.
        /// </summary>
        private readonly IList<IMessagePart> messageParts;

        /// <summary>
        /// Initializes a new <see cref="MessagePartBuilder"/> instance.
        /// </summary>
        public MessagePartBuilder()
        {
            messageParts = new List<IMessagePart>();
        }

        /// <summary>
        /// Gets the merged message part result.
        /// </summary>
        public IEnumerable<IMessagePart> Result
        {
            // The live list is returned, not a copy; parts added after Result is read also appear
            // in what the caller already holds.
            get { return messageParts; }
        }

        /// <summary>
        /// Adds the specified <paramref name="messagePart"/> to be part of the overall
        /// message under construction by this <see cref="IMessageBuilder{T,TResult}"/>.
        /// </summary>
        /// <param name="messagePart">
        /// The <see cref="IMessagePart"/> to add to the overall message under construction.
        /// </param>
        /// <returns>
        /// The original <see cref="IMessageBuilder{T,TResult}"/> instance. Intended for
        /// chaining <see cref="Add"/> calls.
        /// </returns>
        public IMessagePartAccumulator<IMessagePart> Add(IMessagePart messagePart)
        {
            // Null parts are rejected, so Result never contains null. Returning this instance
            // allows Add calls to be chained.
            AssertionHelper.NotNull(messagePart, "messagePart");

            messageParts.Add(messagePart);
            return this;
        }
    }
}
