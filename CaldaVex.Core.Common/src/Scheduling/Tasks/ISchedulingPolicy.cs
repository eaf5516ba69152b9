using System;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Decides how long a timer waits before each run of its task.
    /// </summary>
    public interface ISchedulingPolicy
    {
        /// <summary>
        /// Gives the wait before the next run.
        /// </summary>
        TimeSpan GetNextTimeout();

        /// <summary>
        /// Returns the policy to its first wait.
        /// </summary>
        void Reset();
    }
}
