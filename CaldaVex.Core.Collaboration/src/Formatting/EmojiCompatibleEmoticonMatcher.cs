/*
 * Finds the earliest emoticon in a string that the injected mapper can translate, and returns its
 * text, start index and length. A static regex proposes candidates from left to right. Each
 * candidate is kept only if emoticonToEmojiMapper.CanMap accepts it.
 */
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    public class EmojiCompatibleEmoticonMatcher : IStringMatcher<string>
    {
        // http://de.wikipedia.org/wiki/Emoticon
        private const string EmoticonPattern =
            ":(i|\\)|-\\)|&&|-(D|d)|(D|d)|-(O|o)|((O|o)(?!3)|O3)|-(P|p)|(P|p)|@|(S|s)|\\$|\\(|-\\x28|\\x27\\x28|\\||-#|-\\*|-\\?)" +
            "|;\\)" +
            "|\\>:(O|o)" +
            "|\\([^\\s]{1,10}\\)" +
            "|8((o|O)\\||-\\||-\\))" +
            "|\\+(o|O)\\x28" +
            "|\\<(:(o|O)\\)|(O|o)\\)|3)" +
            "|\\|-\\)" +
            "|\\*(\\||-\\))" +
            "|\\^(o|O)\\)" +
            "|(:(x|X|\\]|\\^\\)))" +
            "|B-\\)" +
            "|\\|-\\(";

        /// <summary>
        /// Static and compiled, so the pattern is built once and shared by every instance.
        /// </summary>
        private static readonly Regex EmoticonRegex = new Regex(EmoticonPattern, RegexOptions.Compiled);

        private readonly IEntityMapper<string, string> emoticonToEmojiMapper;

        public EmojiCompatibleEmoticonMatcher(IEntityMapper<string, string> emoticonToEmojiMapper)
        {
            AssertionHelper.NotNull(emoticonToEmojiMapper, "emoticonToEmojiMapper");
            this.emoticonToEmojiMapper = emoticonToEmojiMapper;
        }

        public MatchResult<string> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, "input");
            Match m = EmoticonRegex.Match(input);
            // Worked example: in "x :( :)", suppose the mapper rejects ":(" found at index 2. The
            // search resumes at index 4 and returns ":)" at index 5 with length 2. Characters
            // inside a rejected match are not scanned again.
            while (m.Success)
            {
                string value = m.Value;

                if (emoticonToEmojiMapper.CanMap(value))
                {
                    return new MatchResult<string>(value, m.Index, m.Length);
                }

                // If the emoticon was valid, but we don't support it, continue format at the end of the invalid emoticon
                m = EmoticonRegex.Match(input, m.Index + m.Length);
            }
            // Null signals that no candidate was accepted, and is also the result for an empty
            // input.
            return null;
        }
    }
}
