/*
 * Adapts a UCMA ConnectionPool to IWrappedConnectionPool: the read-only properties pass straight
 * through, and the pool's ConnectionAdded and ConnectionRemoved events are re-raised with each
 * RealTimeConnection wrapped in a WrappedRealTimeConnection. The constructor subscribes to the
 * pool's events, and UnregisterEventHandlers detaches those same handlers; until it is called, the
 * pool keeps delivering events to this wrapper. Raising is handed to the execution context rather
 * than done inside the pool's handler.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma40.Signaling {

	internal sealed class WrappedConnectionPool : IWrappedConnectionPool, IEventWrapper {

		#region private instance fields

		private readonly ConnectionPool connectionPool;

		private readonly IExecutionContext executionContext;

		#endregion

		public WrappedConnectionPool(ConnectionPool connectionPool, IExecutionContext executionContext) {

			// verify
			AssertionHelper.NotNull(connectionPool, "connectionPool");
			AssertionHelper.NotNull(executionContext, "executionContext");

			// set
			this.connectionPool = connectionPool;
			this.executionContext = executionContext;

			// configure
			this.connectionPool.ConnectionAdded += OnConnectionAdded;
			// These two handlers are attached once per instance and are exactly the ones
			// UnregisterEventHandlers removes.
			this.connectionPool.ConnectionRemoved += OnConnectionRemoved;
		}

		#region IConnectionPool implementation

		public string HostName {
			get { return this.connectionPool.HostName; }
		}

		public int Port {
			get { return this.connectionPool.Port; }
		}

		public string ProtocolName {
			get { return this.connectionPool.ProtocolName; }
		}

		public int Count {
			get { return this.connectionPool.Count; }
		}

		public int MaximumNumberOfConnections {
			get { return this.connectionPool.MaximumNumberOfConnections; }
		}

		public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>> ConnectionAdded;

		public event EventHandler<WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>> ConnectionRemoved;

        public void UnregisterEventHandlers() {
			this.connectionPool.ConnectionAdded -= OnConnectionAdded;
			this.connectionPool.ConnectionRemoved -= OnConnectionRemoved;
		}

		#endregion

		#region event dispatchers

		private void OnConnectionRemoved(object sender, CollectionChangedEventArgs<RealTimeConnection> collectionChangedEventArgs) {
			// A new wrapper is built for every event, so the object passed on removal is not the
			// same reference as the one passed when that connection was added.
			this.executionContext.Run(RaiseConnectionRemoved, new WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>(new WrappedRealTimeConnection(collectionChangedEventArgs.Item, this)));
		}

		private void OnConnectionAdded(object sender, CollectionChangedEventArgs<RealTimeConnection> collectionChangedEventArgs) {
			// The wrapper gets this pool as its ConnectionPool, letting subscribers trace a
			// connection back to the wrapped pool.
			this.executionContext.Run(RaiseConnectionAdded, new WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection>(new WrappedRealTimeConnection(collectionChangedEventArgs.Item, this)));
		}

		private void RaiseConnectionRemoved(WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> eventArgs) {
			// Reached only through executionContext.Run; the event's backing field is passed by
			// ref to SafeRaise.
			EventUtilities.SafeRaise(this, ref this.ConnectionRemoved, eventArgs);
		}

		private void RaiseConnectionAdded(WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> eventArgs) {
			EventUtilities.SafeRaise(this, ref this.ConnectionAdded, eventArgs);
		}

		#endregion

	}

}
