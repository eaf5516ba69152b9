/*
 * Finds a link written twice in a row as "text <target>" and returns only the target when both
 * halves name the same place. One pattern covers web-style text and one covers file paths, and
 * GetFirstMatch picks between their first hits. CreateMatchResult rejects pairs whose halves
 * differ after normalising, and the returned span covers the whole pair.
 */
using System.Net;
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.SkypeForBusiness.Formatting
{
    public sealed class BrokenHyperlinkMatcher : IStringMatcher<string>
    {
        private const char Slash = '/';

        private const string FileProtocol = "file:///";

        private static readonly Regex UrlRegex = new Regex(@"\b(?<Text>([a-z-]{3,7}:\/\/|www\.)\S+) \<(?<Url>\S+)\>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Text starts with a backslash, or with one letter or hyphen, a colon and a backslash, and
        /// must follow the input start or a non-word character; it ends at the first " &lt;".
        /// </summary>
        private static readonly Regex FileRegex = new Regex(@"(?<=^|\W)(?<Text>(\\|[a-z-]:\\).+?) \<(?<Url>.+?)\>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public MatchResult<string> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, nameof(input));
            var urlMatch = UrlRegex.Match(input);
            var fileMatch = FileRegex.Match(input);

            // Choose whether the input refers to a file
            if (!urlMatch.Success && !fileMatch.Success)
            {
                return null;
            }

            // When both patterns match, the one that occurs earlier in the input wins if it is a
            // duplicated link; otherwise, and on a tie, the URL match wins.
            if (!urlMatch.Success)
            {
                return CreateMatchResult(fileMatch, isFile: true);
            }

            if (fileMatch.Success && fileMatch.Index < urlMatch.Index)
            {
                // A rejected earlier file match does not end the search; control falls through to
                // the URL match.
                var fileMatchResult = CreateMatchResult(fileMatch, isFile: true);
                if (fileMatchResult != null)
                {
                    return fileMatchResult;
                }
            }

            return CreateMatchResult(urlMatch, isFile: false);
        }

        private static MatchResult<string> CreateMatchResult(Match match, bool isFile)
        {
            AssertionHelper.NotNull(match, nameof(match));

            var text = match.Groups["Text"].Value;
            var url = match.Groups["Url"].Value;

            if (url.StartsWith(FileProtocol, System.StringComparison.OrdinalIgnoreCase))
            {
                url = url.Substring(FileProtocol.Length);
            }

            url = url.TrimEnd(Slash);
            text = text.TrimEnd(Slash);

            // This may look weird if an url is encoded multiple times
            var decodedUrl = WebUtility.UrlDecode(url);
            var decodedText = WebUtility.UrlDecode(text);

            if (!decodedUrl.Equals(decodedText, System.StringComparison.Ordinal))
            {
                return null;
            }

            if (isFile)
            {
                url = url.Insert(0, FileProtocol);
            }

            return new MatchResult<string>(url, match.Index, match.Length);
        }
    }
}
