/*
 * Disposable listener with a Start method and a ConnectionAvailable event for new connections.
 */
using System;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    public interface IPersistentConnectionListener : IDisposable
    {
        event EventHandler<ConnectionAvailableEventArgs> ConnectionAvailable;
        void Start();
    }
}
