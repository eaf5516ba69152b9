using System;
using System.Threading;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="IScheduledTaskTimer"/> that waits on a scheduler service. A schedule made while a run is pending
    /// is merged into it; disposing cancels the pending run and ignores later schedules.
    /// </summary>
    public sealed class SchedulerServiceScheduledTaskTimer : IScheduledTaskTimer
    {
        private readonly object timerLock = new object();
        private readonly ISchedulingPolicy schedulingPolicy;
        private readonly ISchedulerService schedulerService;
        private readonly SynchronizationContext synchronizationContext;
        private readonly CancellationTokenSource disposalTokenSource = new CancellationTokenSource();
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(SchedulerServiceScheduledTaskTimer));
        private ISchedulableTask task;
        private bool isRunPending;

        /// <summary>
        /// Constructs a new <see cref="SchedulerServiceScheduledTaskTimer"/> that waits on the thread pool.
        /// </summary>
        /// <param name="schedulingPolicy">Gives the wait before each run.</param>
        public SchedulerServiceScheduledTaskTimer(ISchedulingPolicy schedulingPolicy) : this(schedulingPolicy, SchedulerService.Default)
        {
        }

        /// <summary>
        /// Constructs a new <see cref="SchedulerServiceScheduledTaskTimer"/>.
        /// </summary>
        /// <param name="schedulingPolicy">Gives the wait before each run.</param>
        /// <param name="schedulerService">Waits and runs the task.</param>
        /// <exception cref="ArgumentNullException">Thrown if any parameter is null.</exception>
        public SchedulerServiceScheduledTaskTimer(ISchedulingPolicy schedulingPolicy, ISchedulerService schedulerService) : this(schedulingPolicy, schedulerService, null)
        {
        }

        internal SchedulerServiceScheduledTaskTimer(ISchedulingPolicy schedulingPolicy, ISchedulerService schedulerService, SynchronizationContext synchronizationContext)
        {
            AssertionHelper.NotNull(schedulingPolicy, nameof(schedulingPolicy));
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));

            this.schedulingPolicy = schedulingPolicy;
            this.schedulerService = schedulerService;
            this.synchronizationContext = synchronizationContext;
        }

        /// <see cref="IScheduledTaskTimer.SetTask"/>
        public void SetTask(ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            lock (timerLock)
            {
                this.task = task;
            }
        }

        /// <see cref="IScheduledTaskTimer.Schedule"/>
        public void Schedule()
        {
            TimeSpan timeout;
            lock (timerLock)
            {
                if (disposalFlag.IsSet)
                {
                    Logger.Verbose("Ignoring request to schedule task '{0}' as timer '{1}' has been disposed.", task, this);
                    return;
                }

                if (isRunPending)
                {
                    return;
                }

                isRunPending = true;
                timeout = schedulingPolicy.GetNextTimeout();
            }

            schedulerService.Schedule(timeout, _ => OnTimeoutElapsed(), null, disposalTokenSource.Token);
        }

        /// <summary>
        /// Cancels the pending run; later schedules are ignored.
        /// </summary>
        public void Dispose()
        {
            lock (timerLock)
            {
                if (!disposalFlag.TrySet())
                {
                    return;
                }
            }

            disposalTokenSource.Cancel();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Scheduler Service Scheduled Task Timer: Policy='{schedulingPolicy}']";
        }

        private void OnTimeoutElapsed()
        {
            ISchedulableTask currentTask;
            lock (timerLock)
            {
                isRunPending = false;
                if (disposalFlag.IsSet)
                {
                    return;
                }

                currentTask = task;
            }

            if (currentTask == null)
            {
                Logger.Warn("Skipping run of timer '{0}' as no task has been set.", this);
                return;
            }

            if (synchronizationContext != null)
            {
                synchronizationContext.Post(state => ((ISchedulableTask)state).Run(), currentTask);
                return;
            }

            currentTask.Run();
        }
    }
}
