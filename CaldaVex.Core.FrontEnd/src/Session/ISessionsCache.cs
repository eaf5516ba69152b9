/*
 * Disposable session store that lists all sessions and removes one, returning a bool.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Session
{
    public interface ISessionsCache<TSession> : IDisposable where TSession : ISession
    {
        IEnumerable<TSession> GetAllSessions();
        bool RemoveSession(TSession session);
    }
}
