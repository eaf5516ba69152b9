using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Collaboration.Formatting
{
    /// <summary>
    /// Provides the ability to match new lines in a <see cref="System.String"/>.
    /// </summary>
    public sealed class NewLineMatcher : IStringMatcher<string>
    {
        /// <summary>
        /// The Unicode string CRLF (carriage return followed by a line feed).
        /// </summary>
        private static readonly char[] LineBreakChars = new[] { '\r', '\n' };

        /// <summary>
        /// Finds the first new line in the specified <paramref name="input"/> string.
        /// </summary>
        /// <param name="input">The string to find the match in.</param>
        /// <returns>
        /// A <see cref="MatchResult{T}"/> if a match was found. Otherwise returns null.
        /// </returns>
        public MatchResult<string> GetFirstMatch(string input)
        {
            AssertionHelper.NotNull(input, "input");

            int i = input.IndexOfAny(LineBreakChars);
            if (i == -1)
                return null;
            // A CR directly followed by LF is one two-character break, and the length check keeps
            // i + 1 inside the string. Example: "a\r\nb" gives index 1, length 2; a lone "\r" or
            // "\n" gives length 1.
            if (input[i] == LineBreakChars[0] && i < input.Length - 1 && input[i + 1] == LineBreakChars[1])
                return new MatchResult<string>(input.Substring(i, 2), i, 2);
            return new MatchResult<string>(input[i].ToString(), i, 1);
        }
    }
}
