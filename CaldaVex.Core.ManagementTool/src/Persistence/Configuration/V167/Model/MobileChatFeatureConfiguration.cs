/*
 * Holds the mobile chat settings: host and ports for the socket, identification and session
 * services, each with a security flag and certificate lookup; Apple push (APNS) and Android push
 * settings; connection pooling; session expiry; and client privacy switches. Values are stored
 * exactly as passed, with no checks between related settings, such as a security flag being true
 * while its certificate is null. Only the constructor sets the properties.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The twenty-six arguments are positional and mostly bool?, int? or string. Swapping two
        /// of the same type compiles without error, so callers must match this parameter order
        /// exactly. The property declarations below are listed in a different, alphabetical order.
        /// The parameter hostName becomes Hostname, and apnsHostName becomes ApnsHostname.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName,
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
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            CertificateSearchCriteria apnsCertificate,
            string apnsHostName,
            int? apnsPort,
            bool? isApnsCertificateRevocationCheckDisabled,
            bool? isLongpollingEnabled,
            string androidPushServiceUrl,
            bool? poolingEnabled,
            string poolingConnectionString,
            bool? sessionExpirationEnabled,
            int? sessionExpirationTimeoutInterval,
            bool? copyPasteDisabled,
            bool? notificationMessagePreviewDisabled,
            bool? notificationConversationInformationDisabled)
        {
            Hostname = hostName;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            // Each of the three services (socket server, identification, session) is described by
            // a port, a security flag and certificate criteria. The session service also has
            // SessionServiceOverrideConfiguration, which has no counterpart for the other two
            // services.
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
            // The sequence of platforms is kept by reference and not copied, so a deferred query
            // passed in is re-evaluated each time it is enumerated.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            IsLongpollingEnabled = isLongpollingEnabled;
            AndroidPushServiceUrl = androidPushServiceUrl;
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;
            // The enabled flag and the timeout are stored separately. A timeout is kept even when
            // expiry is disabled, and no unit conversion or range check is applied.
            SessionExpirationEnabled = sessionExpirationEnabled;
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            CopyPasteDisabled = copyPasteDisabled;
            NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        /// <summary>
        /// The properties are declared in alphabetical order, not in constructor order. Match the
        /// parameter list, not this block, when constructing an instance.
        /// </summary>
        public string AndroidPushServiceUrl { get; private set; }
        public CertificateSearchCriteria ApnsCertificate { get; private set; }
        public string ApnsHostname { get; private set; }
        public int? ApnsPort { get; private set; }
        public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }
        public bool? CopyPasteDisabled { get; private set; }
        public string FileServerProxyBaseUrl { get; private set; }
        public string Hostname { get; private set; }
        public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }
        public int? IdentificationServicePort { get; private set; }
        public bool? IdentificationServiceSecurityEnabled { get; private set; }
        public bool? IsLongpollingEnabled { get; private set; }
        public bool? NotificationConversationInformationDisabled { get; private set; }
        public bool? NotificationMessagePreviewDisabled { get; private set; }
        public string PoolingConnectionString { get; private set; }
        public bool? PoolingEnabled { get; private set; }
        public bool? SessionExpirationEnabled { get; private set; }
        public int? SessionExpirationTimeoutInterval { get; private set; }
        public CertificateSearchCriteria SessionServiceCertificate { get; private set; }
        public bool? SessionServiceOverrideConfiguration { get; private set; }
        public int? SessionServicePort { get; private set; }
        public bool? SessionServiceSecurityEnabled { get; private set; }
        public CertificateSearchCriteria SocketServerCertificate { get; private set; }
        public int? SocketServerPort { get; private set; }
        public bool? SocketServerSecurityEnabled { get; private set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
