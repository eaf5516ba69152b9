using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Handles monitoring persistent connections and propagating the disconnection event as appropriate.
    /// </summary>
    internal sealed class PersistentConnectionMonitor : IPersistentConnectionMonitor
    {
        public event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Whether a persistent connection is currently being monitored.
        /// </summary>
        public bool HasPersistentConnection
        {
            get { return persistentConnection != null; }
        }

        #region Lifecycle
        /// <summary>
        /// Used to guard invalid use of the object once it has been disposed of.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Persistent Connection Monitor");

        /// <summary>
        /// Destroys the instance.
        /// </summary>
        public void Dispose()
        {
            // TrySet makes repeated Dispose calls harmless; only the first call releases the
            // connection.
            if (disposalFlag.TrySet())
            {
                if (persistentConnection != null)
                {
                    UnregisterPersistentConnectionEventHandlers(persistentConnection);
                    persistentConnection.Dispose();
                    persistentConnection = null;
                }
            }
        }
        #endregion

        #region Communication
        /// <summary>
        /// Sends the specified persistent response on the persistent connection.
        /// </summary>
        /// <param name="response">The persistent response to send.</param>
        /// <exception cref="SerializationException">Thrown when there is a problem serializing the response to send.</exception>
        /// <exception cref="InvalidOperationException">Thrown when there is no persistent connection available to send the response on.</exception>
        /// <exception cref="Exception">Thrown when there is a problem sending the response to the client.</exception>
        public async Task SendResponseAsync(IPersistentResponse response)
        {
            AssertionHelper.NotNull(response, nameof(response));

            disposalFlag.AssertNotDisposed("Cannot send persistent response as this instance has been disposed.");

            // The field is copied to a local so the checks and the send below all act on one
            // connection even if SetConnection or UnsetConnection replaces the field meanwhile.
            var connection = persistentConnection;
            if (connection == null)
            {
                throw new InvalidOperationException("Cannot send a persistent response as there is no active persistent connection.");
            }

            try
            {
                await connection.SendAsync(response);
            }
            catch (SerializationException)
            {
                throw;
            }
            catch (Exception exception)
            {
                // Critical exceptions are rethrown at once, before any logging or disconnection
                // handling is attempted.
                if (exception.IsCriticalException())
                {
                    throw;
                }

                Logger.Verbose("Handling failure to send response '{0}' to the client via persistent connection '{1}' by immediately attempting to declare the connection as disconnected.", response, connection);

                // The connection may have been replaced or unset while the send was awaited; a
                // failure on a connection no longer monitored must not raise Disconnected for the
                // current one.
                if (!ReferenceEquals(persistentConnection, connection))
                {
                    Logger.Verbose("Abandoning declaring connection '{0}' as disconnected it is not the same as the current connection '{1}'.", connection, (persistentConnection?.ToString() ?? "<none>"));
                    throw;
                }

                Logger.Verbose("Declaring disconnected connection '{0}' as disconnected as it is the current connection.", connection);
                // The failed send declares the connection disconnected right away instead of
                // waiting for it to report its own drop; the original exception is still rethrown
                // to the caller.
                RaiseDisconnectedEvent(connection);

                throw;
            }
        }
        #endregion

        #region Connection Management
        /// <summary>
        /// The persistent connection being monitored.
        /// </summary>
        private IPersistentConnection persistentConnection;

        /// <summary>
        /// Sets the specified persistent connection for monitoring.
        /// </summary>
        /// <param name="newPersistentConnection">The persistent connection to monitor.</param>
        /// <returns>Whether the connection is valid or not (equivalent to "is connected").</returns>
        public bool SetConnection(IPersistentConnection newPersistentConnection)
        {
            AssertionHelper.NotNull(newPersistentConnection, nameof(newPersistentConnection));

            disposalFlag.AssertNotDisposed("Cannot set persistent connection as this instance has been disposed.");

            // Save connection state...
            var previousConnection = persistentConnection;
            // The new connection becomes current before the old one is disposed, so a Disconnected
            // raised by the old connection during disposal is still handled but no longer belongs
            // to the monitored connection.
            persistentConnection = newPersistentConnection;

            //start monitoring new connection
            RegisterPersistentConnectionEventHandlers(persistentConnection);

            // Cleanup existing connections.
            if (previousConnection == null)
            {
                Logger.Verbose("Skipping cleaning up previous monitored persistent connection as part of setting new monitored persistent connection '{0}' as no previous connection existed.", newPersistentConnection);
            }
            else
            {
                Logger.Verbose("Cleaning previous monitored persistent connection '{0}' as part of instantiating new monitored persistent connection '{1}'.", previousConnection, newPersistentConnection);

                // Handlers are removed before disposal so that the old connection cannot raise
                // Disconnected for this monitor once it has been replaced.
                UnregisterPersistentConnectionEventHandlers(previousConnection);
                previousConnection.Dispose();
            }

            // Check whether new connection is already connected.
            if (!persistentConnection.IsConnected)
            {
                Logger.Verbose("Declaring persistent connection setting as failed as the new persistent connection '{0}' is not connected.", persistentConnection);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops monitoring the current persistent connection.
        /// </summary>
        public void UnsetConnection()
        {
            disposalFlag.AssertNotDisposed("Unset persistent response as this instance has been disposed.");

            // Save connection state...
            var existingConnection = persistentConnection;
            if (existingConnection == null)
            {
                throw new InvalidOperationException("Cannot unset persistent connection as no persistent connection is currently being monitored.");
            }

            // Clear existing connection reference...
            Logger.Verbose("Unsetting current monitored persistent connection '{0}' by removing event handlers and disposing.", existingConnection);
            // The reference is cleared before cleanup so that HasPersistentConnection and
            // SendResponseAsync already see no connection while the old one is being disposed.
            persistentConnection = null;

            // Clean up existing connection...
            UnregisterPersistentConnectionEventHandlers(existingConnection);
            existingConnection.Dispose();
        }
        #endregion

        #region Current State
        /// <summary>
        /// Returns a string representation of the object.
        /// </summary>
        /// <returns>A string representation of the object.</returns>
        public override string ToString()
        {
            return $"[Persistent Connection Monitor: Persistent Connection='{persistentConnection?.ToString() ?? "<none>"}']";
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Invoked when the monitored connection disconnects to propagate the event as appropriate.
        /// </summary>
        /// <param name="sender">The persistent connection that disconnected.</param>
        /// <param name="eventArgs">Unused.</param>
        private void OnDisconnected(object sender, EventArgs eventArgs)
        {
            // Only IPersistentConnection instances are ever subscribed to this handler, so the
            // cast holds for every sender it receives.
            var disconnectedConnection = (IPersistentConnection)sender;

            Logger.Verbose("Handling disconnection of persistent connection '{0}' by declaring the connection as disconnected.", disconnectedConnection);
            RaiseDisconnectedEvent(disconnectedConnection);
        }

        /// <summary>
        /// Raises the disconnected event.
        /// </summary>
        /// <param name="disconnectedConnection">The persistent connection that just disconnected.</param>
        private void RaiseDisconnectedEvent(IPersistentConnection disconnectedConnection)
        {
            AssertionHelper.NotNull(disconnectedConnection, nameof(disconnectedConnection));

            // The disconnected connection is checked but not passed on; subscribers receive this
            // monitor as sender and empty arguments.
            EventUtilities.SafeRaise(this, Disconnected, EventArgs.Empty);
        }
        #endregion

        #region Utilities
        /// <summary>
        /// Registers any required event handlers for the specified persistent connection.
        /// </summary>
        /// <param name="connection">The persistent connection to register to receive event handlers for.</param>
        private void RegisterPersistentConnectionEventHandlers(IPersistentConnection connection)
        {
            AssertionHelper.NotNull(connection, nameof(connection));

            connection.Disconnected += OnDisconnected;
        }

        /// <summary>
        /// Unregisters any event handlers previously registered for the specified persistent connection.
        /// </summary>
        /// <param name="connection">The persistent connection to unregister event handlers for.</param>
        private void UnregisterPersistentConnectionEventHandlers(IPersistentConnection connection)
        {
            AssertionHelper.NotNull(connection, nameof(connection));

            connection.Disconnected -= OnDisconnected;
        }
        #endregion
    }
}
