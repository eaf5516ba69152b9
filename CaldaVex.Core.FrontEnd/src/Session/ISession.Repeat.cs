using System;

namespace CaldaVex.Core.FrontEnd.Session
{
    /// <summary>
    /// Represents a session, maintaining information and service for a particular session.
    /// <para/>
    /// Implementations must be thread safe.
    /// </summary>
    public interface ISession : IDisposable
    {
        /// <summary>
        /// Gets a unique identifier for this session.
        /// </summary>
        string SessionId { get; }

        /// <summary>
        /// Gets the date/time when the last activity occurred on this session.
        /// </summary>
        DateTimeOffset LastActivityTime { get; }
    }
}
