using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents the context in which a parsing operation occurs.
    /// </summary>
    public sealed class ParserContext
    {
        /// <summary>
        /// Initializes a new <see cref="ParserContext"/> object with the specified
        /// <paramref name="message"/>.
        /// </summary>
        /// <param name="message">The message to parse.</param>
        public ParserContext(string message)
        {
            AssertionHelper.NotNull(message, "message");

            Message = message;
            // Plain text is emitted starting from EndOfLastMatch, so starting at 0 keeps the text
            // before the first match in the output. Parts starts empty and parsers append to it.
            EndOfLastMatch = 0;
            Parts = new List<IMessagePart>();
        }

        /// <summary>
        /// Gets a reference to the message to be parsed.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Gets or sets the index pointing to the end of the last match.
        /// </summary>
        public int EndOfLastMatch { get; set; }

        /// <summary>
        /// Gets a reference to the sequence of parsed message parts.
        /// </summary>
        public IList<IMessagePart> Parts { get; private set; }
    }
}
