/*
 * Disposable service that starts with an initial local endpoint, terminates asynchronously and
 * raises Disconnected events.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;

namespace CaldaVex.Core.Ucma.Session
{
    internal interface IDependentService<in TLocalEndpoint> : IDisposable
    {
        event EventHandler<DisconnectedEventArgs> Disconnected;

        Task InitializeAsync(TLocalEndpoint initialLocalEndpoint);
        Task TerminateAsync();
    }
}
