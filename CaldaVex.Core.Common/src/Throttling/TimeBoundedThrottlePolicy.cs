using System;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="IUntargetedThrottlePolicy"/> that holds each operation allowed by its inner policy for a fixed
    /// interval, whenever the caller ends it; so the inner limit becomes a limit per interval.
    /// </summary>
    public sealed class TimeBoundedThrottlePolicy : AbstractTimeBoundedThrottlePolicy<MaxConcurrentOperationsThrottlePolicy>, IUntargetedThrottlePolicy
    {
        /// <summary>
        /// Constructs a new <see cref="TimeBoundedThrottlePolicy"/>.
        /// </summary>
        /// <param name="innerPolicy">The policy that counts the operations.</param>
        /// <param name="interval">How long each allowed operation holds its place.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="innerPolicy"/> is null.</exception>
        public TimeBoundedThrottlePolicy(MaxConcurrentOperationsThrottlePolicy innerPolicy, TimeSpan interval)
            : base(innerPolicy, interval)
        {
        }

        /// <see cref="IUntargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation()
        {
            return TryBeginHeldOperation(innerPolicy => innerPolicy.TryBeginOperation());
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Time Bounded Throttle Policy: Interval='{Interval}', Inner Policy='{InnerPolicy}']";
        }
    }
}
