using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// Event arguments identifying one or more expired sessions.
    /// </summary>
    /// <typeparam name="TSession">The type of session.</typeparam>
    public sealed class ExpiredSessionsDetectedEventArgs<TSession> : EventArgs where TSession : ISession
    {
        /// <summary>
        /// Creates a new ExpiredSessionsDetectedEventArgs instance.
        /// </summary>
        /// <param name="expiredSessions">A collection containing the expired sessions.</param>
        public ExpiredSessionsDetectedEventArgs(IEnumerable<TSession> expiredSessions)
        {
            // Null is rejected. An empty sequence is accepted, although the detection task never
            // raises with one.
            AssertionHelper.NotNull(expiredSessions, nameof(expiredSessions));

            ExpiredSessions = expiredSessions;
        }

        /// <summary>
        /// Gets a collection containing expired sessions.
        /// </summary>
        public IEnumerable<TSession> ExpiredSessions { get; }
    }
}
