namespace CaldaVex.Core.Host
{
    using System;
    using System.Security.Cryptography.X509Certificates;

    using CaldaVex.Core.Common.Api.Push;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;

    /// <summary>
    ///     Step 5, the push connections that the log-on concierges hand to the sessions they create: the Apple Push
    ///     Notification service (unless <c>mobile.apns.disabled</c>) with the client certificate that the configuration
    ///     names, and Firebase Cloud Messaging at <c>mobile.fcm.url</c>.
    /// </summary>
    internal sealed partial class Startup
    {
        private IPushConnectionFactory pushConnectionFactory;

        private IPushConnectionFactory GetPushConnectionFactory()
        {
            if (pushConnectionFactory != null)
            {
                return pushConnectionFactory;
            }

            var mobile = configuration.Mobile;
            ApplePushNotificationClient appleClient = null;
            if (!mobile.IsApnsDisabled)
            {
                var thumbprint = mobile.ApnsCertificateThumbprint;
                var certificate = string.IsNullOrWhiteSpace(thumbprint) ? null : FindCertificate(thumbprint, StoreLocation.LocalMachine) ?? FindCertificate(thumbprint, StoreLocation.CurrentUser);
                if (certificate == null)
                {
                    Logger.Warn("The APNs client certificate '{0}' is not in a personal certificate store; the service will refuse the pushes to Apple devices.", thumbprint);
                }

                appleClient = new ApplePushNotificationClient(mobile.ApnsHostname, mobile.ApnsPort, certificate?.X509Certificate, !mobile.ApnsCertificateRevocationCheckDisabled);
            }

            FirebaseCloudMessagingClient androidClient = null;
            if (!string.IsNullOrWhiteSpace(mobile.FcmPushServiceUrl))
            {
                androidClient = new FirebaseCloudMessagingClient(new Uri(mobile.FcmPushServiceUrl));
                Started("the FCM client", androidClient);
            }

            pushConnectionFactory = new PushConnectionFactory(appleClient, androidClient);
            Logger.Info("Built push connection factory '{0}'.", pushConnectionFactory);
            return pushConnectionFactory;
        }
    }
}
