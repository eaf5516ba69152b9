namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public interface IStringUtilities
    {
        /// <summary>
        /// Generates a cryptographically random string.
        /// </summary>
        /// <param name="length">The length of the string.</param>
        /// <param name="allowedCharacters">The characters that the string may consist of.</param>
        /// <returns>The string.</returns>
        string GenerateRandomString(int length, string allowedCharacters);
    }
}
