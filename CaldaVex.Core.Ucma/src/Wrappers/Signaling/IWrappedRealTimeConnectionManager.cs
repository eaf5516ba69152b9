/*
 * Interface for an event wrapper that lists its connection pools and raises events as pools are
 * added to or removed from it.
 */
using CaldaVex.Core.Ucma.Wrappers.Utilities;

using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Ucma.Wrappers.Signaling
{
    public interface IWrappedRealTimeConnectionManager : IEventWrapper
    {
        event EventHandler<WrappedCollectionChangedEventArgs<IWrappedConnectionPool>>? ConnectionPoolAdded;

        event EventHandler<WrappedCollectionChangedEventArgs<IWrappedConnectionPool>>? ConnectionPoolRemoved;

        /// <summary>
        /// Changes to this sequence are reported through the two events above.
        /// </summary>
        IEnumerable<IWrappedConnectionPool> ConnectionPools { get; }
    }
}
