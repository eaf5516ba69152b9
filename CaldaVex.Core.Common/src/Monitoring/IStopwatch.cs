using System;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// Measures time from <see cref="Start"/>, in stages marked by <see cref="Split"/>.
    /// </summary>
    public interface IStopwatch
    {
        /// <summary>
        /// Starts measuring.
        /// </summary>
        void Start();

        /// <summary>
        /// Marks the end of a stage.
        /// </summary>
        /// <returns>The time since the previous split (or the start) and since the start.</returns>
        StopwatchSplit Split();

        /// <summary>
        /// Stops measuring.
        /// </summary>
        /// <returns>The time since the start.</returns>
        TimeSpan Stop();
    }
}
