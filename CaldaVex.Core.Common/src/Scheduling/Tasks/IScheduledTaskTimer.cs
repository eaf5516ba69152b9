using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Runs its task once after the wait its policy gives, each time it is scheduled.
    /// </summary>
    public interface IScheduledTaskTimer : IDisposable
    {
        /// <summary>
        /// Sets the task to run.
        /// </summary>
        /// <param name="task">The task.</param>
        void SetTask(ISchedulableTask task);

        /// <summary>
        /// Schedules one run of the task; while a run is pending, further calls have no effect.
        /// </summary>
        void Schedule();
    }
}
