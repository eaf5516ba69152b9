using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ConcurrencyTapAsyncOperationTests
    {
        private sealed class ManualOperation : AbstractAsyncOperation<string>
        {
            public ManualOperation()
            {
            }

            public ManualOperation(CancellationToken cancellationToken) : base(cancellationToken)
            {
            }

            public int Completions { get; private set; }

            public bool Complete(string result) => CompleteWithResult(result);

            public bool Fail(Exception exception) => CompleteWithException(exception);

            protected override void DoProcess()
            {
            }

            protected override void OnComplete() => Completions++;
        }

        private sealed class NeverEndingOperation : AbstractTimeoutableAsyncOperation<object>
        {
            public NeverEndingOperation(TimeSpan timeout) : base(timeout)
            {
            }

            public bool TimeoutHookRan { get; private set; }

            protected override void DoProcess()
            {
            }

            protected override void OnTimeout()
            {
                TimeoutHookRan = true;
                base.OnTimeout();
            }
        }

        private sealed class MergingOperation : AbstractIncrementalAsyncOperation<string, int>
        {
            public MergingOperation(IProgress<QueryProgressNotification<string, int>> progress) : base(progress)
            {
            }

            protected override void DoProcess()
            {
                AddErrors(new Dictionary<string, Exception> { { "a", new InvalidOperationException() }, { "b", new InvalidOperationException() } });
                AddResults(new Dictionary<string, int> { { "a", 1 }, { "c", 2 } }, (key, held, added) => added.HasValue ? added : held);
                AddErrors(new Dictionary<string, Exception> { { "c", new InvalidOperationException() } });
                AddGlobalError(new TimeoutException());
                Complete();
            }
        }

        [Fact]
        public async Task FirstCompletionWinsAndOnCompleteRunsOnce()
        {
            var operation = new ManualOperation();
            Task<string> promise = operation.ProcessAsync();

            Assert.True(operation.Complete("first"));
            Assert.False(operation.Fail(new InvalidOperationException()));
            Assert.False(operation.Cancel());

            Assert.Equal("first", await promise);
            Assert.Equal(1, operation.Completions);
        }

        [Fact]
        public async Task TimeoutableOperationThatNeverCompletesEndsWithTimeout()
        {
            var operation = new NeverEndingOperation(TimeSpan.FromMilliseconds(50));

            await Assert.ThrowsAsync<TimeoutException>(() => operation.ProcessAsync());
            Assert.True(operation.TimeoutHookRan);
        }

        [Fact]
        public async Task CancellingTheTokenCancelsTheOperation()
        {
            using (var cancellationTokenSource = new CancellationTokenSource())
            {
                var operation = new ManualOperation(cancellationTokenSource.Token);
                Task<string> promise = operation.ProcessAsync();

                cancellationTokenSource.Cancel();

                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => promise);
                Assert.False(operation.Complete("late"));
                Assert.Equal(1, operation.Completions);
            }
        }

        [Fact]
        public async Task IncrementalOperationMergesValuesOverErrorsAndKeepsFirstEntries()
        {
            var reported = new List<QueryProgressNotification<string, int>>();
            var operation = new MergingOperation(new SynchronousRecorder(reported));

            IncrementalOperationResult<string, int> result = await operation.ProcessAsync();

            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "c", 2 } }, result.Values);
            Assert.Equal(new[] { "b" }, result.Errors.Keys);
            Assert.IsType<TimeoutException>(Assert.Single(result.GlobalErrors));
            Assert.Equal(2, reported.Count);
        }

        private sealed class SynchronousRecorder : IProgress<QueryProgressNotification<string, int>>
        {
            private readonly List<QueryProgressNotification<string, int>> notifications;

            public SynchronousRecorder(List<QueryProgressNotification<string, int>> notifications)
            {
                this.notifications = notifications;
            }

            public void Report(QueryProgressNotification<string, int> value) => notifications.Add(value);
        }
    }
}
