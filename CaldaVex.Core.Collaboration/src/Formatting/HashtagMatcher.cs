using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to match all hashtags in a <see cref="System.String" />
    /// </summary>
    public sealed class HashtagMatcher : IStringMatcher<string>
    {
        public static string HashtagPattern
        {
            // The lookbehind requires the start of the text or a character other than a letter,
            // digit, &, / or =, so "a#b", "&#tag" and "page/#x" are not hashtags.
            get { return @"((?<=(^|[^\p{L}0-9&/=])))(?<TheHashTag>(#|\uFF03)([\p{L}\p{M}0-9_]+))"; }
        }

        private readonly Regex hashTagRegex =
            new Regex(HashtagPattern,
            RegexOptions.Compiled);

        /// <summary>
        /// Finds the first match in the specified <paramref name="input" /> string using the provided
        /// regular expression.
        /// </summary>
        /// <param name="input">The string to find the match in.</param>
        /// <returns>
        /// A <see cref="MatchResult{T}" /> if a match was found. Otherwise returns null.
        /// </returns>
        public MatchResult<string> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, "input");

            Match match = hashTagRegex.Match(input);
            if (!match.Success)
                return null;

            int index = match.Index;
            // TheHashTag is the hash character plus the tag. The lookbehind consumes nothing, so
            // Index points at the hash character.
            return new MatchResult<string>(match.Groups["TheHashTag"].Value, index, match.Length);
        }
    }
}
