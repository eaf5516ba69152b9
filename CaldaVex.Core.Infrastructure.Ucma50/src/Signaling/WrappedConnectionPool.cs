/*
 * Adapts a UCMA ConnectionPool to IWrappedConnectionPool. Its read-only properties pass straight
 * through to the pool. Its ConnectionAdded and ConnectionRemoved events are re-raised as events
 * that carry WrappedRealTimeConnection objects. Each underlying notification is wrapped on the
 * thread that delivered it and then handed to the execution context, which calls the matching
 * Raise method. The subscriptions to the pool are made in the constructor and last until
 * UnregisterEventHandlers is called.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Signaling {
    internal sealed class WrappedConnectionPool : IWrappedConnectionPool, IEventWrapper {
        private readonly ConnectionPool connectionPool;
        private readonly IExecutionContext executionContext;

        public WrappedConnectionPool(ConnectionPool connectionPool, IExecutionContext executionContext) {
            AssertionHelper.NotNull(connectionPool, "connectionPool");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.connectionPool = connectionPool;
            this.executionContext = executionContext;
            // Subscribing here means notifications can arrive as soon as construction finishes.
            // The pool's delegates also keep this wrapper reachable until UnregisterEventHandlers
            // detaches them.
            this.connectionPool.ConnectionAdded += OnConnectionAdded;
            this.connectionPool.ConnectionRemoved += OnConnectionRemoved;
        }

        #region IWrappedConnectionPool Members

        public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>> ConnectionAdded;
        public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>> ConnectionRemoved;

        /// <summary>
        /// These properties read the pool on every call, so values such as Count reflect its
        /// current state rather than a snapshot taken at construction.
        /// </summary>
        public string HostName {
            get { return connectionPool.HostName; }
        }

        public int Port {
            get { return connectionPool.Port; }
        }

        public string ProtocolName {
            get { return connectionPool.ProtocolName; }
        }

        public int Count {
            get { return connectionPool.Count; }
        }

        public int MaximumNumberOfConnections {
            get { return connectionPool.MaximumNumberOfConnections; }
        }

        #endregion

        #region IEventWrapper Members

        public void UnregisterEventHandlers() {
            connectionPool.ConnectionAdded -= OnConnectionAdded;
            connectionPool.ConnectionRemoved -= OnConnectionRemoved;
        }

        #endregion

        #region Notification Event Handlers

        private void OnConnectionRemoved(object sender, CollectionChangedEventArgs<RealTimeConnection> collectionChangedEventArgs) {
            // A new WrappedRealTimeConnection is built for each notification, so the added event
            // and a later removed event for the same connection carry different wrapper instances.
            // Compare them by the underlying data, not by reference.
            executionContext.Run(RaiseConnectionRemoved,
                new WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>(new WrappedRealTimeConnection(collectionChangedEventArgs.Item, this)));
        }

        private void OnConnectionAdded(object sender, CollectionChangedEventArgs<RealTimeConnection> collectionChangedEventArgs) {
            executionContext.Run(RaiseConnectionAdded,
                new WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>(new WrappedRealTimeConnection(collectionChangedEventArgs.Item, this)));
        }

        #endregion

        #region Execution context entry-points

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RaiseConnectionRemoved(WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> collectionChangedEventArgs) {
            // Called only through executionContext.Run from OnConnectionRemoved, never directly
            // from the pool's notification; RaiseConnectionAdded is reached the same way from
            // OnConnectionAdded.
            EventUtilities.SafeRaise(this, ref ConnectionRemoved, collectionChangedEventArgs);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RaiseConnectionAdded(WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> collectionChangedEventArgs) {
            EventUtilities.SafeRaise(this, ref ConnectionAdded, collectionChangedEventArgs);
        }

        #endregion
    }
}
