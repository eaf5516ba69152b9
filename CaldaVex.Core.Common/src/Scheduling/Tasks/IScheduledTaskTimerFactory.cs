namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Creates scheduled task timers.
    /// </summary>
    public interface IScheduledTaskTimerFactory
    {
        /// <summary>
        /// Creates a timer whose waits come from <paramref name="schedulingPolicy"/>.
        /// </summary>
        /// <param name="schedulingPolicy">Gives the wait before each run.</param>
        IScheduledTaskTimer CreateScheduledTaskTimer(ISchedulingPolicy schedulingPolicy);

        /// <summary>
        /// Creates a timer over <paramref name="scheduledTaskTimer"/> whose task never overlaps itself: a schedule made
        /// while it runs gives one more run afterwards.
        /// </summary>
        /// <param name="scheduledTaskTimer">The timer that waits.</param>
        IScheduledTaskTimer CreateBufferedTaskTimer(IScheduledTaskTimer scheduledTaskTimer);
    }
}
