/*
 * Holds the mobile chat feature settings as one object: host name and file server proxy base URL;
 * the port, security switch and certificate search criteria of the socket server, identification
 * service and session service; supported platforms; APNs and Android push settings; connection
 * pooling; session expiration; and client restrictions. Properties are assigned only by the
 * constructor in the code shown, and nothing is validated. A security switch may therefore be true
 * while its CertificateSearchCriteria is null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Twenty-six arguments are taken by position. Their order differs from both the assignment
        /// order and the property declaration order, so callers must follow this list. Runs of
        /// adjacent bool? arguments, such as the last three, swap without a compile error.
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
            // The hostName and apnsHostName arguments go to properties spelled Hostname and
            // ApnsHostname.
            Hostname = hostName;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            SocketServerSecurityEnabled = socketServerSecurityEnabled;
            SocketServerCertificate = socketServerCertificate;
            // Each line sets a distinct property from its own argument, so the order of these
            // assignments has no effect and they may be regrouped.
            SocketServerPort = socketServerPort;
            IdentificationServiceCertificate = identificationServiceCertificate;
            IdentificationServicePort = identificationServicePort;
            IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            SessionServicePort = sessionServicePort;
            SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            SessionServiceCertificate = sessionServiceCertificate;
            // SupportedPlatforms keeps the caller's IEnumerable reference, so a deferred query is
            // evaluated anew each time it is enumerated.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            IsLongpollingEnabled = isLongpollingEnabled;
            AndroidPushServiceUrl = androidPushServiceUrl;
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;
            SessionExpirationEnabled = sessionExpirationEnabled;
            // SessionExpirationTimeoutInterval has no unit given in this code. It is stored
            // independently of SessionExpirationEnabled, so a timeout can be present while
            // expiration is false or null.
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            CopyPasteDisabled = copyPasteDisabled;
            NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        /// <summary>
        /// Properties are listed alphabetically, except IsApnsCertificateRevocationCheckDisabled,
        /// which is kept beside the other Apns members. The order has no effect on behaviour.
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
        /// <summary>
        /// SessionServiceOverrideConfiguration exists only for the session service; the socket
        /// server and identification service have no counterpart.
        /// </summary>
        public bool? SessionServiceOverrideConfiguration { get; private set; }
        public int? SessionServicePort { get; private set; }
        public bool? SessionServiceSecurityEnabled { get; private set; }
        public CertificateSearchCriteria SocketServerCertificate { get; private set; }
        public int? SocketServerPort { get; private set; }
        public bool? SocketServerSecurityEnabled { get; private set; }
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
