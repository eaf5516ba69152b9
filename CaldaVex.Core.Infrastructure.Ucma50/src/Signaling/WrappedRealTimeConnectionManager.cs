/*
 * Tracks the connection pools of a UCMA RealTimeConnectionManager, keeping one
 * WrappedConnectionPool per host name and re-raising pool additions and removals as events with
 * wrapped arguments. The manager's notifications update the dictionary directly on the thread that
 * delivers them. Only the raising of ConnectionPoolAdded or ConnectionPoolRemoved is handed to the
 * execution context. UnregisterEventHandlers detaches from the manager and then from every pool
 * still tracked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling {
    internal class WrappedRealTimeConnectionManager<TRealTimeConnectionManager> : IWrappedRealTimeConnectionManager, IEventWrapper
        where TRealTimeConnectionManager : RealTimeConnectionManager {
        readonly Dictionary<string, IWrappedConnectionPool> connectionPools;

        public WrappedRealTimeConnectionManager(TRealTimeConnectionManager realTimeConnectionManager, IExecutionContext executionContext) {
            AssertionHelper.NotNull(realTimeConnectionManager, "realTimeConnectionManager");
            AssertionHelper.NotNull(executionContext, "executionContext");

            RealTimeConnectionManager = realTimeConnectionManager;
            ExecutionContext = executionContext;
            // Host names compare without regard to case, so pools reported for example.com and
            // EXAMPLE.COM share one entry and the second is ignored.
            connectionPools = new Dictionary<string, IWrappedConnectionPool>(StringComparer.OrdinalIgnoreCase);
            RealTimeConnectionManager.ConnectionPoolAdded += OnConnectionPoolAdded;
            RealTimeConnectionManager.ConnectionPoolRemoved += OnConnectionPoolRemoved;
        }

        #region IWrappedRealTimeConnectionManager Members

        public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedConnectionPool>> ConnectionPoolAdded;
        public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedConnectionPool>> ConnectionPoolRemoved;

        public IEnumerable<IWrappedConnectionPool> ConnectionPools {
            // Returns the dictionary's live value collection, so enumerating it sees later
            // additions and removals rather than a copy.
            get { return connectionPools.Values; }
        }

        #endregion

        #region ExecutionContext and RealTimeConnectionManager properties

        protected TRealTimeConnectionManager RealTimeConnectionManager { get; }

        protected IExecutionContext ExecutionContext { get; }

        #endregion

        #region IEventWrapper Members

        /// <summary>
        /// Virtual so derived classes can detach their own handlers. An override should still call
        /// this method so the manager and pool subscriptions are released.
        /// </summary>
        public virtual void UnregisterEventHandlers() {
            RealTimeConnectionManager.ConnectionPoolAdded -= OnConnectionPoolAdded;
            RealTimeConnectionManager.ConnectionPoolRemoved -= OnConnectionPoolRemoved;
            // The cast holds because every value was created as a WrappedConnectionPool in
            // OnConnectionPoolAdded. Pools stay in the dictionary after this loop.
            foreach (var connectionPool in connectionPools.Values) {
                ((IEventWrapper)connectionPool).UnregisterEventHandlers();
            }
        }

        #endregion

        #region Notification Event Handlers

        private void OnConnectionPoolRemoved(object sender, CollectionChangedEventArgs<ConnectionPool> collectionChangedEventArgs) {
            string hostName = collectionChangedEventArgs.Item.HostName;
            // A removal for a host name that was never recorded, such as the second of two pools
            // sharing a name, is dropped without raising an event.
            if (!connectionPools.ContainsKey(hostName)) {
                return;
            }

            var connectionPool = connectionPools[hostName];
            // The entry is removed before the event is handed to the execution context, so any
            // handler finds the pool already gone from ConnectionPools.
            connectionPools.Remove(hostName);
            ExecutionContext.Run(RaiseConnectionPoolRemoved, new WrappedCollectionChangedEventArgs<IWrappedConnectionPool>(connectionPool));
        }

        private void OnConnectionPoolAdded(object sender, CollectionChangedEventArgs<ConnectionPool> collectionChangedEventArgs) {
            string hostName = collectionChangedEventArgs.Item.HostName;
            if (connectionPools.ContainsKey(hostName)) {
                return;
            }

            // Wrapping subscribes the new pool wrapper to its pool's connection events at once,
            // before the added event reaches subscribers.
            var connectionPool = new WrappedConnectionPool(collectionChangedEventArgs.Item, ExecutionContext);
            connectionPools.Add(hostName, connectionPool);
            ExecutionContext.Run(RaiseConnectionPoolAdded, new WrappedCollectionChangedEventArgs<IWrappedConnectionPool>(connectionPool));
        }

        #endregion

        #region Execution context entry-points

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RaiseConnectionPoolRemoved(WrappedCollectionChangedEventArgs<IWrappedConnectionPool> ccea) {
            EventUtilities.SafeRaise(this, ref ConnectionPoolRemoved, ccea);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RaiseConnectionPoolAdded(WrappedCollectionChangedEventArgs<IWrappedConnectionPool> ccea) {
            EventUtilities.SafeRaise(this, ref ConnectionPoolAdded, ccea);
        }

        #endregion
    }
}
