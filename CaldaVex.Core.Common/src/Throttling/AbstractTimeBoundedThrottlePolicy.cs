using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// A throttle policy that holds each operation allowed by its inner policy for a fixed interval, whenever the
    /// caller ends it; so the inner limit becomes a limit per interval.
    /// </summary>
    /// <typeparam name="TInnerPolicy">The type of the policy that counts the operations.</typeparam>
    public abstract class AbstractTimeBoundedThrottlePolicy<TInnerPolicy> : IThrottlePolicy
        where TInnerPolicy : IThrottlePolicy
    {
        private readonly CancellationTokenSource disposalTokenSource = new CancellationTokenSource();
        private readonly DisposalFlag disposalFlag;

        /// <summary>
        /// Constructs a new <see cref="AbstractTimeBoundedThrottlePolicy{TInnerPolicy}"/>.
        /// </summary>
        /// <param name="innerPolicy">The policy that counts the operations.</param>
        /// <param name="interval">How long each allowed operation holds its place.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="innerPolicy"/> is null.</exception>
        protected AbstractTimeBoundedThrottlePolicy(TInnerPolicy innerPolicy, TimeSpan interval)
        {
            AssertionHelper.NotNull(innerPolicy, nameof(innerPolicy));

            InnerPolicy = innerPolicy;
            Interval = interval;
            disposalFlag = new DisposalFlag(GetType().Name);
        }

        /// <summary>
        /// Gets the policy that counts the operations.
        /// </summary>
        public TInnerPolicy InnerPolicy { get; }

        /// <summary>
        /// Gets how long each allowed operation holds its place.
        /// </summary>
        protected TimeSpan Interval { get; }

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

        /// <summary>
        /// Begins an operation on the inner policy and, if it is allowed, ends it once the interval has passed; the
        /// operation handed to the caller only carries the verdict.
        /// </summary>
        /// <param name="tryBeginInnerOperation">Begins the operation on the inner policy.</param>
        /// <returns>The operation.</returns>
        /// <exception cref="ObjectDisposedException">Thrown if the policy has been disposed.</exception>
        protected IThrottlePolicyOperation TryBeginHeldOperation(Func<TInnerPolicy, IThrottlePolicyOperation> tryBeginInnerOperation)
        {
            disposalFlag.AssertNotDisposed("Cannot begin operation as the throttle policy has been disposed.");

            IThrottlePolicyOperation innerOperation = tryBeginInnerOperation(InnerPolicy);
            if (innerOperation.IsRejected)
            {
                return innerOperation;
            }

            Task.Delay(Interval, disposalTokenSource.Token).ContinueWith(_ => innerOperation.EndOperation(), TaskScheduler.Default);
            return new ThrottlePolicyOperation(false, null);
        }
    }
}
