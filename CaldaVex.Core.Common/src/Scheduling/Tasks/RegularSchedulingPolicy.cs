using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="ISchedulingPolicy"/> that always waits the same interval.
    /// </summary>
    public sealed class RegularSchedulingPolicy : ISchedulingPolicy
    {
        private readonly TimeSpan interval;

        /// <summary>
        /// Constructs a new <see cref="RegularSchedulingPolicy"/>.
        /// </summary>
        /// <param name="interval">The wait before each run.</param>
        public RegularSchedulingPolicy(TimeSpan interval)
        {
            this.interval = interval;
        }

        /// <see cref="ISchedulingPolicy.GetNextTimeout"/>
        public TimeSpan GetNextTimeout()
        {
            return interval;
        }

        /// <see cref="ISchedulingPolicy.Reset"/>
        public void Reset()
        {
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Regular Scheduling Policy: Interval='{interval}']";
        }
    }
}
