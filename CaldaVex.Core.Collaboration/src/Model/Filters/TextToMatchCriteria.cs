using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// Text rule for a filter; the text must be non-null but may be empty.
    /// </summary>
    public sealed class TextToMatchCriteria : IMatchCriteria
    {
        /// <summary>
        /// IsRegex only marks how the text is read; the pattern is not checked as a regex here.
        /// </summary>
        public TextToMatchCriteria(string textToMatch, bool matchWholeWords, bool matchAllWords, bool matchCase,
            bool isRegex)
        {
            AssertionHelper.NotNull(textToMatch, "textToMatch");

            TextToMatch = textToMatch;
            MatchWholeWords = matchWholeWords;
            MatchAllWords = matchAllWords;
            MatchCase = matchCase;
            IsRegex = isRegex;
        }

        /// <summary>
        /// Gets the text to match. This can be hyperlinks as well as plain text.
        /// </summary>
        public string TextToMatch { get; }

        /// <summary>
        /// Gets a value indicating whether to match whole words only. If false, the filter will match substrings.
        /// </summary>
        public bool MatchWholeWords { get; }

        /// <summary>
        /// Gets a value indicating whether to match all words. If false, the filter will match any one word.
        /// </summary>
        public bool MatchAllWords { get; }

        /// <summary>
        /// Gets a value indicating whether to match case when filtering. If false, the filter will match regardless
        /// of case.
        /// </summary>
        public bool MatchCase { get; }

        /// <summary>
        /// Gets a value indicating if the provided text to match should be interpreted as a regex.
        /// </summary>
        public bool IsRegex { get; }
    }
}
