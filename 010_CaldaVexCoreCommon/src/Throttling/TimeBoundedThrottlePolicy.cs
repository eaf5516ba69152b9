using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="IUntargetedThrottlePolicy"/> that holds each operation allowed by its inner policy for a fixed
    /// interval, whenever the caller ends it; so the inner limit becomes a limit per interval.
    /// </summary>
    public sealed class TimeBoundedThrottlePolicy : IUntargetedThrottlePolicy
    {
        private readonly TimeSpan interval;
        private readonly CancellationTokenSource disposalTokenSource = new CancellationTokenSource();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(TimeBoundedThrottlePolicy));

        /// <summary>
        /// Constructs a new <see cref="TimeBoundedThrottlePolicy"/>.
        /// </summary>
        /// <param name="innerPolicy">The policy that counts the operations.</param>
        /// <param name="interval">How long each allowed operation holds its place.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="innerPolicy"/> is null.</exception>
        public TimeBoundedThrottlePolicy(MaxConcurrentOperationsThrottlePolicy innerPolicy, TimeSpan interval)
        {
            AssertionHelper.NotNull(innerPolicy, nameof(innerPolicy));

            InnerPolicy = innerPolicy;
            this.interval = interval;
        }

        /// <summary>
        /// Gets the policy that counts the operations.
        /// </summary>
        public IUntargetedThrottlePolicy InnerPolicy { get; }

        /// <see cref="IUntargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation()
        {
            disposalFlag.AssertNotDisposed("Cannot begin operation as the throttle policy has been disposed.");

            return TimeBoundedOperation.Begin(InnerPolicy.TryBeginOperation(), interval, disposalTokenSource.Token);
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
            return $"[Time Bounded Throttle Policy: Interval='{interval}', Inner Policy='{InnerPolicy}']";
        }
    }

    /// <summary>
    /// Ends an allowed inner operation once its interval has passed; the operation handed to the caller only
    /// carries the verdict.
    /// </summary>
    internal static class TimeBoundedOperation
    {
        internal static IThrottlePolicyOperation Begin(IThrottlePolicyOperation innerOperation, TimeSpan interval, CancellationToken disposalToken)
        {
            if (innerOperation.IsRejected)
            {
                return innerOperation;
            }

            Task.Delay(interval, disposalToken).ContinueWith(_ => innerOperation.EndOperation(), TaskScheduler.Default);
            return new ThrottlePolicyOperation(false, null);
        }
    }
}
