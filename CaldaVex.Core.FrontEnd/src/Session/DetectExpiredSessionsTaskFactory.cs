/*
 * Creates a new DetectExpiredSessionsTask on each call, bound to the given cache, expiration
 * policy and description.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// A factory that supplies detect expired sessions task instances.
    /// </summary>
    public sealed class DetectExpiredSessionsTaskFactory<TSession> : IDetectExpiredSessionsTaskFactory<TSession> where TSession : ISession
    {
        public IDetectExpiredSessionsTask<TSession> CreateDetectExpiredSessionsTask(ISessionsCache<TSession> sessionsCache, ISessionExpirationPolicy<TSession> sessionExpirationPolicy, string sessionDescription)
        {
            // Null arguments are rejected here before construction, and the task's constructor
            // repeats the same checks.
            AssertionHelper.NotNull(sessionsCache, nameof(sessionsCache));
            AssertionHelper.NotNull(sessionExpirationPolicy, nameof(sessionExpirationPolicy));
            AssertionHelper.NotNull(sessionDescription, nameof(sessionDescription));

            // Each call returns a separate instance, so event subscriptions on one task do not
            // reach another.
            return new DetectExpiredSessionsTask<TSession>(sessionsCache, sessionExpirationPolicy, sessionDescription);
        }
    }
}
