using System;
using System.Threading;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="ITargetedThrottlePolicy"/> that holds each operation allowed by its inner policy for a fixed
    /// interval, whenever the caller ends it; so the inner limit per target becomes a limit per target and interval.
    /// </summary>
    public sealed class TargetedTimeBoundedThrottlePolicy : ITargetedThrottlePolicy
    {
        private readonly TimeSpan interval;
        private readonly CancellationTokenSource disposalTokenSource = new CancellationTokenSource();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(TargetedTimeBoundedThrottlePolicy));

        /// <summary>
        /// Constructs a new <see cref="TargetedTimeBoundedThrottlePolicy"/>.
        /// </summary>
        /// <param name="innerPolicy">The policy that counts the operations.</param>
        /// <param name="interval">How long each allowed operation holds its place.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="innerPolicy"/> is null.</exception>
        public TargetedTimeBoundedThrottlePolicy(TargetedMaxConcurrentOperationsThrottlePolicy innerPolicy, TimeSpan interval)
        {
            AssertionHelper.NotNull(innerPolicy, nameof(innerPolicy));

            InnerPolicy = innerPolicy;
            this.interval = interval;
        }

        /// <summary>
        /// Gets the policy that counts the operations.
        /// </summary>
        public ITargetedThrottlePolicy InnerPolicy { get; }

        /// <see cref="ITargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation(string target)
        {
            disposalFlag.AssertNotDisposed("Cannot begin operation as the throttle policy has been disposed.");

            return TimeBoundedOperation.Begin(InnerPolicy.TryBeginOperation(target), interval, disposalTokenSource.Token);
        }

        /// <summary>
        /// Disposes the inner policy and makes this one refuse further use.
        /// </summary>
        public void Dispose()
        {
            if (!disposalFlag.TrySet())
            {
                return;
            }

            disposalTokenSource.Cancel();
            InnerPolicy.Dispose();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Targeted Time Bounded Throttle Policy: Interval='{interval}', Inner Policy='{InnerPolicy}']";
        }
    }
}
