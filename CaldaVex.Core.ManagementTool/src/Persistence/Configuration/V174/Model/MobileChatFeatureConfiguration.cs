/*
 * Holds the mobile chat section. It covers the host name and ports for the socket server and the
 * identification and session services, plus per-service security flags with certificate lookups.
 * It also holds a token-signing certificate, supported platforms, APNS and Android push settings,
 * long polling, pooling, session expiry and client privacy switches. Values are stored as passed
 * with no validation.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    using System.Collections.Generic;

    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// This constructor takes twenty-nine positional parameters, including five
        /// CertificateSearchCriteria and long runs of adjacent bool? flags. A swapped argument
        /// compiles silently, so match this parameter order, not the assignment or property order
        /// below.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string externalFileDownloadServiceProxyBaseUrl, string sessionServiceProxyBaseUrl, int? identificationServicePort, int? sessionServicePort, bool? socketServerSecurityEnabled, CertificateSearchCriteria socketServerCertificate, bool? identificationServiceSecurityEnabled, CertificateSearchCriteria identificationServiceCertificate, bool? sessionServiceOverrideConfiguration, bool? sessionServiceSecurityEnabled, CertificateSearchCriteria sessionServiceCertificate, CertificateSearchCriteria authenticationTokenSigningCertificate, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, bool? isApnsCertificateRevocationCheckDisabled, bool? isApnsEnabled, bool? isLongpollingEnabled, string androidPushServiceUrl, bool? poolingEnabled, string poolingConnectionString, bool? sessionExpirationEnabled, int? sessionExpirationTimeoutInterval, bool? copyPasteDisabled, bool? notificationMessagePreviewDisabled, bool? notificationConversationInformationDisabled)
        {
            // The hostName parameter feeds Hostname, and apnsHostName feeds ApnsHostname further
            // down.
            this.Hostname = hostName;
            this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
            this.SocketServerSecurityEnabled = socketServerSecurityEnabled;
            // Each service pairs a security flag with its certificate lookup. The two are stored
            // independently, so a certificate may be present while the flag is false or null.
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            // The override flag is kept separately from the session service's security flag and
            // port, with nothing linking them.
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            this.IsApnsEnabled = isApnsEnabled;
            this.IsLongpollingEnabled = isLongpollingEnabled;
            // The URL is stored as a plain string, and no URL parsing happens here.
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            // The connection string is stored apart from PoolingEnabled, so it may be set while
            // pooling is off.
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            // The interval carries no unit in this class; it is kept as the raw int? passed in.
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            // The ...Disabled flags are stored without inversion, so true means the named feature
            // is off. This is the opposite sense from the ...Enabled flags beside them.
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        public string AndroidPushServiceUrl { get; private set; }

        /// <summary>
        /// The APNS settings are this certificate lookup plus host, port, revocation-check switch
        /// and enable flag. Each may be null independently of the others.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        public bool? IsApnsCertificateRevocationCheckDisabled { get; private set; }

        public bool? IsApnsEnabled { get; private set; }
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

        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }

        /// <summary>
        /// The platform list is kept by reference without ToList, so a deferred sequence passed in
        /// is evaluated again on each read.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
    }
}
