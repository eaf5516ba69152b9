namespace CaldaVex.Core.Host
{
    using System;

    using CaldaVex.Core.Common.Api.Push;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.FrontEnd.UserServices.Connection;
    using CaldaVex.Core.Host.Data.Configuration.Mobile;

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
            return pushConnectionFactory ?? (pushConnectionFactory = CreatePushConnectionFactory(configuration.Mobile));
        }

        /// <summary>
        ///     Creates the push connection factory of the given mobile configuration.
        /// </summary>
        internal static IPushConnectionFactory CreatePushConnectionFactory(IReadOnlyMobileModuleConfiguration mobile)
        {
            ApplePushNotificationClient appleClient = null;
            if (!mobile.IsApnsDisabled)
            {
                var thumbprint = mobile.ApnsCertificateThumbprint;
                var certificate = string.IsNullOrWhiteSpace(thumbprint) ? null : FindCertificate(thumbprint);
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
            }

            var factory = new PushConnectionFactory(appleClient, androidClient);
            Logger.Info("Built push connection factory '{0}'.", factory);
            return factory;
        }
    }
}
