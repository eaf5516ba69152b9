using System.Globalization;

namespace CaldaVex.Core.Common.Data
{
    /// <summary>
    /// Formats composite format strings in the invariant culture, for messages about data.
    /// </summary>
    public static class StringFormattingExtensions
    {
        /// <summary>
        /// Formats a composite format string in the invariant culture.
        /// </summary>
        /// <param name="format">The composite format string.</param>
        /// <param name="args">The values to format into it.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatWith(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }

        /// <summary>
        /// Formats a composite format string in the invariant culture.
        /// </summary>
        /// <param name="format">The composite format string.</param>
        /// <param name="args">The values to format into it.</param>
        /// <returns>The formatted string.</returns>
        public static string FormatInvariant(this string format, params object[] args)
        {
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
    }
}
