using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an implementation of <see cref="IMessagePartParser"/> which can parse
    /// text message parts with the specified <see cref="IStringMatcher{T}"/> and
    /// <see cref="IMatchProcessor{T}"/> instances.
    /// </summary>
    /// <typeparam name="TMatch">The type to return from the match processor.</typeparam>
    public sealed class MatcherBasedMessagePartParser<TMatch> : IMessagePartParser
    {
        private readonly IStringMatcher<TMatch> stringMatcher;
        private readonly IMatchProcessor<TMatch> matchProcessor;

        /// <summary>
        /// Initializes a new <see cref="MatcherBasedMessagePartParser{T}"/> instance with
        /// the specified <paramref name="stringMatcher" /> and
        /// <paramref name="matchProcessor" />.
        /// </summary>
        /// <param name="stringMatcher">
        /// The <see cref="IStringMatcher{T}" /> to use when finding matches. 
        /// </param>
        /// <param name="matchProcessor">
        /// The <see cref="IMatchProcessor{T}" /> to use when processing matches.
        /// </param>
        public MatcherBasedMessagePartParser(IStringMatcher<TMatch> stringMatcher,
            IMatchProcessor<TMatch> matchProcessor)
        {
            AssertionHelper.NotNull(stringMatcher, "stringMatcher");
            AssertionHelper.NotNull(matchProcessor, "matchProcessor");

            this.stringMatcher = stringMatcher;
            this.matchProcessor = matchProcessor;
        }

        /// <summary>
        /// Parses the specified plain text message part.
        /// </summary>
        /// <param name="messagePart">
        /// The <see cref="PlainTextMessagePart" /> to parse.
        /// </param>
        /// <returns>
        /// A sequence of <see cref="IMessagePart" /> instances from parsing the specified
        /// <paramref name="messagePart" />.
        /// </returns>
        public IEnumerable<IMessagePart> Parse(PlainTextMessagePart messagePart)
        {
            // This is an iterator, so this check and all matching run only when the result is
            // enumerated, not when Parse is called.
            AssertionHelper.NotNull(messagePart, "messagePart");

            string unmatchedText = messagePart.Text;
            MatchResult<TMatch> matchResult = stringMatcher.GetFirstMatch(unmatchedText);
            // With no match, the same part instance is returned alone;
            // ParsingMessageContentTransformer relies on that reference to see that nothing was
            // parsed.
            if (matchResult == null)
            {
                yield return messagePart;
                yield break;
            }

            // Each pass emits the text before the match, then the processed match, then continues
            // after it. Example with HashtagMatcher: "a #b c" gives "a ", a hashtag part for "#b",
            // then " c". A matcher must consume text: a match with index and length both zero
            // leaves the remaining text unchanged.
            while ((unmatchedText.Length > 0) && (matchResult != null))
            {
                // Return the unmatched text from before the match.
                if (matchResult.Index > 0)
                    yield return new PlainTextMessagePart(unmatchedText.Substring(0, matchResult.Index));

                foreach (var messagePartFromMatch in matchProcessor.ProcessMatch(matchResult.Match))
                {
                    yield return messagePartFromMatch;
                }

                unmatchedText = unmatchedText.Substring(matchResult.Index + matchResult.Length);
                matchResult = stringMatcher.GetFirstMatch(unmatchedText);
            }

            if (unmatchedText.Length > 0)
                yield return new PlainTextMessagePart(unmatchedText);
        }
    }
}
