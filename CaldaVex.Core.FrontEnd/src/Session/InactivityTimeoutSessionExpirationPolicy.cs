using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// A session expiration policy which expires sessions which are inactive for a specific amount of time.
    /// </summary>
    /// <typeparam name="TSession">The type of session.</typeparam>
    public sealed class InactivityTimeoutSessionExpirationPolicy<TSession> : ISessionExpirationPolicy<TSession> where TSession : ISession
    {
        private readonly TimeSpan expirationInterval;
        private readonly ITimestampProvider timestampProvider;

        /// <summary>
        /// Creates a new InactivityTimeoutSessionExpirationPolicy instance.
        /// </summary>
        /// <param name="expirationInterval">The interval of session inactivity required to deem a session expired.</param>
        /// <param name="timestampProvider">The timestamp provider used by this instance to acquire the current time.</param>
        public InactivityTimeoutSessionExpirationPolicy(TimeSpan expirationInterval, ITimestampProvider timestampProvider)
        {
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));

            this.expirationInterval = expirationInterval;
            this.timestampProvider = timestampProvider;
        }

        /// <summary>
        /// Returns the subset of the specified sessions that are deemed to be expired according to this policy.
        /// </summary>
        /// <param name="sessions">The sessions to evaluate.</param>
        /// <returns>The expired sessions.</returns>
        public IEnumerable<TSession> GetExpiredSessions(IEnumerable<TSession> sessions)
        {
            var currentTime = timestampProvider.GetDateTimeOffset();
            // A session expires when its last activity is strictly earlier than now minus the
            // interval. With a 20-minute interval at 10:30, activity at 10:09 expires and activity
            // at exactly 10:10 does not.
            var expirationTime = currentTime.Subtract(expirationInterval);

            // The result is materialised, so the task's repeated Any and Count calls reuse a
            // single evaluation taken at one point in time.
            return sessions.Where(s => s.LastActivityTime < expirationTime).ToList();
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        public override string ToString()
        {
            return string.Format("[Inactivity Timeout Session Expiration Policy: Expiration Interval='{0}']", expirationInterval);
        }
    }
}
