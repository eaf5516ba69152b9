using System;

namespace CaldaVex.Core.Common.Utilities
{
    /// <summary>
    /// Provides the current time.
    /// </summary>
    public interface ITimestampProvider
    {
        /// <summary>
        /// Gets the current time as a UTC <see cref="DateTime"/>.
        /// </summary>
        /// <returns>The current UTC time.</returns>
        DateTime GetUtcTimestamp();

        /// <summary>
        /// Gets the current time as a <see cref="DateTimeOffset"/>.
        /// </summary>
        /// <returns>The current time.</returns>
        DateTimeOffset GetDateTimeOffset();
    }
}
