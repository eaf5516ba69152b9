/*
 * Recognises plain text written as "text --> target" and returns the first such pair as a
 * FormattedHyperlinkMatch whose span covers both words and the arrow.
 */
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class BrokenFormattedHyperlinkMatcher : IStringMatcher<FormattedHyperlinkMatch>
    {
        /// <summary>
        /// Each side is a single run of non-whitespace, and the arrow needs exactly one whitespace
        /// character on each side: in "see report --&gt; page1" only "report" becomes Text and
        /// "page1" becomes Link.
        /// </summary>
        private static readonly Regex UrlRegex = new Regex("(?<Text>\\S+)\\s-->\\s(?<Link>\\S+)", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public MatchResult<FormattedHyperlinkMatch> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));

            var match = UrlRegex.Match(input);

            if (!match.Success)
            {
                return null;
            }

            var text = match.Groups["Text"].Value;
            var link = match.Groups["Link"].Value;

            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return new MatchResult<FormattedHyperlinkMatch>(new FormattedHyperlinkMatch(text, link), match.Index, match.Length);
        }
    }
}
