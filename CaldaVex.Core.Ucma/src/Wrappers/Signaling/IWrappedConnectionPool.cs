using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    /// <summary>
    /// Represents a <see cref="WrappedSipTransportType.Tcp"/> or <see cref="WrappedSipTransportType.Tls"/> connection manager.
    /// </summary>
    public interface IWrappedConnectionPool : IEventWrapper
    {
        /// <summary>
        /// Occurs when a <see cref="IWrappedRealTimeConnection"/> has been added to the connection pool.
        /// </summary>
        event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>>? ConnectionAdded;

        /// <summary>
        /// Occurs when a <see cref="IWrappedRealTimeConnection"/> has been removed from the connection pool.
        /// </summary>
        event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>>? ConnectionRemoved;

        /// <summary>
        /// Gets the port number of the current <see cref="IWrappedConnectionPool"/>.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Gets the transport protocol name of the current <see cref="IWrappedConnectionPool"/> instance.
        /// </summary>
        string ProtocolName { get; }

        /// <summary>
        /// Gets the number of <see cref="IWrappedRealTimeConnection"/> instances in the current collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the maximum number of <see cref="IWrappedRealTimeConnection"/> objects allowed in the <see cref="IWrappedConnectionPool"/>.
        /// </summary>
        int MaximumNumberOfConnections { get; }

        /// <summary>
        /// Gets the host name of the current <see cref="IWrappedConnectionPool"/> instance.
        /// </summary>
        string HostName { get; }
    }
}
