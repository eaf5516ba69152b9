/*
 * Extends the connection manager with events for incoming connections being added or removed, and
 * for TLS negotiation that fails on an incoming connection.
 */
using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Cryptography.X509Certificates;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    public interface IWrappedRealTimeServerConnectionManager : IWrappedRealTimeConnectionManager
    {
        event EventHandler<WrappedIncomingConnectionAddedEventArgs>? IncomingConnectionAdded;

        event EventHandler<WrappedIncomingConnectionRemovedEventArgs>? IncomingConnectionRemoved;

        /// <summary>
        /// ErrorEventArgs carries the exception that describes the failure.
        /// </summary>
        event EventHandler<ErrorEventArgs>? IncomingTlsNegotiationFailed;
    }
}
