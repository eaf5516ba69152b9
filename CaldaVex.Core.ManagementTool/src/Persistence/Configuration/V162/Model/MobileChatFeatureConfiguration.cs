/*
 * Carries the mobile chat section of configuration: the host name and file server proxy URL, and
 * three services (socket server, identification and session), each with a port, a security switch
 * and certificate search criteria. It also holds push settings for the Apple push service,
 * BlackBerry 10 and Android, plus connection pooling, session expiration, and client limits on
 * copy-paste and notification content. All 27 values arrive through one constructor and are
 * read-only afterwards, except the BlackBerry 10 push connection type. Value-type settings are
 * nullable, and the supported platforms are kept as the sequence that was passed in.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The parameters are ten bool?, six string, five int? and four certificate criteria, and
        /// they are ordered differently from the properties below. Swapping two arguments of the
        /// same type compiles silently, so match call sites to this list exactly.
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
            bool? isAppTunnelLongpollingEnabled,
            BlackBerryPushConnectionType? blackBerry10PushConnectionType,
            string androidPushServiceUrl,  
            bool? poolingEnabled,
            string poolingConnectionString,
            bool? sessionExpirationEnabled,
            int? sessionExpirationTimeoutInterval,
            bool? copyPasteDisabled,
            bool? notificationMessagePreviewDisabled,
            bool? notificationConversationInformationDisabled
            )
        {
            // hostName and apnsHostName map to Hostname and ApnsHostname, with a lower-case n, so
            // search for that spelling when tracing where they are used.
            Hostname = hostName;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            // Each service's security switch, port and certificate criteria are stored
            // independently. A certificate may be null while security is enabled, and nothing here
            // rejects that.
            SocketServerSecurityEnabled = socketServerSecurityEnabled;
            SocketServerCertificate = socketServerCertificate;
            SocketServerPort = socketServerPort;
            IdentificationServiceCertificate = identificationServiceCertificate;
            IdentificationServicePort = identificationServicePort;
            IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            SessionServicePort = sessionServicePort;
            SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            SessionServiceCertificate = sessionServiceCertificate;
            BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // The sequence reference is stored as given, not copied. If a lazily evaluated query
            // is passed in, it runs again on each enumeration and reflects later changes to its
            // source.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsAppTunnelLongpollingEnabled = isAppTunnelLongpollingEnabled;
            BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            AndroidPushServiceUrl = androidPushServiceUrl;
            PoolingEnabled = poolingEnabled;
            // Nothing ties the connection string to PoolingEnabled, so the string can be set while
            // pooling is off or be null while pooling is on.
            PoolingConnectionString = poolingConnectionString;
            SessionExpirationEnabled = sessionExpirationEnabled;
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            CopyPasteDisabled = copyPasteDisabled;
            NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// This is the only property with a public setter, so any code holding the object can
        /// change the BlackBerry 10 push connection type after construction.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        public bool? CopyPasteDisabled { get; private set; }

        public string FileServerProxyBaseUrl { get; private set; }

        public string Hostname { get; private set; }

        public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }

        public int? IdentificationServicePort { get; private set; }

        public bool? IdentificationServiceSecurityEnabled { get; private set; }

        public bool? IsAppTunnelLongpollingEnabled { get; private set; }

        public bool? NotificationConversationInformationDisabled { get; private set; }

        public bool? NotificationMessagePreviewDisabled { get; private set; }

        public string PoolingConnectionString { get; private set; }

        public bool? PoolingEnabled { get; private set; }

        public bool? SessionExpirationEnabled { get; private set; }

        /// <summary>
        /// Neither the name nor the type gives a unit for this interval, and the value is stored
        /// without any range check, so zero or negative values pass through.
        /// </summary>
        public int? SessionExpirationTimeoutInterval { get; private set; }

        public CertificateSearchCriteria SessionServiceCertificate { get; private set; }

        public bool? SessionServiceOverrideConfiguration { get; private set; }

        public int? SessionServicePort { get; private set; }

        public bool? SessionServiceSecurityEnabled { get; private set; }

        public CertificateSearchCriteria SocketServerCertificate { get; private set; }

        /// <summary>
        /// SocketServerPort and the other ports here are nullable ints with no range check, so
        /// values outside 0–65535 are stored unchanged.
        /// </summary>
        public int? SocketServerPort { get; private set; }

        public bool? SocketServerSecurityEnabled { get; private set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
