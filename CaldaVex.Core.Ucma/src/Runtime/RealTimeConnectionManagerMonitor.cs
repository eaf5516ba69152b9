/*
 * Logs the lifecycle of outbound connection pools and of their connections on a collaboration
 * platform's connection manager. The constructor subscribes to the manager's pool added and
 * removed events. Each added pool is logged with the platform's trusted domains and then has its
 * connection added and removed events hooked; a removed pool has those handlers unhooked. Dispose
 * reverses the manager subscriptions and unhooks every pool the manager currently lists, including
 * pools present before construction, whose connection events this class never hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Logger = CaldaVex.Core.Common.Logging.Logger;

namespace CaldaVex.Core.Ucma.Runtime
{
	internal class RealTimeConnectionManagerMonitor<TLocalEndpoint, TGroupChatEndpoint> : IDisposable
		where TLocalEndpoint : class, IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
		where TGroupChatEndpoint : class, IWrappedGroupChatEndpoint
	{
		#region Constructors

		public RealTimeConnectionManagerMonitor(IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> collaborationPlatform)
		{
			// Check arguments
			AssertionHelper.NotNull(collaborationPlatform, nameof(collaborationPlatform));

			// Stash it for disposal later.
			CollaborationPlatform = collaborationPlatform;

			// Register for connection pool changes on the platform's connection manager.
			IWrappedRealTimeConnectionManager realTimeConnectionManager = CollaborationPlatform.ConnectionManager;
			// The pool-added handler is an instance method because it reads the platform; the
			// other handlers are static. Dispose removes both subscriptions with the same method
			// references.
			realTimeConnectionManager.ConnectionPoolAdded += OnConnectionManagerConnectionPoolAdded;
			realTimeConnectionManager.ConnectionPoolRemoved += OnConnectionManagerConnectionPoolRemoved;
		}

		protected virtual void AssertCorrectConnectionManagerType(IWrappedRealTimeConnectionManager realTimeConnectionManager)
		{
		}

		#endregion


		#region Instance Properties

		/// <summary>
		/// Kept so Dispose reaches the connection manager through the same platform.
		/// </summary>
		protected IWrappedCollaborationPlatform<TLocalEndpoint, TGroupChatEndpoint> CollaborationPlatform { get; }

		#endregion


		#region Public Methods

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion


		#region Instance Methods

		protected virtual void Dispose(bool disposing)
		{
			// Only the explicit Dispose path touches the connection manager; a call with false
			// does nothing.
			if (!disposing)
			{
				return;
			}

			// Now need to unregister event sources from connection manager
			IWrappedRealTimeConnectionManager realTimeConnectionManager = CollaborationPlatform.ConnectionManager;
			realTimeConnectionManager.ConnectionPoolAdded -= OnConnectionManagerConnectionPoolAdded;
			realTimeConnectionManager.ConnectionPoolRemoved -= OnConnectionManagerConnectionPoolRemoved;

			// And unregister event handlers from connection pools
			foreach (IWrappedConnectionPool connectionPool in realTimeConnectionManager.ConnectionPools)
			{
				// Walks the manager's current pool list, which also covers pools whose removed
				// event this monitor never handled.
				CleanUpConnectionPoolEventHandlers(connectionPool);
			}
		}

		protected static string FormatTrustedDomains(IEnumerable<WrappedTrustedDomain> trustedDomains)
		{
			// Check arguments
			AssertionHelper.NotNull(trustedDomains, nameof(trustedDomains));

			// Example: two domains give "[Name='a', Mode='x'],[Name='b', Mode='y']"; an empty
			// sequence gives an empty string.
			return string.Join(",", trustedDomains.Select(trustedDomain => $"[Name='{trustedDomain.DomainName}', Mode='{trustedDomain.DomainMode}']"));
		}

		#endregion


		#region Static Methods

		/// <summary>
		/// Static so the static cleanup method can detach it from any pool. The pool is read from
		/// the event item, not from the sender.
		/// </summary>
		private static void OnConnectionPoolConnectionRemoved(object sender, WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> collectionChangedEventArgs)
		{
			IWrappedConnectionPool connectionPool = collectionChangedEventArgs.Item.ConnectionPool;
			// The counts are read when the handler runs, so they reflect the pool after the
			// change.
			Logger.Info("An outbound connection has been removed from collaboration platform connection pool for host name '{0}'. There are now '{1}' of a maximum of '{2}' connections in the pool.", connectionPool.HostName, connectionPool.Count, connectionPool.MaximumNumberOfConnections);
		}

		private static void OnConnectionPoolConnectionAdded(object sender, WrappedCollectionChangedEventArgs<IWrappedRealTimeConnection> collectionChangedEventArgs)
		{
			IWrappedConnectionPool connectionPool = collectionChangedEventArgs.Item.ConnectionPool;
			Logger.Info("An outbound connection has been added to collaboration platform connection pool for host name '{0}'. There are now '{1}' of a maximum of '{2}' connections in the pool.", connectionPool.HostName, connectionPool.Count, connectionPool.MaximumNumberOfConnections);
		}

		/// <summary>
		/// Needs no instance state: it logs, then detaches this monitor's connection handlers from
		/// the pool that left.
		/// </summary>
		private static void OnConnectionManagerConnectionPoolRemoved(object sender, WrappedCollectionChangedEventArgs<IWrappedConnectionPool> collectionChangedEventArgs)
		{
			IWrappedConnectionPool connectionPool = collectionChangedEventArgs.Item;
			Logger.Info("An outbound collaboration platform connection pool to host '{0}' on port '{1}' and protocol '{2}' has been removed.", connectionPool.HostName, connectionPool.Port, connectionPool.ProtocolName);

			// Cleanup that pool registrations
			CleanUpConnectionPoolEventHandlers(connectionPool);
		}

		#endregion


		#region Event Handling

		private void OnConnectionManagerConnectionPoolAdded(object sender, WrappedCollectionChangedEventArgs<IWrappedConnectionPool> collectionChangedEventArgs)
		{
			// Monitor the connection pool
			IWrappedConnectionPool connectionPool = collectionChangedEventArgs.Item;
			// The trusted domains are fetched anew for each added pool, so the log shows them as
			// they stand at that moment.
			Logger.Info("An outbound collaboration platform connection pool to host '{0}' on port '{1}' and protocol '{2}' has been added. The inbound allowed domains are '{3}'.", connectionPool.HostName, connectionPool.Port, connectionPool.ProtocolName, FormatTrustedDomains(CollaborationPlatform.GetTrustedDomains()));
			// Connection-level logging starts only from here, for pools announced after the
			// monitor subscribed.
			collectionChangedEventArgs.Item.ConnectionAdded += OnConnectionPoolConnectionAdded;
			collectionChangedEventArgs.Item.ConnectionRemoved += OnConnectionPoolConnectionRemoved;
		}

		private static void CleanUpConnectionPoolEventHandlers(IWrappedConnectionPool connectionPool)
		{
			// Check arguments
			AssertionHelper.NotNull(connectionPool, nameof(connectionPool));

			// Both handlers are removed before UnregisterEventHandlers is called on the pool.
			// Removal uses the same static method references that were added.
			connectionPool.ConnectionAdded -= OnConnectionPoolConnectionAdded;
			connectionPool.ConnectionRemoved -= OnConnectionPoolConnectionRemoved;

			// This is to clear the connection pool event monitors.
			connectionPool.UnregisterEventHandlers();
		}

		#endregion
	}
}
