using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Runs tasks one at a time in the order they were enqueued.
    /// </summary>
    public interface IScheduledTaskQueue : IDisposable
    {
        /// <summary>
        /// Starts running tasks; tasks enqueued before run now.
        /// </summary>
        void Start();

        /// <summary>
        /// Queues a task.
        /// </summary>
        /// <param name="task">The task.</param>
        void Enqueue(ISchedulableTask task);
    }
}
