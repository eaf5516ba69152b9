using System.Globalization;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Number parsing helpers.
    /// </summary>
    public static class NumberUtilities
    {
        /// <summary>
        /// Parses an integer, or gives a default value when the string is not one.
        /// </summary>
        /// <param name="value">The string; may be null.</param>
        /// <param name="defaultValue">The value given when <paramref name="value"/> is not an integer.</param>
        /// <returns>The integer, or <paramref name="defaultValue"/>.</returns>
        public static int TryParse(string value, int defaultValue)
        {
            return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
        }
    }
}
