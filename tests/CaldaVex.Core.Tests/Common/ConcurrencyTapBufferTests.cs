using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency.Tap;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class ConcurrencyTapBufferTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

        /// <summary>
        /// An operation that records its start and ends when the test releases it.
        /// </summary>
        private sealed class GatedOperation : AbstractAsyncOperation<string>
        {
            private readonly string name;
            private readonly ConcurrentQueue<string> starts;

            public GatedOperation(string name, ConcurrentQueue<string> starts)
            {
                this.name = name;
                this.starts = starts;
            }

            public TaskCompletionSource<bool> Started { get; } = new TaskCompletionSource<bool>();

            public void Release() => CompleteWithResult(name);

            protected override void DoProcess()
            {
                starts.Enqueue(name);
                Started.TrySetResult(true);
            }
        }

        [Fact]
        public async Task MaxLimitBufferOfOneRunsOperationsOneAfterAnotherInOrder()
        {
            var starts = new ConcurrentQueue<string>();
            var buffer = new MaxLimitAsyncOperationBuffer();
            var first = new GatedOperation("first", starts);
            var second = new GatedOperation("second", starts);
            var third = new GatedOperation("third", starts);

            Task<string> firstDone = buffer.EnqueueAsync(first);
            Task<string> secondDone = buffer.EnqueueAsync(second);
            Task<string> thirdDone = buffer.EnqueueAsync(third);
            Assert.True(first.Started.Task.Wait(Wait));
            await Task.Delay(50);
            Assert.False(second.Started.Task.IsCompleted);

            first.Release();
            Assert.Equal("first", await firstDone);
            Assert.True(second.Started.Task.Wait(Wait));
            Assert.False(third.Started.Task.IsCompleted);
            second.Release();
            Assert.True(third.Started.Task.Wait(Wait));
            third.Release();

            Assert.Equal("third", await thirdDone);
            Assert.Equal(new[] { "first", "second", "third" }, starts);
        }

        [Fact]
        public async Task BitFlagBufferHoldsBackOperationsWhoseFlagsOverlapAnEarlierOne()
        {
            var starts = new ConcurrentQueue<string>();
            var buffer = new BitFlagAsyncOperationBuffer();
            var groups = new GatedOperation("groups", starts);
            var contacts = new GatedOperation("contacts", starts);
            var dock = new GatedOperation("dock", starts);
            var filters = new GatedOperation("filters", starts);

            buffer.EnqueueAsync(groups, 1);
            buffer.EnqueueAsync(contacts, 2);
            Task<string> dockDone = buffer.EnqueueAsync(dock, 7);
            buffer.EnqueueAsync(filters, 4);

            // Groups and contacts share no flag and run side by side; the dock needs both to end, and
            // filters, queued after the dock, wait behind it.
            Assert.True(groups.Started.Task.Wait(Wait));
            Assert.True(contacts.Started.Task.Wait(Wait));
            await Task.Delay(50);
            Assert.False(dock.Started.Task.IsCompleted);
            Assert.False(filters.Started.Task.IsCompleted);

            groups.Release();
            contacts.Release();
            Assert.True(dock.Started.Task.Wait(Wait));
            Assert.False(filters.Started.Task.IsCompleted);
            dock.Release();
            Assert.Equal("dock", await dockDone);
            Assert.True(filters.Started.Task.Wait(Wait));
            filters.Release();
        }

        [Fact]
        public async Task StringCategoryBufferSerialisesOnlyTheSameCategory()
        {
            var starts = new ConcurrentQueue<string>();
            var buffer = new StringCategoryAsyncOperationBuffer();
            var firstA = new GatedOperation("a1", starts);
            var secondA = new GatedOperation("a2", starts);
            var firstB = new GatedOperation("b1", starts);

            buffer.EnqueueAsync(firstA, "a");
            buffer.EnqueueAsync(secondA, "a");
            buffer.EnqueueAsync(firstB, "b");

            Assert.True(firstB.Started.Task.Wait(Wait));
            Assert.True(firstA.Started.Task.Wait(Wait));
            await Task.Delay(50);
            Assert.False(secondA.Started.Task.IsCompleted);
            firstA.Release();
            Assert.True(secondA.Started.Task.Wait(Wait));
            secondA.Release();
            firstB.Release();
        }

        [Fact]
        public async Task CancelAllCancelsRunningAndQueuedOperations()
        {
            var starts = new ConcurrentQueue<string>();
            var buffer = new MaxLimitAsyncOperationBuffer(1);
            var running = new GatedOperation("running", starts);
            var queued = new GatedOperation("queued", starts);
            Task<string> runningDone = buffer.EnqueueAsync(running);
            Task<string> queuedDone = buffer.EnqueueAsync(queued);
            Assert.True(running.Started.Task.Wait(Wait));

            buffer.CancelAll(true);

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => runningDone);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => queuedDone);
            Assert.True(running.Promise.IsCanceled);
            Assert.False(queued.Started.Task.IsCompleted);
        }
    }
}
