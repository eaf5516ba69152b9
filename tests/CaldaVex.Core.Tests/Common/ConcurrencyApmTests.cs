using System;
using System.Threading;
using CaldaVex.Core.Common.Concurrency.Apm;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ConcurrencyApmTests
    {
        private sealed class SilentAsyncResult : AbstractTimeoutableAsyncResultWithResult<string>
        {
            public SilentAsyncResult(TimeSpan timeout, AsyncCallback callback) : base(timeout, callback, "state")
            {
            }

            protected override void Process()
            {
            }

            protected override string OnTimeout() => "timed out";
        }

        private sealed class FailingAsyncResult : AbstractTimeoutableAsyncResultWithResult<string>
        {
            public FailingAsyncResult() : base(TimeSpan.FromMinutes(1), null, null)
            {
            }

            protected override void Process()
            {
                Complete(true, new InvalidOperationException("refused"));
                Complete(true, "ignored");
            }
        }

        [Fact]
        public void ResultThatNeverCompletesEndsWithItsTimeoutValueAndCallsBackOnce()
        {
            int callbacks = 0;
            var asyncResult = new SilentAsyncResult(TimeSpan.FromMilliseconds(50), result => Interlocked.Increment(ref callbacks));

            asyncResult.Process();
            string value = AsyncResultHelper.EndOperationReturnResultAndDispose<string>(asyncResult);

            Assert.Equal("timed out", value);
            Assert.True(asyncResult.TimedOut);
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref callbacks) == 1, TimeSpan.FromSeconds(5)));
            Thread.Sleep(50);
            Assert.Equal(1, callbacks);
        }

        [Fact]
        public void ZeroTimeoutMeansNone()
        {
            var asyncResult = new SilentAsyncResult(TimeSpan.Zero, null);

            asyncResult.Process();

            Assert.False(SpinWait.SpinUntil(() => asyncResult.IsCompleted, TimeSpan.FromMilliseconds(200)));
        }

        [Fact]
        public void EndRethrowsTheExceptionOfTheFirstCompletion()
        {
            var asyncResult = new FailingAsyncResult();

            asyncResult.Process();

            Assert.True(asyncResult.CompletedSynchronously);
            Assert.Throws<InvalidOperationException>(() => AsyncResultHelper.EndOperationReturnResultAndDispose<string>(asyncResult));
        }
    }
}
