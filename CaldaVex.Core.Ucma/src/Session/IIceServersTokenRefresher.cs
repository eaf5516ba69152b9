/*
 * Disposable holder of the current ICE servers token that raises an event when the token is
 * refreshed.
 */
using System;

using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IIceServersTokenRefresher : IDisposable
    {
        event EventHandler<IceServersConfigurationChangedEventArgs> IceServersTokenRefreshed;

        IceServersToken IceServersToken { get; }
    }
}
