/*
 * Finds the first HTML anchor tag in a string and turns it into a FormattedHyperlinkMatch whose
 * span covers the whole tag.
 */
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class AnchorLinkMatcher : IStringMatcher<FormattedHyperlinkMatch>
    {
        /// <summary>
        /// Case-insensitive, and both groups are lazy, so the URL ends at the first closing quote
        /// and bracket and the text ends at the first closing tag.
        /// </summary>
        private static readonly Regex UrlRegex = new Regex("<a href=\"(?<Url>.+?)\\\">(?<Text>.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public MatchResult<FormattedHyperlinkMatch> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));

            var match = UrlRegex.Match(input);
            if (!match.Success)
            {
                return null;
            }

            var url = match.Groups["Url"].Value;
            var text = match.Groups["Text"].Value;

            // An empty anchor such as <a href="page"></a> yields Text "page", so a successful
            // match always has visible text.
            if(string.IsNullOrEmpty(text))
            {
                text = url;
            }

            return new MatchResult<FormattedHyperlinkMatch>(new FormattedHyperlinkMatch(text, url), match.Index, match.Length);
        }
    }
}
