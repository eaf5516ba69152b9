/*
 * Reads a story title from text that begins with a "[STORY][length][title]" marker and restores
 * the escaped bracket and percent characters in the title.
 */
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    internal sealed class StoryTitleMatcher : IStringMatcher<string>
    {
        /// <summary>
        /// \A anchors the match at the very start of the input. The title cannot hold a literal
        /// ']', which is why it arrives escaped.
        /// </summary>
        private static readonly Regex StoryPatternRegex = new Regex(@"\A\[STORY\]\[(?<titlelen>\d+)\]\[(?<title>[^\]]+)\]", RegexOptions.Compiled);

        public MatchResult<string> GetFirstMatch(string input)
        {
            Match match = StoryPatternRegex.Match(input);
            if (!match.Success)
            {
                // Null, not an empty result, means the input has no story marker.
                return null;
            }

            Group titleGroup = match.Groups["title"];
            string title = titleGroup.Value;
            // "%25" is replaced last, so "%255D" ends as "%5D" rather than "]".
            title = title.Replace("%5D", "]");
            title = title.Replace("%5B", "[");
            title = title.Replace("%25", "%");

            // Index and length describe the escaped title inside the input, not the decoded
            // string.
            return new MatchResult<string>(title, titleGroup.Index, titleGroup.Length);
        }
    }
}
