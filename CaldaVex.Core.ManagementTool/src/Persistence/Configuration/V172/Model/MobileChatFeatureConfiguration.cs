/*
 * Holds the mobile chat feature settings: host name and proxy base URLs, ports and security for
 * the socket server, identification service and session service, APNS and Android push settings,
 * connection pooling, session expiration and client restrictions. Each service's security flag
 * sits beside its own CertificateSearchCriteria, and each pair is stored independently, so a
 * certificate may be present while security is off, or absent while it is on. Every value is
 * assigned as passed; nothing is defaulted, copied or checked.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        #region Constructors

        /// <summary>
        /// The 28 parameters come in a different order from both the assignments and the property
        /// list, and two names change case on the way: hostName fills Hostname and apnsHostName
        /// fills ApnsHostname. Positional callers must follow this list exactly, because swapping
        /// two neighbouring bool? or string arguments compiles without any error.
        /// </summary>
        public MobileChatFeatureConfiguration(
            string hostName,
            int? socketServerPort,
            string externalFileDownloadServiceProxyBaseUrl,
            string sessionServiceProxyBaseUrl,
            int? identificationServicePort,
            int? sessionServicePort,
            bool? socketServerSecurityEnabled,
            CertificateSearchCriteria socketServerCertificate,
            bool? identificationServiceSecurityEnabled,
            CertificateSearchCriteria identificationServiceCertificate,
            bool? sessionServiceOverrideConfiguration,
            bool? sessionServiceSecurityEnabled,
            CertificateSearchCriteria sessionServiceCertificate,
            CertificateSearchCriteria authenticationTokenSigningCertificate,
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
            ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
            SocketServerSecurityEnabled = socketServerSecurityEnabled;
            SocketServerCertificate = socketServerCertificate;
            SocketServerPort = socketServerPort;
            IdentificationServiceCertificate = identificationServiceCertificate;
            IdentificationServicePort = identificationServicePort;
            IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            // SessionServiceOverrideConfiguration is a separate flag from
            // SessionServiceSecurityEnabled; they are assigned one after the other, but neither
            // changes the other here.
            SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            SessionServicePort = sessionServicePort;
            SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            SessionServiceCertificate = sessionServiceCertificate;
            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            IsLongpollingEnabled = isLongpollingEnabled;
            AndroidPushServiceUrl = androidPushServiceUrl;
            // The pooling flag and the connection string are independent, so a connection string
            // is kept even when pooling is false or null.
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;
            SessionExpirationEnabled = sessionExpirationEnabled;
            // No unit for the expiration interval is stated in this class; the raw nullable
            // integer is passed on as given.
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            CopyPasteDisabled = copyPasteDisabled;
            NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        #endregion Constructors

        #region Properties

        public string AndroidPushServiceUrl { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        /// <summary>
        /// Like CopyPasteDisabled and the two Notification...Disabled flags, this flag is named in
        /// the negative, so true has the opposite sense from the ...Enabled flags when values are
        /// mapped to or from them.
        /// </summary>
        public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }

        public bool? CopyPasteDisabled { get; private set; }

        public string ExternalFileDownloadServiceProxyBaseUrl { get; private set; }

        public string SessionServiceProxyBaseUrl { get; private set; }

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

        /// <summary>
        /// A fourth set of certificate search criteria, with no enable flag of its own in this
        /// class.
        /// </summary>
        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }

        /// <summary>
        /// Only the IEnumerable reference is stored; null and an empty sequence are both kept as
        /// given and stay distinct values.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        #endregion Properties
    }
}
