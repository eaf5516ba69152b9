namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// The MobileChatFeatureConfiguration class encapsulates Mobile Chat feature configuration.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="MobileChatFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="hostName">
        /// The host name of the server where Mobile Chat feature is installed.
        /// </param>
        /// <param name="socketServerPort">
        /// The port to listen for Core Host connections from Chat Server on.
        /// </param>
        /// <param name="fileServerProxyBaseUrl">
        /// The File Server base URL.
        /// </param>
        /// <param name="identificationServicePort">
        /// The port to listen for Mobile user connections on.
        /// </param>
        /// <param name="sessionServicePort">
        /// The port to listen for Core Host connections from the Session Service on.
        /// </param>
        /// <param name="socketServerSecurityEnabled">
        /// A value indicating whether to connect to Chat Server using SSL/TLS.
        /// </param>
        /// <param name="socketServerCertificate">
        /// The search criteria that defines the SSL/TLS certificate to use.
        /// </param>
        /// <param name="identificationServiceSecurityEnabled">
        /// A value indicating whether to secure the Identification SVC using SSL/TLS.
        /// </param>
        /// <param name="identificationServiceCertificate">
        /// The search criteria that defines the SSL/TLS certificate to use.
        /// </param>
        /// <param name="sessionServiceOverrideConfiguration">
        /// A value indicating whether to override the automatically configured Session Service configuration.
        /// </param>
        /// <param name="sessionServiceSecurityEnabled">
        /// A value indicating whether to secure the Session SVC using SSL/TLS.
        /// </param>
        /// <param name="sessionServiceCertificate">
        /// The search criteria that defines the SSL/TLS certificate to use.
        /// </param>
        /// <param name="blackBerry10MdsPushServiceUrl">
        /// The BlackBerry 10 BES push service URL.
        /// </param>
        /// <param name="supportedPlatforms">
        /// A collection of supported mobile platforms.
        /// </param>
        /// <param name="apnsCertificate">
        /// The search criteria that defines the APNs certificate to use.
        /// </param>
        /// <param name="apnsHostName">
        /// The server hostname of the APNs push server.
        /// </param>
        /// <param name="apnsPort">
        /// The port of the APNs push server.
        /// </param>
        /// <param name="isAppTunnelLongpollingEnabled">
        /// A value indicating whether to enable the BlackBerry 10 alternative long-polling method.
        /// </param>
        /// <param name="blackBerry10PushConnectionType">
        /// The BlackBerry 10 push connection type.
        /// </param>
        /// <param name="androidPushServiceUrl">
        /// The Android push server URL.
        /// </param>
        /// <param name="poolingEnabled">
        /// A value indicating whether to enable pooling on the BlackBerry 10 platform.
        /// </param>
        /// <param name="poolingConnectionString">
        /// The pooling connection string for BlackBerry 10 devices using the pooling push transport.
        /// </param>
        /// <param name="sessionExpirationEnabled">
        /// A value indicating whether to enable the session expiration timer.
        /// </param>
        /// <param name="sessionExpirationTimeoutInterval">
        /// The amount of time in seconds after which an inactive session will expire.
        /// </param>
        /// <param name="copyPasteDisabled">
        /// A value indicating whether to disable copy and paste in the mobile apps.
        /// </param>
        /// <param name="notificationMessagePreviewDisabled">
        /// A value indicating whether to disable previews of messages in push notifications.
        /// </param>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string fileServerProxyBaseUrl, int? identificationServicePort, int? sessionServicePort, bool? socketServerSecurityEnabled, CertificateSearchCriteria socketServerCertificate, bool? identificationServiceSecurityEnabled, CertificateSearchCriteria identificationServiceCertificate, bool? sessionServiceOverrideConfiguration, bool? sessionServiceSecurityEnabled, CertificateSearchCriteria sessionServiceCertificate, string blackBerry10MdsPushServiceUrl, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, bool? isAppTunnelLongpollingEnabled, BlackBerryPushConnectionType? blackBerry10PushConnectionType, string androidPushServiceUrl, bool? poolingEnabled, string poolingConnectionString, bool? sessionExpirationEnabled, int? sessionExpirationTimeoutInterval, bool? copyPasteDisabled, bool? notificationMessagePreviewDisabled)
        {
            // These are assigned in a different order from the parameters. The names are matched,
            // and several neighbouring arguments share a type, so an argument swapped at the call
            // site would still compile.
            this.Hostname = hostName;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.SocketServerSecurityEnabled = socketServerSecurityEnabled;
            // The security flags and their certificate criteria are stored separately. A flag set
            // to true with null criteria is not rejected here.
            this.SocketServerCertificate = socketServerCertificate;
            this.SocketServerPort = socketServerPort;
            this.IdentificationServiceCertificate = identificationServiceCertificate;
            this.IdentificationServicePort = identificationServicePort;
            this.IdentificationServiceSecurityEnabled = identificationServiceSecurityEnabled;
            this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
            this.SessionServicePort = sessionServicePort;
            this.SessionServiceSecurityEnabled = sessionServiceSecurityEnabled;
            this.SessionServiceCertificate = sessionServiceCertificate;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // The supported platforms are stored by reference without being copied. A lazy
            // sequence passed in is evaluated again each time SupportedPlatforms is enumerated.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.IsAppTunnelLongpollingEnabled = isAppTunnelLongpollingEnabled;
            // This is the only property here with a public setter. It can be changed after
            // construction, unlike the other properties.
            this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            // The value is in seconds and applies only when SessionExpirationEnabled is true. It
            // is stored even when expiry is disabled.
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
            this.CopyPasteDisabled = copyPasteDisabled;
            this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
        }

        /// <summary>
        /// Gets the Android push service URL.
        /// </summary>
        public string AndroidPushServiceUrl
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the APNs certificate.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets the APNs push service hostname.
        /// </summary>
        public string ApnsHostname
        {
            get; private set;
        }

        /// <summary>
        /// Gets the APNs push service port number.
        /// </summary>
        public int? ApnsPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets the BlackBerry 10 BES push service URL.
        /// </summary>
        public string BlackBerry10MdsPushServiceUrl
        {
            get; private set;
        }

        /// <summary>
        /// Gets or sets the BlackBerry 10 push connection type.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType
        {
            get; set;
        }

        /// <summary>
        /// Gets a value indicating whether to disable copy and paste in the mobile apps.
        /// </summary>
        public bool? CopyPasteDisabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the file server proxy base URL.
        /// </summary>
        public string FileServerProxyBaseUrl
        {
            get; private set;
        }

        /// <summary>
        /// Gets the host name.
        /// </summary>
        public string Hostname
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the Identity Service X509 security certificate.
        /// </summary>
        public CertificateSearchCriteria IdentificationServiceCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Identity Service port to listen on.
        /// </summary>
        public int? IdentificationServicePort
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable Identity Service security. Requires that
        /// an X509 certificate has been defined. 
        /// </summary>
        public bool? IdentificationServiceSecurityEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable the BlackBerry 10 alternative long polling method.
        /// </summary>
        public bool? IsAppTunnelLongpollingEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to disable the iOS and Android notification message preview feature.
        /// </summary>
        public bool? NotificationMessagePreviewDisabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the BlackBerry 10 pooling connection string.
        /// </summary>
        public string PoolingConnectionString
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable BlackBerry 10 pooling.
        /// </summary>
        public bool? PoolingEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable the mobile session expiration timer.
        /// </summary>
        public bool? SessionExpirationEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the amount of time in seconds after which an inactive session will expire.
        /// </summary>
        public int? SessionExpirationTimeoutInterval
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the Session Service X509 security certificate.
        /// </summary>
        public CertificateSearchCriteria SessionServiceCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to override the Session Service configuration.
        /// </summary>
        public bool? SessionServiceOverrideConfiguration
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Session Service port to listen on.
        /// </summary>
        public int? SessionServicePort
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable Session Service security. Requires that
        /// an X509 certificate has been defined.
        /// </summary>
        public bool? SessionServiceSecurityEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the search criteria for the Socket Server X509 security certificate.
        /// </summary>
        public CertificateSearchCriteria SocketServerCertificate
        {
            get; private set;
        }

        /// <summary>
        /// Gets the Socket Server port to listen on.
        /// </summary>
        public int? SocketServerPort
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to enable Socket Server security. Requires that
        /// an X509 certificate has been defined.
        /// </summary>
        public bool? SocketServerSecurityEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a list of supported platforms.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms
        {
            get; private set;
        }
    }
}
