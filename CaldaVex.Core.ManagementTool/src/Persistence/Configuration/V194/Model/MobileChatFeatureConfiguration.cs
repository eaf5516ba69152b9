/*
 * Holds the mobile chat section: host name, ports, proxy base URLs and per-service security
 * switches with certificate lookups for the socket, identification and session services, plus APNS
 * and Android push settings, long polling, pooling, session expiry, copy-paste and notification
 * switches. The constructor stores each of its twenty-nine arguments in a getter-only property, so
 * an instance cannot be changed after creation. Nullable value types let any setting be absent
 * instead of defaulting to zero or false.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class MobileChatFeatureConfiguration {

        /// <summary>
        /// The parameter order does not follow the property order: socketServerPort comes second,
        /// and each service's security flag and certificate follow both service ports. Adjacent
        /// same-typed pairs, such as identificationServicePort and sessionServicePort or the two
        /// notification flags, swap silently when passed positionally.
        /// </summary>
        public MobileChatFeatureConfiguration(
            string                                      hostName,
            int?                                        socketServerPort,
            string                                      externalFileDownloadServiceProxyBaseUrl,
            string                                      sessionServiceProxyBaseUrl,
                                                     
            int?                                        identificationServicePort,
            int?                                        sessionServicePort,
            bool?                                       socketServerSecurityDisabled,
            CertificateSearchCriteria                   socketServerCertificate,
            bool?                                       identificationServiceSecurityDisabled,
            CertificateSearchCriteria                   identificationServiceCertificate,
            bool?                                       sessionServiceOverrideConfiguration,
            bool?                                       sessionServiceSecurityDisabled,
            CertificateSearchCriteria                   sessionServiceCertificate,
            CertificateSearchCriteria                   authenticationTokenSigningCertificate,
            IEnumerable<MobileChatPlatformIdentifier>   supportedPlatforms,

            CertificateSearchCriteria                   apnsCertificate,
            string                                      apnsHostName,
            int?                                        apnsPort,
            bool?                                       isApnsCertificateRevocationCheckDisabled,
            bool?                                       isApnsDisabled,

            bool?                                       isLongpollingEnabled,

            string                                      androidPushServiceUrl,

            bool?                                       poolingEnabled,
            string                                      poolingConnectionString,

            bool?                                       sessionExpirationEnabled,
            int?                                        sessionExpirationTimeoutInterval,

            bool?                                       copyPasteDisabled,
            
            bool?                                       notificationMessagePreviewDisabled,
            bool?                                       notificationConversationInformationDisabled) {

            // hostName and apnsHostName are exposed as Hostname and ApnsHostname, with a
            // lower-case n.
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
             
            // The token signing certificate lookup is stored on its own, outside the per-service
            // groups, with no security switch paired with it.
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;

            this.SupportedPlatforms = supportedPlatforms;

            // APNS settings are stored independently of one another, so a disabled APNS can still
            // carry a certificate, host and port.
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsApnsDisabled = isApnsDisabled;

            this.IsLongpollingEnabled = isLongpollingEnabled;

            this.AndroidPushServiceUrl = androidPushServiceUrl;

            // The pooling flag and connection string are kept as given; the string is not checked
            // against the flag, so it may be null while pooling is enabled.
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;

            // The timeout interval has no unit in its name and is not range-checked here, so zero
            // or negative values are kept as passed.
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;

            this.CopyPasteDisabled = copyPasteDisabled;

            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl {
            get;
        }

        public CertificateSearchCriteria ApnsCertificate {
            get;
        }

        public string ApnsHostname {
            get;
        }

        public int? ApnsPort {
            get;
        }

        public bool? IsApnsCertificateRevocationCheckDisabled {
            get;
        }

        public bool? IsApnsDisabled {
            get;
        }

        public bool? CopyPasteDisabled {
            get;
        }

        /// <summary>
        /// Both proxy base URLs are plain strings; no URL parsing or trailing-slash handling
        /// happens here, so they are exposed exactly as configured.
        /// </summary>
        public string ExternalFileDownloadServiceProxyBaseUrl {
            get;
        }

        public string SessionServiceProxyBaseUrl {
            get;
        }

        public string Hostname {
            get;
        }

        public CertificateSearchCriteria IdentificationServiceCertificate {
            get;
        }

        public int? IdentificationServicePort {
            get;
        }

        public bool? IdentificationServiceSecurityDisabled {
            get;
        }

        /// <summary>
        /// The long polling switch sits on its own between the APNS and Android settings in the
        /// constructor's argument list.
        /// </summary>
        public bool? IsLongpollingEnabled {
            get;
        }

        public bool? NotificationConversationInformationDisabled {
            get;
        }

        public bool? NotificationMessagePreviewDisabled {
            get;
        }

        public string PoolingConnectionString {
            get;
        }

        public bool? PoolingEnabled {
            get;
        }

        public bool? SessionExpirationEnabled {
            get;
        }

        public int? SessionExpirationTimeoutInterval {
            get;
        }

        public CertificateSearchCriteria SessionServiceCertificate {
            get;
        }

        /// <summary>
        /// Set from the eleventh constructor argument, which sits between the identification
        /// certificate and the session security flag.
        /// </summary>
        public bool? SessionServiceOverrideConfiguration {
            get;
        }

        public int? SessionServicePort {
            get;
        }

        public bool? SessionServiceSecurityDisabled {
            get;
        }

        public CertificateSearchCriteria SocketServerCertificate {
            get;
        }

        public int? SocketServerPort {
            get;
        }

        public bool? SocketServerSecurityDisabled {
            get;
        }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate {
            get;
        }

        /// <summary>
        /// The platform list is held by reference and not copied, so later changes to the passed
        /// collection are visible here, and a null argument stays null.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms {
            get;
        }
    }

}
