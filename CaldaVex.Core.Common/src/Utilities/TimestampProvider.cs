using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Provides the current time from the system clock.
    /// </summary>
    public sealed class TimestampProvider : ITimestampProvider
    {
        /// <summary>
        /// Gets a shared instance.
        /// </summary>
        public static TimestampProvider Instance { get; } = new TimestampProvider();

        /// <inheritdoc/>
        public DateTime GetUtcTimestamp()
        {
            return DateTime.UtcNow;
        }

        /// <inheritdoc/>
        public DateTimeOffset GetDateTimeOffset()
        {
            return DateTimeOffset.UtcNow;
        }

        public override string ToString()
        {
            return "[Timestamp Provider]";
        }
    }
}
