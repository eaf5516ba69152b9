using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Time conversions. Unix time is counted in milliseconds since the Unix epoch (UTC).
    /// </summary>
    public static class TimeUtilities
    {
        /// <summary>
        /// Gets the Unix epoch, 1970-01-01 00:00:00 UTC.
        /// </summary>
        public static DateTime UnixEpoch { get; } = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts a time to Unix time.
        /// </summary>
        /// <param name="dateTime">The time; a local time is converted to UTC, an unspecified one is taken as UTC.</param>
        /// <returns>The milliseconds since the Unix epoch.</returns>
        public static long GetUnixTimeFromDateTime(DateTime dateTime)
        {
            return (long)(CoerceToUtc(dateTime) - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Converts Unix time to a UTC time.
        /// </summary>
        /// <param name="unixTime">The milliseconds since the Unix epoch.</param>
        /// <returns>The UTC time.</returns>
        public static DateTime GetDateTimeFromUnixTime(this long unixTime)
        {
            return UnixEpoch.AddMilliseconds(unixTime);
        }

        /// <summary>
        /// Makes a time UTC: a local time is converted, an unspecified one is taken as UTC.
        /// </summary>
        /// <param name="dateTime">The time.</param>
        /// <returns>The UTC time.</returns>
        public static DateTime CoerceToUtc(this DateTime dateTime)
        {
            switch (dateTime.Kind)
            {
                case DateTimeKind.Utc:
                    return dateTime;
                case DateTimeKind.Local:
                    return dateTime.ToUniversalTime();
                default:
                    return DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
        }

        /// <summary>
        /// Multiplies a time span.
        /// </summary>
        /// <param name="timeSpan">The time span.</param>
        /// <param name="factor">The factor.</param>
        /// <returns>The product.</returns>
        /// <exception cref="OverflowException">Thrown when the product is out of the range of a time span.</exception>
        public static TimeSpan Multiply(TimeSpan timeSpan, int factor)
        {
            return TimeSpan.FromTicks(checked(timeSpan.Ticks * factor));
        }
    }
}
