/*
 * Holds the mobile chat feature's settings: a host name and the ports, security switches and
 * certificate lookups for a socket server, an identification service and a session service. It
 * also holds a token-signing certificate lookup, APNS connection options, an Android push URL,
 * session pooling and expiry, and client privacy switches. Values are assigned once in the
 * constructor and only read afterwards. Nothing is validated or defaulted, so nulls and
 * out-of-range ports pass through unchanged. Certificates are kept as search criteria, and finding
 * the actual certificate is left to the code that reads them.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Represents all the values within the mobile-chat feature configuration section.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The three service ports are not grouped with their services' flags and certificates:
        /// socketServerPort is second, and the identification and session ports are fifth and
        /// sixth. Many neighbouring parameters share the type bool? or string, so a positional call
        /// that swaps two of them still compiles.
        /// </summary>
        public MobileChatFeatureConfiguration(
            string hostName, 
            int? socketServerPort, 
            string externalFileDownloadServiceProxyBaseUrl, 
            string sessionServiceProxyBaseUrl, 
            int? identificationServicePort, 
            int? sessionServicePort, 
            bool? socketServerSecurityDisabled, 
            CertificateSearchCriteria socketServerCertificate, 
            bool? identificationServiceSecurityDisabled, 
            CertificateSearchCriteria identificationServiceCertificate, 
            bool? sessionServiceOverrideConfiguration, 
            bool? sessionServiceSecurityDisabled, 
            CertificateSearchCriteria sessionServiceCertificate, 
            CertificateSearchCriteria authenticationTokenSigningCertificate, 
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, 
            CertificateSearchCriteria apnsCertificate, 
            string apnsHostName, 
            int? apnsPort, 
            bool? isApnsCertificateRevocationCheckDisabled, 
            bool? isApnsDisabled, 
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
            // The parameters hostName and apnsHostName map to the properties Hostname and
            // ApnsHostname.
            this.Hostname = hostName;
            this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
            this.SocketServerSecurityDisabled = socketServerSecurityDisabled;
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityDisabled = identificationServiceSecurityDisabled;
            // SessionServiceOverrideConfiguration is stored independently of the session service's
            // port, security flag and certificate; this class makes none of them depend on it.
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityDisabled = sessionServiceSecurityDisabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            // APNS revocation checking and APNS disabling are separate flags, and both are kept
            // even when APNS is disabled.
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsApnsDisabled = isApnsDisabled;
            this.IsLongpollingEnabled = isLongpollingEnabled;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            // PoolingConnectionString is not tied to PoolingEnabled, so a connection string may be
            // present while pooling is off, or absent while it is on.
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            // The timeout interval has no unit in its name or type, and the integer is stored
            // unchanged.
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }

        public bool? IsApnsDisabled { get; private set; }

        public bool? CopyPasteDisabled { get; private set; }

        public string ExternalFileDownloadServiceProxyBaseUrl { get; private set; }

        public string SessionServiceProxyBaseUrl { get; private set; }

        public string Hostname { get; private set; }

        public CertificateSearchCriteria IdentificationServiceCertificate { get; private set; }

        public int? IdentificationServicePort { get; private set; }

        public bool? IdentificationServiceSecurityDisabled { get; private set; }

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

        public bool? SessionServiceSecurityDisabled { get; private set; }

        public CertificateSearchCriteria SocketServerCertificate { get; private set; }

        public int? SocketServerPort { get; private set; }

        public bool? SocketServerSecurityDisabled { get; private set; }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }

        /// <summary>
        /// SupportedPlatforms keeps the caller's sequence; a null or empty sequence is stored as
        /// is.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
