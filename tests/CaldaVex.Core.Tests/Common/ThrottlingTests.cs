using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Throttling;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ThrottlingTests
    {
        [Fact]
        public void MaxConcurrentOperationsPolicyRejectsAtTheLimitUntilAnOperationEnds()
        {
            var policy = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter()) { Enabled = true, MaxConcurrentOperations = 2 };
            IThrottlePolicyOperation first = policy.TryBeginOperation();
            policy.TryBeginOperation();

            IThrottlePolicyOperation rejected = policy.TryBeginOperation();
            Assert.False(first.IsRejected);
            Assert.True(rejected.IsRejected);

            // Ending a rejected operation, or one operation twice, must not free a second place.
            rejected.EndOperation();
            first.EndOperation();
            first.EndOperation();
            Assert.False(policy.TryBeginOperation().IsRejected);
            Assert.True(policy.TryBeginOperation().IsRejected);

            policy.Dispose();
            Assert.Throws<ObjectDisposedException>(() => policy.TryBeginOperation());
        }

        [Fact]
        public void TargetedPolicyCountsEachTargetApart()
        {
            var policy = new TargetedMaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounterFactory()) { Enabled = true, MaxConcurrentOperations = 1 };

            Assert.False(policy.TryBeginOperation("chat-a").IsRejected);
            Assert.True(policy.TryBeginOperation("CHAT-A").IsRejected);
            Assert.False(policy.TryBeginOperation("chat-b").IsRejected);
        }

        [Fact]
        public async Task TimeBoundedPolicyHoldsEachPlaceForItsInterval()
        {
            var inner = new MaxConcurrentOperationsThrottlePolicy(new ConcurrentOperationsCounter()) { Enabled = true, MaxConcurrentOperations = 1 };
            var policy = new TimeBoundedThrottlePolicy(inner, TimeSpan.FromMilliseconds(200));

            IThrottlePolicyOperation operation = policy.TryBeginOperation();
            operation.EndOperation();
            Assert.True(policy.TryBeginOperation().IsRejected);

            // A refused try takes no place, so the test asks again until the interval has given the place back.
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            while (policy.TryBeginOperation().IsRejected)
            {
                Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10), "the place was not given back after its interval");
                await Task.Delay(20);
            }
        }
    }
}
