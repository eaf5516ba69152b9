using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="ISchedulingPolicy"/> whose wait starts at an initial timeout and grows by a step after each run,
    /// up to <see cref="MaxTimeout"/>, with a random part of up to <see cref="DeviationRange"/> added; <see cref="Reset"/>
    /// goes back to the initial timeout.
    /// </summary>
    public sealed class RetardingSchedulingPolicy : ISchedulingPolicy
    {
        private readonly object timeoutLock = new object();
        private readonly TimeSpan initialTimeout;
        private readonly TimeSpan step;
        private readonly Random random;
        private TimeSpan nextTimeout;

        /// <summary>
        /// Constructs a new <see cref="RetardingSchedulingPolicy"/> without a random part.
        /// </summary>
        /// <param name="initialTimeout">The first wait.</param>
        /// <param name="step">What each following wait adds.</param>
        public RetardingSchedulingPolicy(TimeSpan initialTimeout, TimeSpan step) : this(initialTimeout, step, new Random())
        {
        }

        /// <summary>
        /// Constructs a new <see cref="RetardingSchedulingPolicy"/>.
        /// </summary>
        /// <param name="initialTimeout">The first wait.</param>
        /// <param name="step">What each following wait adds.</param>
        /// <param name="random">The source of the random part of each wait.</param>
        public RetardingSchedulingPolicy(TimeSpan initialTimeout, TimeSpan step, Random random)
        {
            this.initialTimeout = initialTimeout;
            this.step = step;
            this.random = random ?? new Random();
            nextTimeout = initialTimeout;
            MaxTimeout = TimeSpan.MaxValue;
            DeviationRange = TimeSpan.Zero;
        }

        /// <summary>
        /// Gets or sets the longest wait, before the random part is added.
        /// </summary>
        public TimeSpan MaxTimeout { get; set; }

        /// <summary>
        /// Gets or sets the largest random part added to a wait.
        /// </summary>
        public TimeSpan DeviationRange { get; set; }

        /// <see cref="ISchedulingPolicy.GetNextTimeout"/>
        public TimeSpan GetNextTimeout()
        {
            lock (timeoutLock)
            {
                TimeSpan timeout = nextTimeout < MaxTimeout ? nextTimeout : MaxTimeout;
                nextTimeout = MaxTimeout - timeout < step ? MaxTimeout : timeout + step;
                if (DeviationRange > TimeSpan.Zero)
                {
                    timeout += TimeSpan.FromTicks((long)(random.NextDouble() * DeviationRange.Ticks));
                }

                return timeout;
            }
        }

        /// <see cref="ISchedulingPolicy.Reset"/>
        public void Reset()
        {
            lock (timeoutLock)
            {
                nextTimeout = initialTimeout;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Retarding Scheduling Policy: Initial Timeout='{initialTimeout}', Step='{step}', Max Timeout='{MaxTimeout}', Deviation Range='{DeviationRange}']";
        }
    }
}
