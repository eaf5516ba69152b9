using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="IUntargetedThrottlePolicy"/> that, while <see cref="Enabled"/>, refuses an operation when
    /// <see cref="MaxConcurrentOperations"/> operations are already under way.
    /// </summary>
    public sealed class MaxConcurrentOperationsThrottlePolicy : IUntargetedThrottlePolicy
    {
        private readonly object counterLock = new object();
        private readonly ConcurrentOperationsCounter counter;
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(MaxConcurrentOperationsThrottlePolicy));

        /// <summary>
        /// Constructs a new <see cref="MaxConcurrentOperationsThrottlePolicy"/>, disabled, counting in <paramref name="counter"/>.
        /// </summary>
        /// <param name="counter">The counter of the operations under way.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if <paramref name="counter"/> is null.</exception>
        public MaxConcurrentOperationsThrottlePolicy(ConcurrentOperationsCounter counter)
        {
            AssertionHelper.NotNull(counter, nameof(counter));

            this.counter = counter;
        }

        /// <summary>
        /// Gets or sets a value indicating whether operations are limited; when false every operation is allowed and counted.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the number of operations that may be under way at once.
        /// </summary>
        public int MaxConcurrentOperations { get; set; }

        /// <see cref="IUntargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation()
        {
            disposalFlag.AssertNotDisposed("Cannot begin operation as the throttle policy has been disposed.");

            lock (counterLock)
            {
                if (Enabled && counter.RawValue >= MaxConcurrentOperations)
                {
                    return ThrottlePolicyOperation.Rejected;
                }

                counter.Increment();
            }

            return new ThrottlePolicyOperation(false, counter.Decrement);
        }

        /// <summary>
        /// Makes the policy refuse further use.
        /// </summary>
        public void Dispose()
        {
            disposalFlag.TrySet();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Max Concurrent Operations Throttle Policy: Enabled='{Enabled}', Max Concurrent Operations='{MaxConcurrentOperations}', Current Operations='{counter.RawValue}']";
        }
    }
}
