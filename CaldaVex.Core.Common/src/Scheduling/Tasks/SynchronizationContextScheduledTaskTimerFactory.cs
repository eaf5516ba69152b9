using System.Threading;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Common.Scheduling.Tasks
{
    /// <summary>
    /// Creates timers that wait on a scheduler service and run their tasks on a synchronization context.
    /// </summary>
    public sealed class SynchronizationContextScheduledTaskTimerFactory : IScheduledTaskTimerFactory
    {
        private readonly ISchedulerService schedulerService;
        private readonly SynchronizationContext synchronizationContext;

        /// <summary>
        /// Constructs a new <see cref="SynchronizationContextScheduledTaskTimerFactory"/>.
        /// </summary>
        /// <param name="schedulerService">Waits for the timers.</param>
        /// <param name="synchronizationContext">Runs the timers' tasks.</param>
        /// <exception cref="System.ArgumentNullException">Thrown if any parameter is null.</exception>
        public SynchronizationContextScheduledTaskTimerFactory(ISchedulerService schedulerService, SynchronizationContext synchronizationContext)
        {
            AssertionHelper.NotNull(schedulerService, nameof(schedulerService));
            AssertionHelper.NotNull(synchronizationContext, nameof(synchronizationContext));

            this.schedulerService = schedulerService;
            this.synchronizationContext = synchronizationContext;
        }

        /// <see cref="IScheduledTaskTimerFactory.CreateScheduledTaskTimer"/>
        public IScheduledTaskTimer CreateScheduledTaskTimer(ISchedulingPolicy schedulingPolicy)
        {
            return new SchedulerServiceScheduledTaskTimer(schedulingPolicy, schedulerService, synchronizationContext);
        }

        /// <see cref="IScheduledTaskTimerFactory.CreateBufferedTaskTimer"/>
        public IScheduledTaskTimer CreateBufferedTaskTimer(IScheduledTaskTimer scheduledTaskTimer)
        {
            return new BufferedScheduledTaskTimer(scheduledTaskTimer);
        }
    }
}
