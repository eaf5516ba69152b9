using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Configuration for the mobile chat feature.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MobileChatFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="hostName">Hostname Mobile Chat listens on.</param>
        /// <param name="socketServerPort">Socket server port.</param>
        /// <param name="fileServerProxyBaseUrl">Base file server URL.</param>
        /// <param name="webServicePort">Web service port.</param>
        /// <param name="fileServerPort">What port the file service listens on.</param>
        /// <param name="securityEnabled">Whether HTTPS support is required.</param>
        /// <param name="securityCertificate">Certificate for HTTPS.</param>
        /// <param name="blackBerry10MdsPushServiceUrl">Url for the BB10 MDS push service.</param>
        /// <param name="supportedPlatforms">Collection of supported mobile platforms.</param>
        /// <param name="apnsCertificate">Certificate to use for the APNS Push Service.</param>
        /// <param name="apnsHostName">URL for the Apple Push Notification Service.</param>
        /// <param name="apnsPort">Port to use for the APNS Push Service.</param>
        /// <param name="blackBerry10PushConnectionType">Whether to use use HTTP or HTTPS for the MDS Push Service.</param>
        /// <param name="androidPushServiceUrl">URL for the Android push service.</param>
        /// <param name="poolingEnabled">Whether session pooling is enabled.</param>
        /// <param name="poolingConnectionString">Connection string for session pooling.</param>
        /// <param name="sessionExpirationEnabled">Whether session expiration/timeouts are enabled.</param>
        /// <param name="sessionExpirationTimeoutInterval">Session timeout in minutes.</param>
        public MobileChatFeatureConfiguration(
            string hostName,
            int? socketServerPort,
            string fileServerProxyBaseUrl,
            int? webServicePort,
            int? fileServerPort,
            bool? securityEnabled,
            CertificateSearchCriteria securityCertificate,
            string blackBerry10MdsPushServiceUrl,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            CertificateSearchCriteria apnsCertificate,
            string apnsHostName,
            int? apnsPort,
            BlackBerryPushConnectionType? blackBerry10PushConnectionType,
            string androidPushServiceUrl,
            bool? poolingEnabled,
            string poolingConnectionString,
            bool? sessionExpirationEnabled,
            int? sessionExpirationTimeoutInterval)
        {
            // The parameter is hostName and the property is Hostname; ApnsHostname below follows
            // the same pattern.
            this.Hostname = hostName;
            this.SocketServerPort = socketServerPort;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.WebServicePort = webServicePort;
            this.FileServerPort = fileServerPort;
            this.SecurityEnabled = securityEnabled;
            this.SecurityCertificate = securityCertificate;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // The sequence is stored as passed, not materialised, so a lazy query would be
            // re-evaluated on each enumeration.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            // This is the only property with a public setter, so it alone can change after
            // construction.
            this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            this.PoolingEnabled = poolingEnabled;
            // Stored as given; it is not validated or parsed here.
            this.PoolingConnectionString = poolingConnectionString;
            this.SessionExpirationEnabled = sessionExpirationEnabled;
            // The interval is in minutes; for example, 30 means half an hour of idleness.
            this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
        }

        /// <summary>
        /// Gets the hostname MixLR should listen on.
        /// </summary>
        public string Hostname { get; private set; }

        /// <summary>
        /// Gets the port the Socket Server should listen on
        /// </summary>
        public int? SocketServerPort { get; private set; }

        /// <summary>
        /// Gets the base file system URL.
        /// </summary>
        public string FileServerProxyBaseUrl { get; private set; }

        /// <summary>
        /// Gets the port the Web Service should listen on.
        /// </summary>
        public int? WebServicePort { get; private set; }

        /// <summary>
        /// Gets the port the file server should listen on.
        /// </summary>
        public int? FileServerPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether encryption is enabled.
        /// </summary>
        public bool? SecurityEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether pooling in enabled.
        /// </summary>
        public bool? PoolingEnabled { get; private set; }

        /// <summary>
        /// Gets a value representing the connection string for the database.
        /// </summary>
        public string PoolingConnectionString { get; private set; }

        /// <summary>
        /// Gets the certificate to use to enable encryption.
        /// </summary>
        public CertificateSearchCriteria SecurityCertificate { get; private set; }

        /// <summary>
        /// Gets the URL for the BlackBerry 10 MDS push service.
        /// </summary>
        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets or sets BlackBerry 10 Push Connection type.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        /// <summary>
        /// Gets the collection of suppored platforms.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        /// <summary>
        /// Gets the certificate for the iOS APNS connection.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        /// <summary>
        /// Gets the hostname for the Apple PUsh Notification Service.
        /// </summary>
        public string ApnsHostname { get; private set; }

        /// <summary>
        /// Gets the port for the iOS APNS connection.
        /// </summary>
        public int? ApnsPort { get; private set; }

        /// <summary>
        /// Gets the URL for Android's push service.
        /// </summary>
        public string AndroidPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets a value indicating whether idle session timeout is enabled.
        /// </summary>
        public bool? SessionExpirationEnabled { get; private set; }

        /// <summary>
        /// Gets the idle session timeout in minutes.
        /// </summary>
        public int? SessionExpirationTimeoutInterval { get; private set; }
    }
}
