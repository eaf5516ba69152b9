/*
 * Holds the mobile chat settings in one object: host and file-proxy addresses, and the ports,
 * security flags and certificate criteria of the socket server, identification service and session
 * service. It also covers push settings for Apple, BlackBerry 10 and Android, session pooling and
 * expiration, and client restrictions such as copy-paste and notification previews. Values are set
 * once through the constructor and read through properties, which are listed alphabetically rather
 * than in constructor order. Every value-type setting is nullable, so null can stand for a setting
 * with no value.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Twenty-eight positional parameters whose order differs from both the property order and
        /// the assignment order. Many share the types bool?, int?, string or
        /// CertificateSearchCriteria, so a swapped argument still compiles.
        /// </summary>
        public MobileChatFeatureConfiguration(
            string hostName,
            int? socketServerPort,
            string fileServerProxyBaseUrl,
            int? identificationServicePort,
            int? sessionServicePort,
            bool? socketServerSecurityEnabled,
            CertificateSearchCriteria socketServerCertificate,
            bool? identificationServiceSecurityEnabled,
            CertificateSearchCriteria identificationServiceCertificate,
            bool? sessionServiceOverrideConfiguration,
            bool? sessionServiceSecurityEnabled,
            CertificateSearchCriteria sessionServiceCertificate,
            string blackBerry10MdsPushServiceUrl,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            CertificateSearchCriteria apnsCertificate,
            string apnsHostName,
            int? apnsPort,
            bool? isApnsCertificateRevocationCheckDisabled,
            bool? isLongpollingEnabled,
            BlackBerryPushConnectionType? blackBerry10PushConnectionType,
            string androidPushServiceUrl,
            bool? poolingEnabled,
            string poolingConnectionString,
            bool? sessionExpirationEnabled,
            int? sessionExpirationTimeoutInterval,
            bool? copyPasteDisabled,
            bool? notificationMessagePreviewDisabled,
            bool? notificationConversationInformationDisabled)
        {
            // The parameter hostName lands in Hostname; apnsHostName likewise lands in
            // ApnsHostname.
            this.Hostname = hostName;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.SocketServerSecurityEnabled = socketServerSecurityEnabled;
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // Stores the caller's sequence reference as is, so a deferred LINQ query passed here
            // runs again each time SupportedPlatforms is enumerated.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsLongpollingEnabled = isLongpollingEnabled;
            this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl { get; private set; }

        /// <summary>
        /// Four properties of this type hold search criteria rather than loaded certificates: APNs
        /// here, plus the socket server, the identification service and the session service.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }

        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// The only property with a public setter, so this value can change after construction
        /// while all the others stay fixed.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        public bool? CopyPasteDisabled { get; private set; }

        public string FileServerProxyBaseUrl { get; private set; }

        public string Hostname { get; private set; }

        public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }

        public int? IdentificationServicePort { get; private set; }

        public bool? IdentificationServiceSecurityEnabled { get; private set; }

        public bool? IsLongpollingEnabled { get; private set; }

        public bool? NotificationConversationInformationDisabled { get; private set; }

        public bool? NotificationMessagePreviewDisabled { get; private set; }

        /// <summary>
        /// Stored independently of PoolingEnabled; nothing in this class requires a connection
        /// string when pooling is true.
        /// </summary>
        public string PoolingConnectionString { get; private set; }

        public bool? PoolingEnabled { get; private set; }

        public bool? SessionExpirationEnabled { get; private set; }

        /// <summary>
        /// Paired with SessionExpirationEnabled, but no check here links the interval to the flag
        /// or bounds it, so null, zero or negative values pass through.
        /// </summary>
        public int? SessionExpirationTimeoutInterval { get; private set; }

        public CertificateSearchCriteria SessionServiceCertificate { get; private set; }

        public bool? SessionServiceOverrideConfiguration { get; private set; }

        public int? SessionServicePort { get; private set; }

        public bool? SessionServiceSecurityEnabled { get; private set; }

        /// <summary>
        /// Pairs with SocketServerSecurityEnabled and SocketServerPort; the three arrive as
        /// separate arguments, so nothing here keeps them consistent.
        /// </summary>
        public CertificateSearchCriteria SocketServerCertificate { get; private set; }

        public int? SocketServerPort { get; private set; }

        public bool? SocketServerSecurityEnabled { get; private set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
