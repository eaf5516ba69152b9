using System;
using System.Threading;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskRunner"/> that waits on a scheduler service; the next wait starts when a run ends,
    /// so runs never overlap.
    /// </summary>
    public sealed class ScheduledTaskRunner : IScheduledTaskRunner
    {
        private readonly ISchedulerService schedulerService;
        private readonly CancellationTokenSource disposalTokenSource = new CancellationTokenSource();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(ScheduledTaskRunner));
        private readonly ConcurrentFlag startedFlag = new ConcurrentFlag();

        /// <summary>
        /// Constructs a new <see cref="ScheduledTaskRunner"/>.
        /// </summary>
        /// <param name="schedulerService">Waits and runs the task.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="schedulerService"/> is null.</exception>
        public ScheduledTaskRunner(ISchedulerService schedulerService)
        {
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));

            this.schedulerService = schedulerService;
        }

        /// <see cref="IScheduledTaskRunner.Start"/>
        /// <exception cref="InvalidOperationException">Thrown if the runner has already been started.</exception>
        /// <exception cref="ObjectDisposedException">Thrown if the runner has been disposed.</exception>
        public void Start(TimeSpan interval, ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));
            disposalFlag.AssertNotDisposed("Cannot start the task runner as it has been disposed.");
            if (!startedFlag.TrySet())
            {
                throw new InvalidOperationException("Cannot start the task runner as it has already been started.");
            }

            ScheduleNextRun(interval, task);
        }

        /// <summary>
        /// Stops the runs; a run under way finishes.
        /// </summary>
        public void Dispose()
        {
            if (disposalFlag.TrySet())
            {
                disposalTokenSource.Cancel();
            }
        }

        private void ScheduleNextRun(TimeSpan interval, ISchedulableTask task)
        {
            schedulerService.Schedule(interval, _ => Run(interval, task), null, disposalTokenSource.Token);
        }

        private void Run(TimeSpan interval, ISchedulableTask task)
        {
            if (disposalFlag.IsSet)
            {
                return;
            }

            bool keepRunning;
            try
            {
                keepRunning = task.Run();
            }
            catch (Exception exception)
            {
                if (ExceptionHelper.IsCriticalException(exception))
                {
                    throw;
                }

                Logger.Error("An unhandled exception occurred while running scheduled task '{0}'. The task will run again after '{1}'. See the exception for details.", exception, task, interval);
                keepRunning = true;
            }

            if (!keepRunning)
            {
                Logger.Verbose("Stopping runs of scheduled task '{0}' as the task asked not to run again.", task);
                return;
            }

            if (!disposalFlag.IsSet)
            {
                ScheduleNextRun(interval, task);
            }
        }
    }
}
