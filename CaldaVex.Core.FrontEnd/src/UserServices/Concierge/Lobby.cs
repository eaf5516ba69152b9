namespace CaldaVex.Core.FrontEnd.UserServices.Concierge
{
    using System;
    using System.Collections.Generic;

    using CaldaVex.Core.Common.Identity;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Faults;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Object responsible for maintaining a set of persistent connection listeners that have
    /// corresponding front desk concierge objects. When a new connection becomes available by one of
    /// the persistent connection listeners, the corresponding concierge is invoked to handle the connection.
    /// </summary>
    public sealed class Lobby : IDisposable
    {
        /// <summary>
        /// Persistent connection listeners and the front desk concierges that handle their incoming connections.
        /// </summary>
        private readonly IDictionary<IPersistentConnectionListener, IFrontDeskConcierge> connectionListenerToConcierge;

        /// <summary>
        /// Initializes a new instance of the <see cref="Lobby" /> class using the specified persistent connection
        /// listeners and corresponding front desk concierges that are responsible for handling incoming connections
        /// from each of those listeners.
        /// </summary>
        /// <param name="connectionListenersToConcierge">
        /// Front desk concierges and persistent connection listeners that handles incoming connections from those
        /// listeners.
        /// </param>
        public Lobby(IEnumerable<KeyValuePair<IPersistentConnectionListener, IFrontDeskConcierge>> connectionListenersToConcierge)
        {
            // A null sequence is rejected here, before the dictionary exists, so no listener is
            // ever subscribed for a lobby that cannot be built.
            AssertionHelper.NotNull(connectionListenersToConcierge, "connectionListenersToConcierge");

            // The dictionary is the single owner of every pairing; Open, Dispose and the event
            // handler all work only from it, never from the constructor argument.
            this.connectionListenerToConcierge = new Dictionary<IPersistentConnectionListener, IFrontDeskConcierge>();

            foreach (var listenerAndConcierge in connectionListenersToConcierge)
            {
                var connectionListener = listenerAndConcierge.Key;
                var concierge = listenerAndConcierge.Value;

                // Adding the same listener twice throws from Dictionary.Add, which stops
                // construction part way; listeners added before that point are already subscribed
                // to this lobby.
                this.AddConcierge(concierge, connectionListener);
            }
        }

        /// <summary>
        /// Start each of the persistent connection listeners.
        /// </summary>
        public void Open()
        {
            // Listeners are started in dictionary order, and a listener that throws from Start
            // stops the loop, so later listeners stay unopened.
            foreach (var listenerAndConcierge in this.connectionListenerToConcierge)
            {
                var listener = listenerAndConcierge.Key;

                Logger.Verbose("Opening persistent connection listener '{0}'.", listener);

                // The event handler was attached when the pairing was added, so a connection
                // raised as soon as Start returns already finds its concierge.
                listener.Start();

                Logger.Info(
                    "Opened listener for incoming persistent connections from devices with connection " +
                    "listener '{0}' and concierge '{1}'.",
                    listener.ToString(),
                    listenerAndConcierge.Value);
            }
        }

        /// <summary>
        /// Dispose of all internal resources.
        /// </summary>
        public void Dispose()
        {
            // Each listener is unsubscribed before it is disposed, so no connection raised during
            // disposal reaches a concierge that is about to be, or already has been, disposed.
            foreach (var connectionConciergePair in this.connectionListenerToConcierge)
            {
                var connectionListener = connectionConciergePair.Key;
                var concierge          = connectionConciergePair.Value;

                connectionListener.ConnectionAvailable -= this.OnConnectionAvailable;

                connectionListener.Dispose();
                // The concierge is disposed after its listener, so it no longer receives new
                // connections by the time it is torn down.
                concierge.Dispose();
            }

            // Clearing the map makes a second Dispose call a no-op, because the loop then has
            // nothing to visit.
            this.connectionListenerToConcierge.Clear();
        }

        /// <summary>
        /// Add a pairing between the provided persistent connection listener and front desk concierge.
        /// </summary>
        /// <param name="concierge">
        /// Concierge responsible for handling incoming connections from the listener.
        /// </param>
        /// <param name="persistentConnectionListener">
        /// Listener from which incoming connections are expected.
        /// </param>
        private void AddConcierge(IFrontDeskConcierge concierge, IPersistentConnectionListener persistentConnectionListener)
        {
            AssertionHelper.NotNull(concierge, nameof(concierge));
            AssertionHelper.NotNull(concierge, nameof(concierge));

            // The pairing is stored before the handler is attached, so the lookup in
            // OnConnectionAvailable always finds the listener that raised the event.
            this.connectionListenerToConcierge.Add(persistentConnectionListener, concierge);
            // The subscription is the only link from a listener to this lobby; Dispose removes it
            // again with the same method group.
            persistentConnectionListener.ConnectionAvailable += this.OnConnectionAvailable;
        }

        /// <summary>
        /// Attempts to asynchronously send an error response and then close the provided persistent connection.
        /// </summary>
        /// <param name="persistentConnection">
        /// Persistent connection to send the error response to.
        /// </param>
        /// <param name="errorResponse">
        /// Error response to send.
        /// </param>
        private static async void TrySendErrorResponseAndCleanUp(IPersistentConnection persistentConnection, ErrorResponse errorResponse)
        {
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            AssertionHelper.NotNull(errorResponse, nameof(errorResponse));

            // When the peer has already gone there is nothing to send to, so the connection is
            // only released.
            if (!persistentConnection.IsConnected)
            {
                Logger.Verbose(
                    "Abandoning sending error response '{0}' via persistent connection " +
                    "'{1}' as the connection is not connected.",
                    errorResponse,
                    persistentConnection);

                persistentConnection.Dispose();
                return;
            }

            try
            {
                // Any exception from the send is caught and logged below, which matters because
                // this method is async void and an escaping exception could not be observed by a
                // caller.
                await persistentConnection.SendAsync(errorResponse);

                Logger.Verbose(
                    "Handling successful sending of error response '{0}' via persistent connection " +
                    "'{1}' by cleaning up the connection.",
                    errorResponse,
                    persistentConnection);
            }
            catch (Exception e)
            {
                Logger.Error(
                    "Could not send error response '{0}' to the client via persistent connection. " +
                    "See the exception for details.",
                    e,
                    errorResponse);
            }

            // The connection is disposed whether the send succeeded or failed, so every error path
            // ends with the connection released exactly once here.
            persistentConnection.Dispose();
        }

        /// <summary>
        /// Called whenever a new connection is available from the specified connection listener.
        /// </summary>
        /// <param name="sender">Sender object, an instance of <see cref="IPersistentConnectionListener" />.</param>
        /// <param name="connectionAvailableEventArgs">Connection available event arguments.</param>
        private async void OnConnectionAvailable(object sender, ConnectionAvailableEventArgs connectionAvailableEventArgs)
        {
            // The connection is taken from the event arguments, and every failure path below hands
            // this same object to TrySendErrorResponseAndCleanUp.
            var persistentConnection = connectionAvailableEventArgs.PersistentConnection;

            var connectionListener = (IPersistentConnectionListener)sender;

            // The sender must be a listener registered through AddConcierge; any other sender
            // makes the indexer throw KeyNotFoundException before the try block, inside an async
            // void handler.
            IFrontDeskConcierge concierge = this.connectionListenerToConcierge[(IPersistentConnectionListener)sender];

            Logger.Verbose(
                "Handling incoming connection '{0}' from listener '{1}' by beginning concierge " +
                "process using selected concierge '{2}'.",
                persistentConnection,
                connectionListener,
                concierge);

            try
            {
                // The handler is async void, so every failure of the concierge must be caught
                // here; an escaping exception could not be observed by the listener that raised
                // the event.
                await concierge.HandleConnectionAsync(persistentConnection);

                Logger.Info(
                    "Concierge process for connection '{0}' using concierge '{1}' " +
                    "has been completed.",
                    persistentConnection,
                    concierge);
            }
            catch (ObjectDisposedException e)
            {
                Logger.Verbose(
                    "Handling failure to handle incoming persistent connection '{0}' using concierge '{1}' due to " +
                    "disposal by attempting to send logon failed error response.",
                    e,
                    persistentConnection,
                    concierge);

                // A disposed object does not prove that the connection is closed;
                // TrySendErrorResponseAndCleanUp checks IsConnected and only releases the
                // connection when it is gone.
                var logOnFailedErrorResponse = new ErrorResponse
                                                   {
                                                       Error =
                                                           ErrorType.LogOnFailed.ToString()
                                                   };

                // Connection lost during concierge process - attempt to send error response
                // and clean up connection. Directly awaiting a fire-and-forget (void-returning)
                // async method is useful to capture back to current SynchronizationContext, but
                // we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedErrorResponse);
#pragma warning restore CS4014
            }
            catch (InvalidOperationException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' in the current state using concierge '{1}'. " +
                    "See the exception for details. Attempting to send logon failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                var logOnFailedErrorResponse = new ErrorResponse
                                                   {
                                                       Error =
                                                           ErrorType.LogOnFailed.ToString()
                                                   };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedErrorResponse);
#pragma warning restore CS4014
            }
            catch (OperationCanceledException)
            {
                Logger.Verbose(
                    "Handling failure to handle the incoming connection '{0}' using concierge '{1}' due to " +
                    "cancellation by attempting to send logon failed error response.",
                    persistentConnection,
                    concierge);

                var logOnFailedErrorResponse = new ErrorResponse
                                                   {
                                                       Error =
                                                           ErrorType.LogOnFailed.ToString()
                                                   };

                // Concurrent abortion while trying to send the error response.
                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedErrorResponse);
#pragma warning restore CS4014
            }
            catch (TimeoutException exception)
            {
                Logger.Verbose(
                    "Handling failure to handle the incoming connection '{0}' using concierge " +
                    "'{1}' because of timeout by attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                // The description tells the device that the log-on timed out, unlike the plain
                // LogOnFailed sent for most other failures.
                var logOnFailedTimeOutErrorResponse = new ErrorResponse
                                                          {
                                                              Error       = ErrorType.LogOnFailed.ToString(),
                                                              Description = ErrorCode.TimedOut.ToString()
                                                          };

                // The connection timed out - send a timeout error response and then dispose
                // of the connection.
                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedTimeOutErrorResponse);
#pragma warning restore CS4014
            }
            catch (NotSupportedException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' as the credentials for the connection " +
                    "are not supported by concierge '{1}'. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                var logOnFailedAuthErrorResponse = new ErrorResponse
                                                       {
                                                           Error =
                                                               ErrorType.LogOnFailed.ToString(),
                                                           Description =
                                                               ErrorCode.AuthenticateFailed.ToString()
                                                       };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedAuthErrorResponse);
#pragma warning restore CS4014
            }
            catch (ClaimsTransformationException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' as the identity of the connection could not " +
                    "be transformed by concierge '{1}'. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                // Unspecified is kept for any failure reason that none of the cases below name,
                // because this switch has no default branch.
                var errorCode = ErrorCode.Unspecified;

                // Reasons are grouped by what the device should be told: directory lookup trouble,
                // a server fault, an identity that could not be matched, or a timeout.
                switch (exception.FailureReason)
                {
                    case Common.Identity.ClaimsTransformationFailureReason.ClaimsSearchFailed:
                    case Common.Identity.ClaimsTransformationFailureReason.CouldNotRefreshAdToken:
                    case Common.Identity.ClaimsTransformationFailureReason.CouldNotJoinWormholeGroup:
                        errorCode = ErrorCode.AdLookupFailed;
                        break;

                    case Common.Identity.ClaimsTransformationFailureReason.Other:
                        errorCode = ErrorCode.ServerError;
                        break;

                    // Zero or several directory matches for the identity are both reported to the
                    // device as an authentication failure, not as a lookup failure.
                    case Common.Identity.ClaimsTransformationFailureReason.NoMatchingAdIdentityForSid:
                    case Common.Identity.ClaimsTransformationFailureReason.MultipleMatchingAdIdentityForSid:
                        errorCode = ErrorCode.AuthenticateFailed;
                        break;

                    case Common.Identity.ClaimsTransformationFailureReason.Timeout:
                        errorCode = ErrorCode.TimedOut;
                        break;
                }

                var errorResponse = new ErrorResponse
                                        {
                                            Error       = ErrorType.LogOnFailed.ToString(),
                                            Description = errorCode.ToString()
                                        };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, errorResponse);
#pragma warning restore CS4014
            }
            catch (Common.Identity.TokenValidationException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' as the authentication token of the connection " +
                    "could not be validated by concierge '{1}'. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                var logOnFailedAuthErrorResponse = new ErrorResponse
                                                       {
                                                           Error =
                                                               ErrorType.LogOnFailed.ToString(),
                                                           Description =
                                                               ErrorCode.AuthenticateFailed.ToString()
                                                       };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedAuthErrorResponse);
#pragma warning restore CS4014
            }
            catch (PersistentTransportException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' using concierge '{1}' as communication with the device failed. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                var errorResponse = new ErrorResponse
                                        {
                                            Error = ErrorType.LogOnFailed.ToString()
                                        };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, errorResponse);
#pragma warning restore CS4014
            }
            catch (Session.SessionInitializationException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' using concierge '{1}' as session failed to initialize. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                // The default branch assigns Unspecified, so every failure reason, including any
                // added later, produces a description.
                ErrorCode errorCode;

                switch (exception.FailureReason)
                {
                    case Session.SessionInitializationFailureReason.DisconnectedFromPool:
                        errorCode = ErrorCode.PoolUnavailable;
                        break;
                    case Session.SessionInitializationFailureReason.DuplicateSession:
                        errorCode = ErrorCode.DuplicateSession;
                        break;
                    case Session.SessionInitializationFailureReason.SessionAlreadyRemoved:
                        errorCode = ErrorCode.SessionAlreadyRemoved;
                        break;
                    default:
                        errorCode = ErrorCode.Unspecified;
                        break;
                }

                var errorResponse = new ErrorResponse
                                        {
                                            Error       = ErrorType.LogOnFailed.ToString(),
                                            Description = errorCode.ToString()
                                        };

#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, errorResponse);
#pragma warning restore CS4014
            }
            catch (LicenseComplianceException exception)
            {
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' using concierge '{1}' as the connection " +
                    "violates the licensing policy. See exception for details. " +
                    "Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                // A licence violation always reports LicenseViolated, whatever the exception
                // carries.
                var errorResponse = new ErrorResponse
                                        {
                                            Error       = ErrorType.LogOnFailed.ToString(),
                                            Description = ErrorCode.LicenseViolated.ToString()
                                        };
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, errorResponse);
#pragma warning restore CS4014
            }
            catch (Exception exception)
            {
                // This clause takes every exception not matched above, so the device still gets a
                // LogOnFailed response and the connection is still released.
                Logger.Error(
                    "Failed to handle the incoming connection '{0}' using concierge '{1}'. " +
                    "See the exception for details. Attempting to send log on failed error response.",
                    exception,
                    persistentConnection,
                    concierge);

                var logOnFailedErrorResponse = new ErrorResponse
                                                   {
                                                       Error =
                                                           ErrorType.LogOnFailed.ToString()
                                                   };

                // Directly awaiting a fire-and-forget (void-returning) async method is useful
                // to capture back to current SynchronizationContext, but we don't need that here.
#pragma warning disable CS4014
                TrySendErrorResponseAndCleanUp(persistentConnection, logOnFailedErrorResponse);
#pragma warning restore CS4014
            }
        }
    }
}
