/*
 * Holds the mobile chat feature section. It covers the host name; the socket server,
 * identification and session service endpoints with their security flags and certificates; token
 * signing; push settings; pooling; session expiry; and notification flags. All 28 values come in
 * through the constructor and are only readable afterwards. Flags and their companion values are
 * stored side by side without any cross-check, so a certificate or connection string can be
 * present while its enabling flag is false or null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        #region Constructors

        /// <summary>
        /// The parameter list is ordered differently from the assignments and from the properties
        /// below, with socketServerPort second, so positional callers must follow this signature.
        /// Many adjacent parameters share a type, such as identificationServicePort and
        /// sessionServicePort or the run of bool? flags at the end. A swap among them compiles and
        /// silently moves a value into the wrong property.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string externalFileDownloadServiceProxyBaseUrl, string sessionServiceProxyBaseUrl, int? identificationServicePort, int? sessionServicePort, bool? socketServerSecurityEnabled, CertificateSearchCriteria socketServerCertificate, bool? identificationServiceSecurityEnabled, CertificateSearchCriteria identificationServiceCertificate, bool? sessionServiceOverrideConfiguration, bool? sessionServiceSecurityEnabled, CertificateSearchCriteria sessionServiceCertificate, CertificateSearchCriteria authenticationTokenSigningCertificate, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, bool? isApnsCertificateRevocationCheckDisabled, bool? isLongpollingEnabled, string androidPushServiceUrl, bool? poolingEnabled, string poolingConnectionString, bool? sessionExpirationEnabled, int? sessionExpirationTimeoutInterval, bool? copyPasteDisabled, bool? notificationMessagePreviewDisabled, bool? notificationConversationInformationDisabled)
        {
            // hostName and apnsHostName end up in Hostname and ApnsHostname, whose names use a
            // lower-case n.
            this.Hostname = hostName;
            this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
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
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            // Keeps the caller's sequence by reference with no copy or materialisation, so a
            // deferred query is re-run each time SupportedPlatforms is enumerated.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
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

        #endregion

        #region Properties

        public string AndroidPushServiceUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// One of five certificate criteria in this class. Each is an independent
        /// CertificateSearchCriteria object and may be null.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate
        {
            get;
            private set;
        }

        public string ApnsHostname
        {
            get;
            private set;
        }

        /// <summary>
        /// No range check: any int, including 0 or values above 65535, is stored as given.
        /// </summary>
        public int? ApnsPort
        {
            get;
            private set;
        }

        public bool? IsApnsCertificateRevocationCheckDisabled
        {
            get;
            private set;
        }

        public bool? CopyPasteDisabled
        {
            get;
            private set;
        }

        public string ExternalFileDownloadServiceProxyBaseUrl
        {
            get;
            private set;
        }

        /// <summary>
        /// Like ExternalFileDownloadServiceProxyBaseUrl, stored verbatim; no trailing-slash or URL
        /// format handling happens here.
        /// </summary>
        public string SessionServiceProxyBaseUrl
        {
            get;
            private set;
        }

        public string Hostname
        {
            get;
            private set;
        }

        public CertificateSearchCriteria IdentificationServiceCertificate
        {
            get;
            private set;
        }

        public int? IdentificationServicePort
        {
            get;
            private set;
        }

        public bool? IdentificationServiceSecurityEnabled
        {
            get;
            private set;
        }

        public bool? IsLongpollingEnabled
        {
            get;
            private set;
        }

        public bool? NotificationConversationInformationDisabled
        {
            get;
            private set;
        }

        public bool? NotificationMessagePreviewDisabled
        {
            get;
            private set;
        }

        /// <summary>
        /// The connection string is kept as given even when PoolingEnabled is false or null.
        /// </summary>
        public string PoolingConnectionString
        {
            get;
            private set;
        }

        public bool? PoolingEnabled
        {
            get;
            private set;
        }

        public bool? SessionExpirationEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Held as a raw int? with no unit conversion or range check, so zero or negative values
        /// are stored unchanged.
        /// </summary>
        public int? SessionExpirationTimeoutInterval
        {
            get;
            private set;
        }

        public CertificateSearchCriteria SessionServiceCertificate
        {
            get;
            private set;
        }

        public bool? SessionServiceOverrideConfiguration
        {
            get;
            private set;
        }

        public int? SessionServicePort
        {
            get;
            private set;
        }

        public bool? SessionServiceSecurityEnabled
        {
            get;
            private set;
        }

        /// <summary>
        /// Kept even when SocketServerSecurityEnabled is false. The same holds for the
        /// identification and session service certificate pairs.
        /// </summary>
        public CertificateSearchCriteria SocketServerCertificate
        {
            get;
            private set;
        }

        public int? SocketServerPort
        {
            get;
            private set;
        }

        public bool? SocketServerSecurityEnabled
        {
            get;
            private set;
        }

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate
        {
            get;
            private set;
        }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms
        {
            get;
            private set;
        }

        #endregion
    }
}
