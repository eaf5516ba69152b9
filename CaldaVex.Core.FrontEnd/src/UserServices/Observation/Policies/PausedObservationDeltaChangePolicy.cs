using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Defines a <see cref="IDeltaChangePolicy"/> in which subscriptions are kept synchronized in the context that
    /// observation is in a "paused" state and consider user inactively.
    /// </summary>
    internal sealed class PausedObservationDeltaChangePolicy : BaseDeltaChangePolicy
    {
        
        /// <summary>
        /// Adds no behaviour of its own; the scheduler is passed straight to the base policy.
        /// </summary>
        public PausedObservationDeltaChangePolicy(
            IScheduledTaskTimer unreadNotificationsScheduler) : base(unreadNotificationsScheduler)
        {
        }
    }
}
