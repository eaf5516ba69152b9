using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Runs a task at a fixed interval until disposed.
    /// </summary>
    public interface IScheduledTaskRunner : IDisposable
    {
        /// <summary>
        /// Starts running <paramref name="task"/> every <paramref name="interval"/>, the first time after one interval;
        /// the runner stops when the task returns false.
        /// </summary>
        /// <param name="interval">The time between runs.</param>
        /// <param name="task">The task.</param>
        void Start(TimeSpan interval, ISchedulableTask task);
    }
}
