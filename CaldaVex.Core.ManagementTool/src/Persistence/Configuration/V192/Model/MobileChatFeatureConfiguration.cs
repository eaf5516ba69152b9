/*
 * Immutable settings for the mobile chat feature. They cover the host name and ports, and
 * per-service security switches and certificate lookups for the socket server, identification
 * service and session service. They also hold a token-signing certificate, supported platforms,
 * APNS and Android push settings, long polling, pooling, session expiry and client privacy
 * switches. The constructor copies each of its twenty-nine arguments into the matching property
 * unchanged. Nothing is validated or defaulted, and no relation between a switch and its related
 * values is enforced.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The parameter order matches neither the assignment order nor the property order, so
        /// positional callers must follow this list. Note that hostName and apnsHostName are stored
        /// in Hostname and ApnsHostname.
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
            // The assignments run in a different order from the parameters. Each property is
            // written exactly once, so the order has no effect on the result.
            this.Hostname = hostName;
            this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
            this.SocketServerSecurityDisabled = socketServerSecurityDisabled;
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityDisabled = identificationServiceSecurityDisabled;
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityDisabled = sessionServiceSecurityDisabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsApnsDisabled = isApnsDisabled;
            this.IsLongpollingEnabled = isLongpollingEnabled;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl { get; }

        /// <summary>
        /// Only the search criteria are held. The certificate itself is not loaded here, so a
        /// certificate that does not exist in its store goes unnoticed by this class.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; }

        public string ApnsHostname { get; }

        public int? ApnsPort { get; }

        public bool? IsApnsCertificateRevocationCheckDisabled { get; }

        /// <summary>
        /// Stored alongside ApnsCertificate, ApnsHostname and ApnsPort, which are kept even when
        /// this flag is true.
        /// </summary>
        public bool? IsApnsDisabled { get; }

        public bool? CopyPasteDisabled { get; }

        public string ExternalFileDownloadServiceProxyBaseUrl { get; }

        public string SessionServiceProxyBaseUrl { get; }

        /// <summary>
        /// The hostName argument lands here; the property spells it Hostname.
        /// </summary>
        public string Hostname { get; }

        public CertificateSearchCriteria IdentificationServiceCertificate { get; }

        public int? IdentificationServicePort { get; }

        public bool? IdentificationServiceSecurityDisabled { get; }

        public bool? IsLongpollingEnabled { get; }

        public bool? NotificationConversationInformationDisabled { get; }

        public bool? NotificationMessagePreviewDisabled { get; }

        /// <summary>
        /// Independent of PoolingEnabled: a connection string may be present while pooling is off,
        /// or null while it is on.
        /// </summary>
        public string PoolingConnectionString { get; }

        public bool? PoolingEnabled { get; }

        public bool? SessionExpirationEnabled { get; }

        /// <summary>
        /// This class fixes no unit or range, so zero or negative values are stored exactly as
        /// parsed.
        /// </summary>
        public int? SessionExpirationTimeoutInterval { get; }

        public CertificateSearchCriteria SessionServiceCertificate { get; }

        /// <summary>
        /// Stored beside the session service port, certificate and security switch; no rule linking
        /// them is applied here.
        /// </summary>
        public bool? SessionServiceOverrideConfiguration { get; }

        public int? SessionServicePort { get; }

        /// <summary>
        /// Each of the three services has its own security switch and certificate lookup, so
        /// disabling one leaves the others untouched.
        /// </summary>
        public bool? SessionServiceSecurityDisabled { get; }

        public CertificateSearchCriteria SocketServerCertificate { get; }

        public int? SocketServerPort { get; }

        public bool? SocketServerSecurityDisabled { get; }

        /// <summary>
        /// A separate certificate lookup from the three per-service ones, so it can point at a
        /// different certificate.
        /// </summary>
        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; }

        /// <summary>
        /// The caller's sequence reference is kept as given. A deferred query would be re-run on
        /// each enumeration.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; }
    }
}
