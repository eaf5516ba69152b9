using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// A session expiration strategy that has the capability of identifying and reporting on expired sessions.
    /// </summary>
    /// <typeparam name="TSession">The type of session.</typeparam>
    /// <typeparam name="TSessionsCache">The type of session cache.</typeparam>
    public sealed class SessionExpirationStrategy<TSession, TSessionsCache> : ISessionExpirationStrategy<TSession> where TSession : ISession where TSessionsCache : ISessionsCache<TSession>
    {
        private readonly IScheduledTaskRunner detectExpiredExternalSessionsTaskRunner;
        private readonly IDetectExpiredSessionsTask<TSession> detectExpiredSessionsTask;

        /// <summary>
        /// Creates a new SessionExpirationStrategy instance.
        /// </summary>
        /// <param name="sessionsCache">The sessions cache for use by this instance.</param>
        /// <param name="scheduledTaskRunner">The scheduled task runner for use by this instance.</param>
        /// <param name="expirationCheckInterval">The interval between checks for expired sessions.</param>
        /// <param name="sessionExpirationPolicy">The policy to which this instance will adhere.</param>
        /// <param name="detectExpiredSessionsTaskFactory">A factory that supplies detect expired sessions task instances.</param>
        /// <param name="sessionDescription">A description of the session.</param>
        public SessionExpirationStrategy(TSessionsCache sessionsCache, IScheduledTaskRunner scheduledTaskRunner, TimeSpan expirationCheckInterval, ISessionExpirationPolicy<TSession> sessionExpirationPolicy, IDetectExpiredSessionsTaskFactory<TSession> detectExpiredSessionsTaskFactory, string sessionDescription)
        {
            AssertionHelper.NotNull(sessionsCache, nameof(sessionsCache));
            AssertionHelper.NotNull(scheduledTaskRunner, nameof(scheduledTaskRunner));
            AssertionHelper.NotNull(sessionExpirationPolicy, nameof(sessionExpirationPolicy));
            AssertionHelper.NotNull(detectExpiredSessionsTaskFactory, nameof(detectExpiredSessionsTaskFactory));
            AssertionHelper.NotNull(sessionDescription, nameof(sessionDescription));

            // The runner passed in is owned from here on: it is disposed together with this
            // strategy.
            detectExpiredExternalSessionsTaskRunner = scheduledTaskRunner;
            detectExpiredSessionsTask = detectExpiredSessionsTaskFactory.CreateDetectExpiredSessionsTask(sessionsCache, sessionExpirationPolicy, sessionDescription);
            // The handler is subscribed before the runner starts, so no detection from the first
            // run is missed.
            detectExpiredSessionsTask.ExpiredSessionsDetected += OnExpiredSessionsDetected;
            // Scheduling starts in the constructor, so detection can fire before any listener
            // subscribes to this strategy; those results are dropped.
            detectExpiredExternalSessionsTaskRunner.Start(expirationCheckInterval, detectExpiredSessionsTask);
        }

        public event EventHandler<ExpiredSessionsDetectedEventArgs<TSession>> ExpiredSessionsDetected;

        public void Dispose()
        {
            // The runner is stopped before the handler is detached, so a run that finishes in
            // between still forwards its results.
            detectExpiredExternalSessionsTaskRunner.Dispose();
            detectExpiredSessionsTask.ExpiredSessionsDetected -= OnExpiredSessionsDetected;
        }

        private void OnExpiredSessionsDetected(object sender, ExpiredSessionsDetectedEventArgs<TSession> expiredSessionsDetectedEventArgs)
        {
            // This re-raises the task's event with this strategy as the sender, so managers only
            // need to subscribe to the strategy.
            EventUtilities.SafeRaise(this, ref ExpiredSessionsDetected, expiredSessionsDetectedEventArgs);
        }
    }
}
