using System;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// An abstract sessions manager base class.
    /// </summary>
    /// <typeparam name="TSession">The type of session.</typeparam>
    /// <typeparam name="TSessionsCache">The type of session cache.</typeparam>
    public abstract class AbstractSessionsManager<TSession, TSessionsCache> : IDisposable where TSession : ISession where TSessionsCache : ISessionsCache<TSession>
    {
        /// <summary>
        /// Guarantees disposal runs once, even under concurrent Dispose calls.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("sessions manager");
        private readonly ISessionExpirationStrategy<TSession> sessionExpirationStrategy;

        /// <summary>
        /// Creates a new AbstractSessionsManager instance.
        /// </summary>
        /// <param name="sessionsCache">The sessions cache for use by this instance.</param>
        /// <param name="sessionExpirationStrategy">The session expiration strategy for use by this instance.</param>
        /// <param name="sessionDescription">A description of the session.</param>
        protected AbstractSessionsManager(TSessionsCache sessionsCache, ISessionExpirationStrategy<TSession> sessionExpirationStrategy, string sessionDescription)
        {
            AssertionHelper.NotNull(sessionsCache, nameof(sessionsCache));
            AssertionHelper.NotNull(sessionExpirationStrategy, nameof(sessionExpirationStrategy));
            AssertionHelper.NotNull(sessionDescription, nameof(sessionDescription));

            SessionsCache = sessionsCache;
            this.sessionExpirationStrategy = sessionExpirationStrategy;
            SessionDescription = sessionDescription;
            // This subscription is removed in Dispose(bool), which breaks the reference from the
            // strategy back to this manager.
            this.sessionExpirationStrategy.ExpiredSessionsDetected += OnExpiredSessionsDetected;
        }

        protected string SessionDescription { get; }

        /// <summary>
        /// Gets the sessions cache used by this instance.
        /// </summary>
        protected TSessionsCache SessionsCache { get; }

        /// <summary>
        /// Gets a value that indicates whether this instance has been disposed.
        /// </summary>
        protected bool IsDisposed => disposalFlag.IsSet;

        /// <summary>
        /// Disposes of this instance and releases resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes of this instance and releases resources.
        /// </summary>
        /// <param name="disposing">A value that indicates whether disposal is taking place.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call passes, so overrides of DoDispose run at most once.
            if (!disposalFlag.TrySet())
            {
                return;
            }

            if (disposing)
            {
                // The handler is detached before the strategy is disposed, so no detection raised
                // during teardown reaches a half-disposed manager.
                sessionExpirationStrategy.ExpiredSessionsDetected -= OnExpiredSessionsDetected;
                sessionExpirationStrategy.Dispose();
            }

            DoDispose(disposing);
        }

        /// <summary>
        /// Performs disposal-specific operations. Instances that override this method must not throw exceptions.
        /// </summary>
        /// <param name="disposing">A value that indicates whether disposal is taking place.</param>
        protected virtual void DoDispose(bool disposing)
        {
        }

        /// <summary>
        /// Cleans up the specified session. Instances that override this method must not throw exceptions.
        /// </summary>
        /// <param name="session">The session.</param>
        protected virtual void CleanUpSession(TSession session)
        {
        }

        /// <summary>
        /// Ensures this instance has not been disposed.
        /// </summary>
        /// <param name="operationDescription">A description of the operation to perform. This appears after "Cannot" in the exception message.</param>
        /// <exception cref="ObjectDisposedException">This instance has been disposed.</exception>
        protected void AssertNotDisposed(string operationDescription)
        {
            AssertionHelper.NotNull(operationDescription, nameof(operationDescription));

            disposalFlag.AssertNotDisposed("Cannot " + operationDescription + " as this instance has been disposed.");
        }

        private void OnExpiredSessionsDetected(object sender, ExpiredSessionsDetectedEventArgs<TSession> expiredSessionsDetectedEventArgs)
        {
            // The sequence is materialised once so that the count in the logs and the loop see the
            // same sessions.
            var expiredSessions = expiredSessionsDetectedEventArgs.ExpiredSessions.ToList();
            Logger.Verbose("Handling detection of '{0}' expired {1} sessions by removing the sessions.", expiredSessions.Count, SessionDescription);

            foreach (var expiredSession in expiredSessions)
            {
                Logger.Verbose("Removing {0} session '{1}' as it has been detected as expired.", SessionDescription, expiredSession);
                try
                {
                    // A false result means the session was already removed elsewhere. Skipping
                    // here prevents a session from being cleaned up and disposed twice.
                    if (!SessionsCache.RemoveSession(expiredSession))
                    {
                        Logger.Verbose("Abandoning operation to remove expired {0} session '{1}' as the session has already been removed.", SessionDescription, expiredSession);
                        continue;
                    }

                    // Cleanup runs before Dispose, so overrides still see the session before it is
                    // disposed.
                    CleanUpSession(expiredSession);
                    expiredSession.Dispose();
                    Logger.Info("Removed {0} session '{1}' as it has been detected as expired.", SessionDescription, expiredSession);
                }
                catch (ObjectDisposedException)
                {
                    // Treated as concurrent disposal of the manager: the remaining sessions are
                    // abandoned and the summary log is skipped.
                    return;
                }
            }

            Logger.Info("Removed '{0}' {1} sessions as they have been detected as expired.", expiredSessions.Count, SessionDescription);
        }
    }
}
