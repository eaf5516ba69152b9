using System;
using System.Threading;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Scheduling;
using CaldaVex.Core.Common.Scheduling.Tasks;
using Xunit;

namespace CaldaVex.Core.Tests.Common
{
    public sealed class SchedulingTasksTests
    {
        private sealed class CountingTask : ISchedulableTask
        {
            private readonly int stopAfter;
            private int runs;

            public CountingTask(int stopAfter)
            {
                this.stopAfter = stopAfter;
            }

            public int Runs => Volatile.Read(ref runs);

            public bool Run() => Interlocked.Increment(ref runs) < stopAfter;
        }

        private static ISchedulerService CreateSchedulerService()
        {
            return new SchedulerService(new ITimerWheel[0], new ThreadPoolNativeImmediateScheduler(new StaticNativeExecutionContextPolicy(new CaldaVex.Core.Common.Runtime.EmptyExecutionContext())));
        }

        private static async Task WaitForRunsAsync(CountingTask task, int runs)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            while (task.Runs < runs && stopwatch.Elapsed < TimeSpan.FromSeconds(10))
            {
                await Task.Delay(5);
            }
        }

        [Fact]
        public async Task RunnerRunsTheTaskAtItsIntervalUntilDisposed()
        {
            var task = new CountingTask(int.MaxValue);
            var runner = new ScheduledTaskRunner(CreateSchedulerService());

            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            runner.Start(TimeSpan.FromMilliseconds(20), task);
            await WaitForRunsAsync(task, 3);
            var elapsedForThreeRuns = stopwatch.Elapsed;
            runner.Dispose();
            int runsAtDisposal = task.Runs;
            await Task.Delay(200);

            Assert.InRange(runsAtDisposal, 3, int.MaxValue);
            Assert.True(elapsedForThreeRuns >= TimeSpan.FromMilliseconds(40), "three runs took less than two intervals");
            Assert.InRange(task.Runs, runsAtDisposal, runsAtDisposal + 1);
        }

        [Fact]
        public async Task RunnerStopsWhenTheTaskAsksNotToRunAgain()
        {
            var task = new CountingTask(2);
            var runner = new ScheduledTaskRunner(CreateSchedulerService());

            runner.Start(TimeSpan.FromMilliseconds(20), task);
            await WaitForRunsAsync(task, 2);
            await Task.Delay(200);

            Assert.Equal(2, task.Runs);
        }

        [Fact]
        public async Task TimerMergesSchedulesMadeWhileARunIsPending()
        {
            var task = new CountingTask(int.MaxValue);
            var timer = new SchedulerServiceScheduledTaskTimer(new RegularSchedulingPolicy(TimeSpan.FromMilliseconds(50)), CreateSchedulerService());
            timer.SetTask(task);

            timer.Schedule();
            timer.Schedule();
            await WaitForRunsAsync(task, 1);
            await Task.Delay(200);
            Assert.Equal(1, task.Runs);

            timer.Schedule();
            timer.Dispose();
            await Task.Delay(200);
            Assert.Equal(1, task.Runs);
        }
    }
}
