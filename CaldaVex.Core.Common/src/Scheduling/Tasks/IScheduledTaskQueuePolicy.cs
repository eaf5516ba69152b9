namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Decides how a <see cref="ScheduledTaskQueue"/> runs each task and what happens when one throws.
    /// </summary>
    public interface IScheduledTaskQueuePolicy
    {
        /// <summary>
        /// Runs one task of the queue.
        /// </summary>
        /// <param name="task">The task.</param>
        void RunTask(ISchedulableTask task);
    }
}
