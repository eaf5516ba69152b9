using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Throttling
{
    /// <summary>
    /// An <see cref="ITargetedThrottlePolicy"/> that, while <see cref="Enabled"/>, refuses an operation on a target when
    /// <see cref="MaxConcurrentOperations"/> operations on that target are already under way.
    /// </summary>
    public sealed class TargetedMaxConcurrentOperationsThrottlePolicy : ITargetedThrottlePolicy
    {
        private readonly object countersLock = new object();
        private readonly Dictionary<string, ConcurrentOperationsCounter> countersByTarget = new Dictionary<string, ConcurrentOperationsCounter>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentOperationsCounterFactory counterFactory;
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(TargetedMaxConcurrentOperationsThrottlePolicy));

        /// <summary>
        /// Constructs a new <see cref="TargetedMaxConcurrentOperationsThrottlePolicy"/>, disabled.
        /// </summary>
        /// <param name="counterFactory">Creates the counter of each target.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="counterFactory"/> is null.</exception>
        public TargetedMaxConcurrentOperationsThrottlePolicy(ConcurrentOperationsCounterFactory counterFactory)
        {
            AssertionHelper.NotNull(counterFactory, nameof(counterFactory));

            this.counterFactory = counterFactory;
        }

        /// <summary>
        /// Gets or sets a value indicating whether operations are limited; when false every operation is allowed and counted.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the number of operations that may be under way at once on one target.
        /// </summary>
        public int MaxConcurrentOperations { get; set; }

        /// <see cref="ITargetedThrottlePolicy.TryBeginOperation"/>
        public IThrottlePolicyOperation TryBeginOperation(string target)
        {
            AssertionHelper.NotNull(target, nameof(target));
            disposalFlag.AssertNotDisposed("Cannot begin operation as the throttle policy has been disposed.");

            lock (countersLock)
            {
                ConcurrentOperationsCounter counter;
                if (!countersByTarget.TryGetValue(target, out counter))
                {
                    counter = counterFactory.CreateCounter();
                    countersByTarget.Add(target, counter);
                }

                if (Enabled && counter.RawValue >= MaxConcurrentOperations)
                {
                    return ThrottlePolicyOperation.Rejected;
                }

                counter.Increment();
            }

            return new ThrottlePolicyOperation(false, () => EndOperation(target));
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
            return $"[Targeted Max Concurrent Operations Throttle Policy: Enabled='{Enabled}', Max Concurrent Operations='{MaxConcurrentOperations}']";
        }

        private void EndOperation(string target)
        {
            lock (countersLock)
            {
                ConcurrentOperationsCounter counter;
                if (!countersByTarget.TryGetValue(target, out counter))
                {
                    return;
                }

                counter.Decrement();
                // A target with nothing under way is forgotten, so idle targets hold no memory.
                if (counter.RawValue <= 0)
                {
                    countersByTarget.Remove(target);
                }
            }
        }
    }
}
