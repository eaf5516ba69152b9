/*
 * Disposable client session with an id, a last activity time and a Disconnected event.
 */
using System;

namespace CaldaVex.Core.FrontEnd.Session
{
    public interface ISession : IDisposable
    {
        event EventHandler<EventArgs> Disconnected;

        string SessionId { get; }

        DateTimeOffset LastActivityTime { get; }
    }
}
