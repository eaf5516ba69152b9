using System;
using System.Globalization;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// The times read at one <see cref="IStopwatch.Split"/>.
    /// </summary>
    public sealed class StopwatchSplit
    {
        /// <summary>
        /// Constructs a new <see cref="StopwatchSplit"/>.
        /// </summary>
        /// <param name="interval">The time since the previous split, or since the start for the first one.</param>
        /// <param name="totalInterval">The time since the start.</param>
        public StopwatchSplit(TimeSpan interval, TimeSpan totalInterval)
        {
            Interval = interval;
            TotalInterval = totalInterval;
        }

        /// <summary>
        /// Gets the time since the previous split, or since the start for the first one.
        /// </summary>
        public TimeSpan Interval { get; }

        /// <summary>
        /// Gets the time since the start.
        /// </summary>
        public TimeSpan TotalInterval { get; }

        /// <summary>
        /// Formats the time since the previous split in milliseconds, e.g. "12 ms".
        /// </summary>
        public string ToStringMilliseconds()
        {
            return Interval.TotalMilliseconds.ToString("0", CultureInfo.InvariantCulture) + " ms";
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Stopwatch Split: Interval='{Interval}', Total Interval='{TotalInterval}']";
        }
    }
}
