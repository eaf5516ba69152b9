namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Checks strings for characters that XML does not allow and strips them.
    /// </summary>
    public interface IXmlSanitizer
    {
        /// <summary>
        /// Determines whether a string holds only characters that XML allows.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <returns>True when every character is allowed.</returns>
        bool IsValidXmlString(string input);

        /// <summary>
        /// Strips the characters that XML does not allow from a string.
        /// </summary>
        /// <param name="input">The string.</param>
        /// <returns>The stripped string and the characters removed.</returns>
        XmlSanitizationResult StripInvalidXmlCharacters(string input);
    }
}
