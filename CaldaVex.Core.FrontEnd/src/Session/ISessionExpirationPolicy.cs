/*
 * Reduces a sequence of sessions to the ones this policy treats as expired.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Session
{
    public interface ISessionExpirationPolicy<TSession> where TSession : ISession
    {
        IEnumerable<TSession> GetExpiredSessions(IEnumerable<TSession> sessions);
    }
}
