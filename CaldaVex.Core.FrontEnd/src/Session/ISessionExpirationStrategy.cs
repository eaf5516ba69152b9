/*
 * Disposable source of ExpiredSessionsDetected events; it has no method for triggering detection.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Session
{
    public interface ISessionExpirationStrategy<TSession> : IDisposable where TSession : ISession
    {
        event EventHandler<ExpiredSessionsDetectedEventArgs<TSession>> ExpiredSessionsDetected;
    }
}
