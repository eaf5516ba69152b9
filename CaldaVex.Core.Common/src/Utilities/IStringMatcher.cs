namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Finds matches in strings.
    /// </summary>
    /// <typeparam name="T">The type of what a match yields.</typeparam>
    public interface IStringMatcher<T>
    {
        /// <summary>
        /// Finds the first match in a string.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <returns>The first match, or null when there is none.</returns>
        MatchResult<T> GetFirstMatch(string input);
    }
}
