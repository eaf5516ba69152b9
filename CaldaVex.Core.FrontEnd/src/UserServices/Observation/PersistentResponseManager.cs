namespace CaldaVex.Core.FrontEnd.UserServices.Observation {
    using System;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Implements <see cref="IPersistentResponseManager" />.
    /// </summary>
    internal sealed class PersistentResponseManager : IPersistentResponseManager {
        /// <summary>
        /// Used to observe persistent connections.
        /// </summary>
        private readonly IPersistentConnectionMonitor persistentConnectionMonitor;

        /// <summary>
        /// Initializes a new instance of the <see cref="PersistentResponseManager" /> class.
        /// </summary>
        /// <param name="persistentConnectionMonitor">Used to observe persistent connections.</param>
        /// <exception cref="ArgumentNullException"><paramref name="persistentConnectionMonitor"/> is <see langword="null" />.</exception>
        public PersistentResponseManager(IPersistentConnectionMonitor persistentConnectionMonitor) {
            // The monitor is the only dependency, and every send goes through it.
            AssertionHelper.NotNull(persistentConnectionMonitor, nameof(persistentConnectionMonitor));

            this.persistentConnectionMonitor = persistentConnectionMonitor;
        }

        /// <summary>
        /// Raised when a persistent response has not been successfully sent to the FTI client or server.
        ///
        /// Note: There is no guarantee that sender of this event will be for response that has failed.
        /// </summary>
        public event EventHandler<PersistentResponseEventArgs> PersistentResponseSendFailed;

        /// <summary>
        /// Raised when a persistent response has been successfully sent to the FTI client or server.
        ///
        /// Note: There is no guarantee that sender of this event will be for response that was sent.
        /// </summary>
        public event EventHandler<PersistentResponseEventArgs> PersistentResponseSent;

        /// <summary>
        /// Sends a persistent response to the FTI client or server and raises the matching event.
        /// </summary>
        /// <param name="persistentResponse">The persistent response to send to the client or server.</param>
        /// <exception cref="ArgumentNullException"><paramref name="persistentResponse" /> is <see langword="null" />.</exception>
        public async void SendPersistentResponse(IPersistentResponse persistentResponse) {
            // Because this method is async void, the caller cannot await it or catch its
            // exceptions. The outcome is reported only through the two events.
            AssertionHelper.NotNull(persistentResponse, nameof(persistentResponse));

            // An exception type not caught in SendPersistentResponseAsync escapes here, and
            // neither event is raised.
            var success = await this.SendPersistentResponseAsync(persistentResponse);
            if (success) {
                // SafeRaise takes the event field by reference. The event args carry the response,
                // but the sender is always this manager.
                EventUtilities.SafeRaise(this, ref this.PersistentResponseSent, new PersistentResponseEventArgs(persistentResponse));
            } else {
                EventUtilities.SafeRaise(this, ref this.PersistentResponseSendFailed, new PersistentResponseEventArgs(persistentResponse));
            }
        }

        /// <summary>
        /// Sends a persistent response to the FTI client or server.
        /// </summary>
        /// <param name="persistentResponse">The persistent response to send to the FTI client or server.</param>
        /// <returns><see langword="true" /> if the response was sent, otherwise, <see langword="false" />.</returns>
        public async Task<bool> SendPersistentResponseAsync(IPersistentResponse persistentResponse) {
            AssertionHelper.NotNull(persistentResponse, nameof(persistentResponse));

            // Without a connection the send is not attempted and false is returned. This is logged
            // as an error rather than verbose.
            if (!this.persistentConnectionMonitor.HasPersistentConnection) {
                Logger.Error("Cannot not send response '{0}' to the client via persistent connection because a persistent connection is not available.", persistentResponse);
                return false;
            }

            Logger.Verbose("Sending response '{0}' on persistent connection monitor '{1}'.", persistentResponse, this.persistentConnectionMonitor);
            // Each listed failure becomes false, so callers see a failed send instead of an
            // exception. Serialization and invalid-operation failures are logged as errors.
            // Cancellation, timeout and transport failures are logged as verbose.
            try {
                await this.persistentConnectionMonitor.SendResponseAsync(persistentResponse);
                Logger.Verbose("Handling successful sending of response '{0}' via persistent connection by declaring the response as successful.", persistentResponse);
            } catch (SerializationException ex) {
                Logger.Error("Failed to send response '{0}' to the client via persistent connection as it could not be serialized. See the exception for details.", ex, persistentResponse);
                return false;
            } catch (OperationCanceledException ex) {
                Logger.Verbose("Handling failure to send response '{0}' to the client via persistent connection due to cancellation by declaring the response as failed. See the exception for details.", ex, persistentResponse);
                return false;
            } catch (TimeoutException ex) {
                Logger.Verbose("Handling failure to send response '{0}' to the client via persistent connection due to timeout by declaring the response as failed. See the exception for details.", ex, persistentResponse);
                return false;
            } catch (InvalidOperationException ex) {
                Logger.Error("Failed to send the response '{0}' to the client via persistent connection. See the exception for details. The response will be declared as failed.", ex, persistentResponse);
                return false;
            } catch (PersistentTransportException ex) {
                Logger.Verbose("Handling failure to send response '{0}' to the client via persistent connection due to a transport error by declaring the response as failed. See the exception for details.", ex, persistentResponse);
                return false;
            }

            // True is returned only after SendResponseAsync has completed without throwing.
            return true;
        }
    }
}
