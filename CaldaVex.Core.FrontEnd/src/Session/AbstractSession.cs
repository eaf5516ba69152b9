using System;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// Represents a session, maintaining information and service for a particular session.
    /// </summary>
    public abstract class AbstractSession : ISession
    {
        /// <summary>
        /// Fired when the session have been disconnected.
        /// </summary>
        public event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Gets a unique identifier for this session.
        /// </summary>
        public virtual string SessionId { get; protected set; }

        /// <summary>
        /// Gets the date/time when the last activity occurred on this session.
        /// </summary>
        public abstract DateTimeOffset LastActivityTime { get; }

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
        }

        /// <summary>
        /// Notifies this instance that the session has been disconnected.
        /// </summary>
        protected void NotifyDisconnected()
        {
            // Raising happens through the ref to the backing field, so the current delegate is
            // used even if handlers change at the same moment.
            EventUtilities.SafeRaise(this, ref Disconnected, EventArgs.Empty);
        }
    }
}
