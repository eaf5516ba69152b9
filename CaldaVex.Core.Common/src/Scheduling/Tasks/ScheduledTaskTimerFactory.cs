namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Creates timers that wait and run their tasks on the thread pool.
    /// </summary>
    public sealed class ScheduledTaskTimerFactory : IScheduledTaskTimerFactory
    {
        /// <see cref="IScheduledTaskTimerFactory.CreateScheduledTaskTimer"/>
        public IScheduledTaskTimer CreateScheduledTaskTimer(ISchedulingPolicy schedulingPolicy)
        {
            return new SchedulerServiceScheduledTaskTimer(schedulingPolicy);
        }

        /// <see cref="IScheduledTaskTimerFactory.CreateBufferedTaskTimer"/>
        public IScheduledTaskTimer CreateBufferedTaskTimer(IScheduledTaskTimer scheduledTaskTimer)
        {
            return new BufferedScheduledTaskTimer(scheduledTaskTimer);
        }
    }
}
