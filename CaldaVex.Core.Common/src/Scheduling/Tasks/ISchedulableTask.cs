namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// A piece of work that timers, runners and task queues run.
    /// </summary>
    public interface ISchedulableTask
    {
        /// <summary>
        /// Runs the work.
        /// </summary>
        /// <returns>True to keep the task scheduled, false to stop a runner that repeats it.</returns>
        bool Run();
    }
}
