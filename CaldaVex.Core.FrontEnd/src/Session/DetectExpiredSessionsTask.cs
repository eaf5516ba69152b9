/*
 * Runs one pass of expired-session detection. It reads all sessions from the cache, hands them to
 * the expiration policy, and raises ExpiredSessionsDetected with the policy's result when anything
 * has expired. It removes nothing itself; what happens to the reported sessions is up to the
 * event's subscribers. Run logs and returns true in each of its three outcomes: no sessions, none
 * expired, or event raised.
 */
using System;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// A real implementation of an <see cref="IDetectExpiredSessionsTask{TSession}"/>.
    /// </summary>
    internal sealed class DetectExpiredSessionsTask<TSession> : IDetectExpiredSessionsTask<TSession> where TSession : ISession
    {
        /// <summary>
        /// Appears only in log messages, to name the kind of session being checked.
        /// </summary>
        private readonly string sessionDescription;
        private readonly ISessionsCache<TSession> sessionsCache;
        /// <summary>
        /// Decides which sessions count as expired; ToString also includes its text.
        /// </summary>
        private readonly ISessionExpirationPolicy<TSession> sessionExpirationPolicy;

        /// <summary>
        /// Creates a new DetectExpiredSessionsTask instance.
        /// </summary>
        /// <param name="sessionsCache">The sessions cache for use by this task.</param>
        /// <param name="sessionExpirationPolicy">The session expiration policy for use by this task.</param>
        /// <param name="sessionDescription">A description of the session.</param>
        internal DetectExpiredSessionsTask(ISessionsCache<TSession> sessionsCache, ISessionExpirationPolicy<TSession> sessionExpirationPolicy, string sessionDescription)
        {
            AssertionHelper.NotNull(sessionsCache, nameof(sessionsCache));
            AssertionHelper.NotNull(sessionExpirationPolicy, nameof(sessionExpirationPolicy));
            AssertionHelper.NotNull(sessionDescription, nameof(sessionDescription));

            this.sessionsCache = sessionsCache;
            this.sessionExpirationPolicy = sessionExpirationPolicy;
            this.sessionDescription = sessionDescription;
        }

        /// <summary>
        /// Raised at most once per Run, and only when the policy reports at least one expired
        /// session.
        /// </summary>
        public event EventHandler<ExpiredSessionsDetectedEventArgs<TSession>> ExpiredSessionsDetected;

        public bool Run()
        {
            Logger.Verbose("Beginning scheduled task to detect expired {0} sessions by fetching all current sessions.", sessionDescription);

            // Get all sessions.
            var sessions = sessionsCache.GetAllSessions();
            // With an empty cache, the policy is never asked and no event is raised.
            if (!sessions.Any())
            {
                Logger.Info("The scheduled task to detect expired {0} sessions has been abandoned as there are no current sessions.", sessionDescription);
                return true;
            }

            var totalSessionsCount = sessions.Count();
            Logger.Verbose("Checking for expired {0} sessions from a total of '{1}' sessions using expiration policy '{2}'.", sessionDescription, totalSessionsCount, sessionExpirationPolicy);

            // The policy receives the sequence that was counted above and returns the subset it
            // treats as expired.
            var expiredSessions = sessionExpirationPolicy.GetExpiredSessions(sessions);
            if (!expiredSessions.Any())
            {
                Logger.Info("The scheduled task to detect expired {0} sessions has been abandoned as none of the '{1}' current sessions have violated expiration policy '{2}'.", sessionDescription, totalSessionsCount, sessionExpirationPolicy);
                return true;
            }

            var expiredSessionsCount = expiredSessions.Count();
            Logger.Verbose("Raising event for '{0}' expired {1} sessions from a total of '{2}' that have violated expiration policy '{3}'.", expiredSessionsCount, sessionDescription, totalSessionsCount, sessionExpirationPolicy);
            // The event args carry the policy's result as is, and subscribers enumerate it
            // themselves.
            EventUtilities.SafeRaise(this, ref ExpiredSessionsDetected, new ExpiredSessionsDetectedEventArgs<TSession>(expiredSessions));

            // The remaining count is plain arithmetic on the two counts; for example, 10 sessions
            // with 3 expired reports 7. It does not check what the subscribers actually removed.
            var remainingSessionsCount = totalSessionsCount - expiredSessionsCount;
            Logger.Info("The scheduled task to detect expired {0} sessions has completed and detected '{1}' sessions from a total of '{2}' that have violated expiration policy '{3}'. There are '{4}' active sessions remaining.", sessionDescription, expiredSessionsCount, totalSessionsCount, sessionExpirationPolicy, remainingSessionsCount);
            return true;
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        public override string ToString()
        {
            // Embeds the policy's own text, so the task's string shows which policy it applies.
            return string.Format("[Detect Expired Sessions Task: Expiration Policy='{0}']", sessionExpirationPolicy);
        }
    }
}
