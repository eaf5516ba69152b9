using System;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="ITargetedThrottlePolicy"/> that holds each operation allowed by its inner policy for a fixed
    /// interval, whenever the caller ends it; so the inner limit per target becomes a limit per target and interval.
    /// </summary>
    public sealed class TargetedTimeBoundedThrottlePolicy : AbstractTimeBoundedThrottlePolicy<TargetedMaxConcurrentOperationsThrottlePolicy>, ITargetedThrottlePolicy
    {
        /// <summary>
        /// Constructs a new <see cref="TargetedTimeBoundedThrottlePolicy"/>.
        /// </summary>
        /// <param name="innerPolicy">The policy that counts the operations.</param>
        /// <param name="interval">How long each allowed operation holds its place.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="innerPolicy"/> is null.</exception>
        public TargetedTimeBoundedThrottlePolicy(TargetedMaxConcurrentOperationsThrottlePolicy innerPolicy, TimeSpan interval)
            : base(innerPolicy, interval)
        {
        }

        /// <see cref="ITargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation(string target)
        {
            return TryBeginHeldOperation(innerPolicy => innerPolicy.TryBeginOperation(target));
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Targeted Time Bounded Throttle Policy: Interval='{Interval}', Inner Policy='{InnerPolicy}']";
        }
    }
}
