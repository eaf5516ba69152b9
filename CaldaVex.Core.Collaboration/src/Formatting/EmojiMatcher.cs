using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Finds the first emoji in a text: a pictographic character with its optional presentation
    /// selector and skin tone, and any further characters joined to it with a zero width joiner
    /// (so a family or a flag stays one match). Keycaps and plain symbols such as digits are not
    /// matched.
    /// </summary>
    public sealed class EmojiMatcher : IStringMatcher<string>
    {
        private const string EmojiCharacterPattern =
            @"(?:\uD83C[\uDDE6-\uDDFF]\uD83C[\uDDE6-\uDDFF]" +
            @"|\uD83C[\uDC04-\uDFFA]|\uD83D[\uDC00-\uDEFF]|\uD83E[\uDD00-\uDEFF]" +
            @"|[\u2600-\u27BF]|[\u231A\u231B\u23E9-\u23F3\u23F8-\u23FA\u2B05-\u2B07\u2B1B\u2B1C\u2B50\u2B55])" +
            @"\uFE0F?(?:\uD83C[\uDFFB-\uDFFF])?";

        private static readonly Regex EmojiRegex = new Regex(
            EmojiCharacterPattern + @"(?:\u200D" + EmojiCharacterPattern + @")*",
            RegexOptions.Compiled);

        public MatchResult<string> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, "input");

            Match match = EmojiRegex.Match(input);
            if (!match.Success)
                return null;

            return new MatchResult<string>(match.Value, match.Index, match.Length);
        }
    }
}
