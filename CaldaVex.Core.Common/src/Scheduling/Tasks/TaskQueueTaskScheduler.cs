using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// An <see cref="ITaskQueueTaskScheduler"/>: its timer waits, then the task is run by the queue, in order with
    /// the queue's other tasks.
    /// </summary>
    public sealed class TaskQueueTaskScheduler : ITaskQueueTaskScheduler
    {
        private readonly IScheduledTaskTimer scheduledTaskTimer;
        private readonly IScheduledTaskQueue scheduledTaskQueue;

        /// <summary>
        /// Constructs a new <see cref="TaskQueueTaskScheduler"/>.
        /// </summary>
        /// <param name="scheduledTaskTimer">Waits before each run.</param>
        /// <param name="scheduledTaskQueue">Runs the task.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any parameter is null.</exception>
        public TaskQueueTaskScheduler(IScheduledTaskTimer scheduledTaskTimer, IScheduledTaskQueue scheduledTaskQueue)
        {
            AssertionHelper.NotNull(scheduledTaskTimer, nameof(scheduledTaskTimer));
            AssertionHelper.NotNull(scheduledTaskQueue, nameof(scheduledTaskQueue));

            this.scheduledTaskTimer = scheduledTaskTimer;
            this.scheduledTaskQueue = scheduledTaskQueue;
        }

        /// <see cref="ITaskQueueTaskScheduler.SetTask"/>
        public void SetTask(ISchedulableTask task)
        {
            AssertionHelper.NotNull(task, nameof(task));

            scheduledTaskTimer.SetTask(new SchedulableActionTask("Queue task " + task, () => scheduledTaskQueue.Enqueue(task)));
        }

        /// <see cref="ITaskQueueTaskScheduler.Schedule"/>
        public void Schedule()
        {
            scheduledTaskTimer.Schedule();
        }

        /// <summary>
        /// Disposes the timer; the queue belongs to others.
        /// </summary>
        public void Dispose()
        {
            scheduledTaskTimer.Dispose();
        }
    }
}
