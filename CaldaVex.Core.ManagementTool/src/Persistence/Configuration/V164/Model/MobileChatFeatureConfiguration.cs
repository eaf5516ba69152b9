/*
 * Carries the mobile chat settings. These cover the host name and file server proxy URL, three
 * services (socket server, identification, session), and the list of supported platforms. They
 * also cover Apple push settings, Android push and pooling settings, and session expiration and
 * notification or clipboard flags. Each service has a port, a security-enabled flag and
 * certificate search criteria. Value types are nullable, and strings, criteria and the platform
 * list may be null. Nothing is validated or defaulted here. Setters are private, so values are
 * fixed at construction.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// There are twenty-four positional parameters, with long runs of bool? and several
        /// CertificateSearchCriteria next to each other. A swapped argument, such as the
        /// identification and session certificates, still compiles. Callers must follow this order
        /// exactly, including the Apple group before the Android group.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, 
            string fileServerProxyBaseUrl, int? identificationServicePort, int? sessionServicePort,
            bool? socketServerSecurityEnabled,
            CertificateSearchCriteria socketServerCertificate,
            bool? identificationServiceSecurityEnabled,
            CertificateSearchCriteria identificationServiceCertificate,
            bool? sessionServiceOverrideConfiguration,
            bool? sessionServiceSecurityEnabled,
            CertificateSearchCriteria sessionServiceCertificate,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            // Platform specific.
            // Apple.
            CertificateSearchCriteria apnsCertificate,
            string apnsHostName,
            int? apnsPort,
            bool? isApnsCertificateRevocationCheckDisabled,
            bool? isLongpollingEnabled,
            // Android.
            string androidPushServiceUrl,
            bool? poolingEnabled,
            string poolingConnectionString,
            bool? sessionExpirationEnabled,
            int? sessionExpirationTimeoutInterval,
            bool? copyPasteDisabled,
            bool? notificationMessagePreviewDisabled,
            bool? notificationConversationInformationDisabled)
        {
            // The parameter hostName maps to the property Hostname, which uses a lowercase n.
            this.Hostname = hostName;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.SocketServerSecurityEnabled = socketServerSecurityEnabled;
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            // The session service alone has an override flag, stored alongside its port, security
            // flag and certificate. This class does not relate the flag to those values.
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            // The platform list is kept as the IEnumerable reference given, so a deferred query
            // would be re-evaluated on each enumeration.
            this.SupportedPlatforms = supportedPlatforms;
            // The APNS group begins here. The parameter apnsHostName maps to the property
            // ApnsHostname.
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsLongpollingEnabled = isLongpollingEnabled;
            // The Android group begins here. It holds the push URL plus the pooling switch and its
            // connection string.
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        /// <summary>
        /// Properties are declared roughly in alphabetical order, not in constructor order. Look up
        /// a property by name rather than by matching positions.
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

        /// <summary>
        /// Neither the name nor the code states a unit for this interval. The value is only passed
        /// through.
        /// </summary>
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
