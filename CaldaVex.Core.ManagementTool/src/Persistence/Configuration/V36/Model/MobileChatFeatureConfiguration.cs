using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the Mobile Chat feature.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="MobileChatFeatureConfiguration"/> class.
        /// </summary>
        /// <param name="hostName">The host name or IP address of the UCMA service. This host is the endpoint to which UCMA will connect.</param>
        /// <param name="socketServerPort">The port used to listen for new socket connections from mobile clients.</param>
        /// <param name="challengeResponseProxyUrl">The challenge response proxy URL. This is required if challenge response is enabled on Lync Mobile.</param>
        /// <param name="fileServerProxyBaseUrl">The file server proxy base URL. This URL should be less application specific than the challenge response proxy URL.</param>
        /// <param name="webServicePort">The web service port used for file transfers.</param>
        /// <param name="fileServerPort">The file server port used for file transfers.</param>
        /// <param name="securityEnabled">Indicates if the connection to the MCF is secure.</param>
        /// <param name="securityCertificate">The security certificate used to secure the connection to the MCF.</param>
        /// <param name="blackBerryMdsPushServiceUrl">The MDSPS endpoint URL. Setting this indicates that push notifications should be enabled for BlackBerry OS 6.x devices.</param>
        /// <param name="blackBerryDeviceTargetPort">The port on which the device is listening for push notifications sent from the MDS. This setting is used for BlackBerry OS 6.x devices.</param>
        /// <param name="blackBerry10MdsPushServiceUrl">The push service endpoint URL. Setting this indicates that push notifications should be enabled for BlackBerry 10 devices.</param>
        /// <param name="blackBerry10DeviceTargetPort">The port on which the device is listening for push notifications sent from the MCF. This setting is used for BlackBerry 10 devices.</param>
        /// <param name="activeDirectoryLdapPath">The LDAP path for the Active Directory which should be queried for mobile log-on credential auto-provisioning.</param>
        /// <param name="supportedPlatforms">The mobile platforms that will receive push notifications.</param>
        /// <param name="apnsCertificate">The certificate CaldaVex requires for sending push notifications to Apple devices, with private key included.</param>
        /// <param name="apnsHostName">The address of the APNs server that push notifications are sent to.</param>
        /// <param name="apnsPort">The port the <c>APNsHostname</c> is listening on for push notification messages.</param>
        /// <param name="blackBerryPushConnectionType">The method to send push notifications to BlackBerry OS 6.x devices.</param>
        /// <param name="blackBerry10PushConnectionType">The method to send push notifications to BlackBerry 10 devices.</param>
        /// <param name="androidPushServiceUrl">The URL that Android device push notification messages will be sent to.</param>
        /// <param name="poolingEnabled">Whether pooling is enabled.</param>
        /// <param name="poolingConnectionString">The connection string to use when pooling.</param>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string challengeResponseProxyUrl, string fileServerProxyBaseUrl, int? webServicePort, int? fileServerPort, bool? securityEnabled, CertificateSearchCriteria securityCertificate, string blackBerryMdsPushServiceUrl, int? blackBerryDeviceTargetPort, string blackBerry10MdsPushServiceUrl, string blackBerry10DeviceTargetPort, string activeDirectoryLdapPath, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, BlackBerryPushConnectionType? blackBerryPushConnectionType, BlackBerryPushConnectionType? blackBerry10PushConnectionType, string androidPushServiceUrl, bool? poolingEnabled, string poolingConnectionString) {
            // The hostName parameter is stored under the property name Hostname.
            this.Hostname = hostName;
            this.SocketServerPort = socketServerPort;
            this.ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.WebServicePort = webServicePort;
            this.FileServerPort = fileServerPort;
            this.SecurityEnabled = securityEnabled;
            this.SecurityCertificate = securityCertificate;
            this.BlackBerryMdsPushServiceUrl = blackBerryMdsPushServiceUrl;
            // The BlackBerry OS 6 target port is an int?, but BlackBerry10DeviceTargetPort below
            // is a string. Each keeps the type it was given.
            this.BlackBerryDeviceTargetPort = blackBerryDeviceTargetPort;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            this.BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
            this.ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            // The platform sequence is stored as given and is not materialised. A lazy sequence
            // would be evaluated again on every enumeration.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            // These two properties have public setters, unlike the rest of this class, so they can
            // change after construction.
            this.BlackBerryPushConnectionType = blackBerryPushConnectionType;
            this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
            this.AndroidPushServiceUrl = androidPushServiceUrl;
            // The pooling connection string is only relevant when pooling is enabled.
            this.PoolingEnabled = poolingEnabled;
            this.PoolingConnectionString = poolingConnectionString;
        }

        /// <summary>
        /// Gets the host name or IP address of the UCMA service. This host is the endpoint to which UCMA will connect.
        /// </summary>
        public string Hostname { get; private set; }

        /// <summary>
        /// Gets the port used to listen for new socket connections from mobile clients.
        /// </summary>
        public int? SocketServerPort { get; private set; }

        /// <summary>
        /// Gets the challenge response proxy URL. This is required if challenge response is enabled on Lync Mobile.
        /// </summary>
        public string ChallengeResponseProxyUrl { get; private set; }

        /// <summary>
        /// Gets the file server proxy base URL. This URL should be less application specific than the challenge response proxy URL.
        /// </summary>
        public string FileServerProxyBaseUrl { get; private set; }

        /// <summary>
        /// Gets the web service port used for file transfers.
        /// </summary>
        public int? WebServicePort { get; private set; }

        /// <summary>
        /// Gets the file server port used for file transfers.
        /// </summary>
        public int? FileServerPort { get; private set; }

        /// <summary>
        /// Gets the indicator whether the connection to the MCF is secure.
        /// </summary>
        public bool? SecurityEnabled { get; private set; }

        /// <summary>
        /// Gets flag indicating whether pooling is enabled.
        /// </summary>
        public bool? PoolingEnabled { get; private set; }

        /// <summary>
        /// Gets the connection string to use when pooling.
        /// </summary>
        public string PoolingConnectionString { get; private set; }

        /// <summary>
        /// Gets the security certificate used to secure the connection to the MCF.
        /// </summary>
        public CertificateSearchCriteria SecurityCertificate { get; private set; }

        /// <summary>
        /// Gets the MDSPS endpoint URL. Setting this indicates that push notifications should be enabled for BlackBerry OS 6.x devices.
        /// </summary>
        public string BlackBerryMdsPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets the port on which the device is listening for push notifications sent from the MDS. This setting is used for BlackBerry OS 6.x devices.
        /// </summary>
        public int? BlackBerryDeviceTargetPort { get; private set; }

        /// <summary>
        /// Gets the push service endpoint URL. Setting this indicates that push notifications should be enabled for BlackBerry 10 devices.
        /// </summary>
        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets the port on which the device is listening for push notifications sent from the MCF. This setting is used for BlackBerry 10 devices.
        /// </summary>
        public string BlackBerry10DeviceTargetPort { get; private set; }

        /// <summary>
        /// Method to send push notifications to BlackBerry OS 6.x devices.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }

        /// <summary>
        /// Method to send push notifications to BlackBerry 10 devices.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }
        
        /// <summary>
        /// Gets the LDAP path for the Active Directory which should be queried for mobile log-on credential auto-provisioning.
        /// </summary>
        public string ActiveDirectoryLdapPath { get; private set; }

        /// <summary>
        /// Gets the collection of mobile platforms that will receive push notifications.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        /// <summary>
        /// Gets the certificate CaldaVex requires for sending push notifications to Apple devices, with private key included.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        /// <summary>
        /// Gets the address of the APNs server that push notifications are sent to.
        /// </summary>
        public string ApnsHostname { get; private set; }

        /// <summary>
        /// Gets the port the <c>APNsHostname</c> is listening on for push notification messages.
        /// </summary>
        public int? ApnsPort { get; private set; }

        /// <summary>
        /// Gets the URL that Android device push notification messages will be sent to.
        /// </summary>
        public string AndroidPushServiceUrl { get; private set; }
    }
}
