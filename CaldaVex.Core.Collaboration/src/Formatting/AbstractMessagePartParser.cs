using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;

using Message = CaldaVex.Core.Collaboration.Model.Messages.Message;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents a <see cref="IMessagePartParser"/> implementation which can use regular
    /// expressions to parse messages.
    /// </summary>
    public abstract class AbstractMessagePartParser : IMessagePartParser
    {
        private readonly Regex parserRegex;

        /// <summary>
        /// Initializes a new <see cref="AbstractMessagePartParser"/> instance with the
        /// specified <paramref name="pattern"/>.
        /// </summary>
        /// <param name="pattern">The regular expression pattern to parse with.</param>
        /// <param name="ignoreCase">
        /// True to indicate the regular expression should ignore case, otherwise false.
        /// </param>
        protected AbstractMessagePartParser(string pattern, bool ignoreCase = true)
        {
            AssertionHelper.NotNull(pattern, "pattern");

            var options = RegexOptions.Compiled;
            if (ignoreCase)
                options |= RegexOptions.IgnoreCase;

            // The pattern is wrapped in a group, so group 1 is always the whole match and any
            // groups in the pattern are numbered from 2.
            parserRegex = new Regex("(" + pattern + ")", options);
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

            var context = new ParserContext(messagePart.Text);
            // Matches arrive left to right. The text a match covers stays out of the output only
            // if Evaluate moves EndOfLastMatch past it, because the call below emits everything
            // from EndOfLastMatch to the end.
            foreach (Match match in parserRegex.Matches(context.Message))
            {
                Evaluate(match, context);
            }
            ProcessPreviousPlainText(context.Message.Length, context);
            // The result is always a new list of new parts, so ParsingMessageContentTransformer
            // counts even text without a match as parsed. Empty text gives an empty list.
            return context.Parts;
        }

        /// <summary>
        /// Evaluates the specified <paramref name="match"/>.
        /// </summary>
        /// <param name="match">The <see cref="Match"/> to evaluate.</param>
        /// <param name="context">The <see cref="ParserContext"/> in which to perform the evaluation.</param>
        protected abstract void Evaluate(Match match, ParserContext context);

        /// <summary>
        /// Processes any pending plain text that exists prior to the current match.
        /// </summary>
        /// <param name="newOffset">The new offset to mark as last processed.</param>
        /// <param name="context">The <see cref="ParserContext"/> object to
        /// read and write context information to. </param>
        protected static void ProcessPreviousPlainText(int newOffset, ParserContext context)
        {
            AssertionHelper.NotNull(context, "context");

            // newOffset must not be below EndOfLastMatch, or Substring throws. Example: for
            // "ab[x]cd", a match at 2 emits "ab"; with EndOfLastMatch then at 5, the final call
            // with 7 emits "cd". Equal offsets emit nothing.
            var untaggedText = context.Message.Substring(context.EndOfLastMatch, newOffset - context.EndOfLastMatch);
            if (!String.IsNullOrEmpty(untaggedText))
                context.Parts.Add(new PlainTextMessagePart(untaggedText));
        }
    }
}
