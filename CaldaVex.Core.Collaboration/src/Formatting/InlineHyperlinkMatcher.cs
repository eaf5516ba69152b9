using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Represents an <see cref="IStringMatcher{T}"/> which can match inline hyperlinks.
    /// </summary>
    public sealed class InlineHyperlinkMatcher : IStringMatcher<string>
    {
        /// <summary>
        /// Regular expression to match website links.
        /// </summary>
        /// <remarks>
        /// Matches anything that looks like a URL, starting either with a protocol of
        /// 3 to 7 characters followed by :// or with www.
        /// </remarks>
        private static readonly Regex UrlRegex =
            new Regex(@"\b([a-z-]{3,7}:\/\/|www\.)\S+", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private static readonly char[] UnlikelyEndingCharacters = new[]
        {
            '?', '.', ',', '>', ':', ';', '+', '=', '{', '}', '"', '\'', '!'
        };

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

            Match match = UrlRegex.Match(input);
            if (!match.Success)
                return null;

            string trimmed = TrimUnlikelyEndingCharacters(match.Value);
            trimmed = TrimMatchingBrackets(input, trimmed, match.Index);
            trimmed = TrimUnlikelyEndingCharacters(trimmed);

            // Only the end is ever trimmed, so the index stays the same and the trimmed characters
            // remain in the following plain text.
            return new MatchResult<string>(trimmed, match.Index, trimmed.Length);
        }

        private static string TrimUnlikelyEndingCharacters(string url)
        {
            AssertionHelper.NotNull(url, "url");

            return url.TrimEnd(UnlikelyEndingCharacters);
        }

        private static string TrimMatchingBrackets(string text, string url, int index)
        {
            AssertionHelper.NotNull(text, "text");
            AssertionHelper.NotNull(url, "url");

            while (url[url.Length - 1].Equals(')') && index > 0 && text[index - 1].Equals('('))
            {
                url = url.Remove(url.Length - 1);
                index--;
            }
            return url;
        }
    }
}
