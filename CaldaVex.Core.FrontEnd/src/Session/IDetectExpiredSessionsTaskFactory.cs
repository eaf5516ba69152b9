/*
 * Builds an expired-session detection task from a session cache, an expiration policy and a
 * description string.
 */
namespace CaldaVex.Core.FrontEnd.Session
{
    public interface IDetectExpiredSessionsTaskFactory<TSession> where TSession : ISession
    {
        IDetectExpiredSessionsTask<TSession> CreateDetectExpiredSessionsTask(
            ISessionsCache<TSession> sessionsCache, ISessionExpirationPolicy<TSession> sessionExpirationPolicy, string sessionDescription);
    }
}
