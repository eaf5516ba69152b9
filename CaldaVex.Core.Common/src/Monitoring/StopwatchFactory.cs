using System;
using System.Diagnostics;

namespace CaldaVex.Core.Common.Monitoring
{
    /// <summary>
    /// Creates stopwatches that read the system's high-resolution timer.
    /// </summary>
    public sealed class StopwatchFactory : IStopwatchFactory
    {
        /// <summary>
        /// Gets a shared instance.
        /// </summary>
        public static StopwatchFactory Instance { get; } = new StopwatchFactory();

        /// <see cref="IStopwatchFactory.Create"/>
        public IStopwatch Create()
        {
            return new SplittingStopwatch();
        }

        private sealed class SplittingStopwatch : IStopwatch
        {
            private readonly Stopwatch stopwatch = new Stopwatch();
            private readonly object splitLock = new object();
            private TimeSpan lastSplit = TimeSpan.Zero;

            public void Start()
            {
                stopwatch.Start();
            }

            public StopwatchSplit Split()
            {
                lock (splitLock)
                {
                    TimeSpan total = stopwatch.Elapsed;
                    TimeSpan interval = total - lastSplit;
                    lastSplit = total;
                    return new StopwatchSplit(interval, total);
                }
            }

            public TimeSpan Stop()
            {
                stopwatch.Stop();
                return stopwatch.Elapsed;
            }
        }
    }
}
