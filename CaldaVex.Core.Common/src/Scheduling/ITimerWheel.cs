using System;
using System.Threading;

namespace CaldaVex.Core.Common.Scheduling
{
    /// <summary>
    /// Calls back after a delay; a <see cref="SchedulerService"/> uses the first wheel it is given for its delayed work.
    /// </summary>
    public interface ITimerWheel
    {
        /// <summary>
        /// Calls <paramref name="callback"/> once <paramref name="delay"/> has passed, unless
        /// <paramref name="cancellationToken"/> is cancelled first.
        /// </summary>
        /// <param name="delay">The time to wait.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="cancellationToken">Cancels the callback while it waits.</param>
        void Schedule(TimeSpan delay, Action callback, CancellationToken cancellationToken);
    }
}
