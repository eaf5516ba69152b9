namespace CaldaVex.Core.FrontEnd.UserServices.Observation {
    using System;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

    /// <summary>
    /// Implements <see cref="IPushResponseManager" />.
    /// </summary>
    internal sealed class PushResponseManager : IPushResponseManager {
        /// <summary>
        /// Initializes a new instance of the <see cref="PushResponseManager" /> class.
        /// </summary>
        /// <param name="pushConnection">The push connection to send through, or <see langword="null" /> when push delivery is off.</param>
        public PushResponseManager(IPushConnection pushConnection) {
            this.PushConnection = pushConnection;
        }

        /// <summary>
        /// Gets or sets the push connection; <see langword="null" /> when push delivery is off.
        /// </summary>
        public IPushConnection PushConnection { get; set; }

        /// <summary>
        /// Sends a push response through the current push connection.
        /// </summary>
        /// <param name="pushResponse">The push response to send.</param>
        /// <param name="options">The platform options of the notification (may be <see langword="null" />).</param>
        /// <exception cref="ArgumentNullException"><paramref name="pushResponse" /> is <see langword="null" />.</exception>
        public async void SendPushResponse(IPushResponse pushResponse, IPushNotificationOptions options) {
            AssertionHelper.NotNull(pushResponse, nameof(pushResponse));

            // The connection is read once, so a token update during the send does not switch
            // connections half way.
            var pushConnection = this.PushConnection;
            if (pushConnection == null) {
                Logger.Verbose("Dropping push response '{0}' as push connectivity is disabled.", pushResponse);
                return;
            }

            Logger.Verbose("Sending push response '{0}' with options '{1}' on push connection '{2}'.", pushResponse, options, pushConnection);
            try {
                await pushConnection.SendAsync(pushResponse, options);
            } catch (ObjectDisposedException ex) {
                Logger.Verbose("Dropping push response '{0}' as its push connection has been replaced and disposed. See the exception for details.", ex, pushResponse);
            } catch (Exception ex) {
                Logger.Error("Failed to send push response '{0}' on push connection '{1}'. See the exception for details.", ex, pushResponse, pushConnection);
            }
        }

        /// <inheritdoc />
        public override string ToString() {
            return $"[Push Response Manager: Push Connection='{this.PushConnection}']";
        }
    }
}
