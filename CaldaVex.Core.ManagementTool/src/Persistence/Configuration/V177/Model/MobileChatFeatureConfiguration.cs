/*
 * Holds the mobile chat feature settings. These cover the host name and proxy base URLs, and the
 * socket server, identification service and session service, each with a port, a security switch
 * and a certificate lookup. They also cover the token signing certificate, the supported
 * platforms, the APNS and Android push settings, long polling, pooling, session expiry and client
 * restrictions such as copy/paste and notification previews. The constructor is the only place
 * that assigns the properties, whose setters are private. Values are nullable and stored without
 * validation or defaults.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// There are twenty-nine positional parameters, many of the same type (bool?, int?, string,
        /// CertificateSearchCriteria), so a swapped pair compiles silently. Callers must follow
        /// this exact order, which differs from the grouping used in the body below.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName,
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
                                              bool? isApnsEnabled,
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
            // The hostName parameter becomes the Hostname property, with a lower-case n.
            Hostname = hostName;
            ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
            SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;

            // The socket server, identification service and session service each get a security
            // switch, a port and a certificate lookup. Nothing ties the switch to the certificate,
            // so security can be enabled while the certificate is null.
            SocketServerSecurityEnabled = socketServerSecurityEnabled;
            SocketServerCertificate = socketServerCertificate;
            SocketServerPort = socketServerPort;
            
            IdentificationServiceCertificate = identificationServiceCertificate;
            IdentificationServicePort = identificationServicePort;
            IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;

            // The session service also has an override flag; it is stored alongside the service's
            // other settings and does not change them here.
            SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            SessionServicePort = sessionServicePort;
            SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            SessionServiceCertificate = sessionServiceCertificate;

            AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;

            // The platform sequence is stored by reference and is not copied or enumerated.
            SupportedPlatforms = supportedPlatforms;

            ApnsCertificate = apnsCertificate;
            // The apnsHostName parameter likewise becomes ApnsHostname.
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
            IsApnsEnabled = isApnsEnabled;
            
            IsLongpollingEnabled = isLongpollingEnabled;
            AndroidPushServiceUrl = androidPushServiceUrl;
            
            // The pooling connection string is carried as a plain string and is not parsed or
            // checked here.
            PoolingEnabled = poolingEnabled;
            PoolingConnectionString = poolingConnectionString;

            // The timeout interval has no unit in its name or type and is stored without a range
            // check, so zero or negative numbers are kept as given.
            SessionExpirationEnabled = sessionExpirationEnabled;
            SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;

            // These three flags, like the APNS revocation flag, are named as "disabled" switches,
            // unlike the "enabled" switches elsewhere in the class, so keep their sense when
            // mapping them.
            CopyPasteDisabled = copyPasteDisabled;
            NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
            NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
        }

        #region Properties

        /// <summary>
        /// The properties are listed mostly in alphabetical order, not constructor order, so use
        /// the constructor body to see which argument feeds each one.
        /// </summary>
        public string AndroidPushServiceUrl { get; private set; }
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
        /// <summary>
        /// AuthenticationTokenSigningCertificate and SupportedPlatforms sit at the end, outside the
        /// alphabetical run above.
        /// </summary>
        public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; private set; }
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        #endregion
    }
}
