using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Api.Push;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile;
using CaldaVex.Core.FrontEnd.Mobile.Device;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Creates the push connection of a device push token: Apple tokens send through the Apple Push Notification
    /// service, Android tokens through Firebase Cloud Messaging. No push service serves generic tokens, nor a platform
    /// whose service is not configured: those tokens get no connection (<see langword="null"/>), so their pushes are
    /// dropped.
    /// </summary>
    public sealed class PushConnectionFactory : IPushConnectionFactory, IMobileDevicePushTokenVisitor<IPushConnection>
    {
        private readonly ApplePushNotificationClient appleClient;
        private readonly FirebaseCloudMessagingClient androidClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="PushConnectionFactory"/> class.
        /// </summary>
        /// <param name="appleClient">The client of the Apple Push Notification service (<see langword="null"/> when it is disabled).</param>
        /// <param name="androidClient">The client of Firebase Cloud Messaging (<see langword="null"/> when it is not configured).</param>
        public PushConnectionFactory(ApplePushNotificationClient appleClient, FirebaseCloudMessagingClient androidClient)
        {
            this.appleClient = appleClient;
            this.androidClient = androidClient;
        }

        /// <inheritdoc />
        public IPushConnection CreatePushConnection(IDevicePushToken devicePushToken)
        {
            AssertionHelper.NotNull(devicePushToken, nameof(devicePushToken));

            var pushConnection = devicePushToken.Accept(this);
            if (pushConnection == null)
            {
                Logger.Info("No push service serves push token '{0}': its pushes will be dropped.", devicePushToken);
            }

            return pushConnection;
        }

        /// <inheritdoc />
        public IPushConnection Visit(AndroidDevicePushToken androidDevicePushToken)
        {
            return this.androidClient == null
                ? null
                : new PushConnection(androidDevicePushToken, this.androidClient, (data, options) => this.androidClient.SendAsync(androidDevicePushToken.RegistrationId, data));
        }

        /// <inheritdoc />
        public IPushConnection Visit(AppleDevicePushToken appleDevicePushToken)
        {
            return this.appleClient == null
                ? null
                : new PushConnection(appleDevicePushToken, this.appleClient, (data, options) => this.appleClient.SendAsync(appleDevicePushToken.PushToken, CreateApplePayload(data, options as ApplePushNotificationOptions)));
        }

        /// <inheritdoc />
        public IPushConnection Visit(GenericDevicePushToken genericDevicePushToken)
        {
            return null;
        }

        /// <summary>
        /// Wraps the data of a notification in an Apple payload: the global unread count as the badge and, when the
        /// options ask for an alert, the sender or chat name and the snippet (or an error's description) as its text.
        /// </summary>
        private static IDictionary<string, object> CreateApplePayload(IDictionary<string, object> data, ApplePushNotificationOptions options)
        {
            var aps = new Dictionary<string, object>();
            if (data.TryGetValue("globalUnreadCount", out var badge))
            {
                aps["badge"] = int.Parse((string)badge);
            }

            if (options != null && options.ShowAlert)
            {
                var text = new[] { Get(data, "senderName") ?? Get(data, "chatName"), Get(data, "snippet") ?? Get(data, "description") };
                aps["alert"] = string.Join(": ", text.Where(t => !string.IsNullOrEmpty(t)));
                aps["sound"] = "default";
            }
            else
            {
                aps["content-available"] = 1;
            }

            return new Dictionary<string, object>(data) { { "aps", aps } };
        }

        private static string Get(IDictionary<string, object> data, string key)
        {
            return data.TryGetValue(key, out var value) ? value as string : null;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return $"[Push Connection Factory: Apple='{this.appleClient}', Android='{this.androidClient}']";
        }

        /// <summary>
        /// The push connection of one device: it builds each notification's data and sends it through its service,
        /// whose refusal or failure raises <see cref="PushTransportException"/>.
        /// </summary>
        private sealed class PushConnection : IPushConnection
        {
            private readonly IDevicePushToken devicePushToken;
            private readonly object service;
            private readonly Func<IDictionary<string, object>, IPushNotificationOptions, Task<string>> send;
            private volatile bool disposed;

            public PushConnection(IDevicePushToken devicePushToken, object service, Func<IDictionary<string, object>, IPushNotificationOptions, Task<string>> send)
            {
                this.devicePushToken = devicePushToken;
                this.service = service;
                this.send = send;
            }

            /// <inheritdoc />
            public async Task SendAsync(Protocol.Responses.IPushResponse response, IPushNotificationOptions options)
            {
                AssertionHelper.NotNull(response, nameof(response));
                if (this.disposed)
                {
                    throw new ObjectDisposedException(this.ToString());
                }

                string refusal;
                try
                {
                    refusal = await this.send(response.Accept(PushNotificationDataGenerator.Instance), options);
                }
                catch (Exception ex) when (!ex.IsCriticalException())
                {
                    throw new PushTransportException($"Could not send push response '{response}' to '{this.devicePushToken}' through '{this.service}'.", ex);
                }

                if (refusal != null)
                {
                    throw new PushTransportException($"'{this.service}' refused push response '{response}' for '{this.devicePushToken}': {refusal}");
                }

                Logger.Verbose("Sent push response '{0}' to '{1}'.", response, this.devicePushToken);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                this.disposed = true;
            }

            /// <inheritdoc />
            public override string ToString()
            {
                return $"[Push Connection: Token='{this.devicePushToken}', Service='{this.service}']";
            }
        }
    }
}
