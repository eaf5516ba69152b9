using System;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// A session expiration strategy that disregards expiration of sessions.
    /// </summary>
    /// <typeparam name="TSession">The type of session.</typeparam>
    public sealed class DisabledSessionExpirationStrategy<TSession> : ISessionExpirationStrategy<TSession> where TSession : ISession
    {
        /// <summary>
        /// The event accessors are empty, so subscriptions are discarded and no handler is ever
        /// called; sessions never expire under this strategy.
        /// </summary>
        public event EventHandler<ExpiredSessionsDetectedEventArgs<TSession>> ExpiredSessionsDetected
        {
            add
            {
            }
            remove
            {
            }
        }

        public void Dispose()
        {
        }
    }
}
