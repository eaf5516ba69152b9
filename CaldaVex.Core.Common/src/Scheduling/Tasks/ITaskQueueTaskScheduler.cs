using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Puts its task on a task queue each time its timer runs out.
    /// </summary>
    public interface ITaskQueueTaskScheduler : IDisposable
    {
        /// <summary>
        /// Sets the task to queue.
        /// </summary>
        /// <param name="task">The task.</param>
        void SetTask(ISchedulableTask task);

        /// <summary>
        /// Schedules the task to be queued once the timer runs out.
        /// </summary>
        void Schedule();
    }
}
