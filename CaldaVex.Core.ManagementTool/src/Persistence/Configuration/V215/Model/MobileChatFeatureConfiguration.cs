namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Represents the values of the Mobile chat feature configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Null means a setting was absent. BlackBerry10DeviceTargetPort is a string here, unlike
        /// the int BlackBerryDeviceTargetPort, so callers must convert it themselves.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string challengeResponseProxyUrl, string fileServerProxyBaseUrl, int? webServicePort, int? fileServerPort, bool? securityEnabled, CertificateSearchCriteria securityCertificate, string blackBerryMdsPushServiceUrl, int? blackBerryDeviceTargetPort, string blackBerry10MdsPushServiceUrl, string blackBerry10DeviceTargetPort, string activeDirectoryLdapPath, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, BlackBerryPushConnectionType? blackBerryPushConnectionType, BlackBerryPushConnectionType? blackBerry10PushConnectionType)
        {
            this.Hostname = hostName;
            this.SocketServerPort = socketServerPort;
            this.ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.WebServicePort = webServicePort;
            this.FileServerPort = fileServerPort;
            this.SecurityEnabled = securityEnabled;
            this.SecurityCertificate = securityCertificate;
            this.BlackBerryMdsPushServiceUrl = blackBerryMdsPushServiceUrl;
            this.BlackBerryDeviceTargetPort = blackBerryDeviceTargetPort;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            this.BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
            this.ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
            this.BlackBerryPushConnectionType = blackBerryPushConnectionType;
            this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
        }

        /// <summary>
        /// Gets the public hostname of the CaldaVex server.
        /// </summary>
        public string Hostname { get; private set; }

        /// <summary>
        /// Gets the port of the socket server.
        /// </summary>
        public int? SocketServerPort { get; private set; }

        /// <summary>
        /// Gets the URL where ChallengeResponseProxy is located.
        /// </summary>
        public string ChallengeResponseProxyUrl { get; private set; }

        /// <summary>
        /// Gets the URL where FileServerProxy is located.
        /// </summary>
        public string FileServerProxyBaseUrl { get; private set; }

        /// <summary>
        /// Gets the port of the web service.
        /// </summary>
        public int? WebServicePort { get; private set; }

        /// <summary>
        /// Gets the port of the file server.
        /// </summary>
        public int? FileServerPort { get; private set; }

        /// <summary>
        /// Gets a value indicating whether communication with the web service is over HTTPS.
        /// </summary>
        public bool? SecurityEnabled { get; private set; }

        /// <summary>
        /// Gets the x509 certificate used by the web service.
        /// </summary>
        public CertificateSearchCriteria SecurityCertificate { get; private set; }

        /// <summary>
        /// Gets the URL of the BlackBerry MDS server providing the push service.
        /// </summary>
        public string BlackBerryMdsPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets the port on the BlackBerry device which the Network Operations Center (NOC) is listening on.
        /// Must match the configured external port on the BlackBerry Enterprise Server.
        /// </summary>
        public int? BlackBerryDeviceTargetPort { get; private set; }

        /// <summary>
        /// Gets the URL of the BlackBerry MDS server providing the push service for use by BlackBerry device running BlackBerry 10.
        /// </summary>
        public string BlackBerry10MdsPushServiceUrl { get; private set; }

        /// <summary>
        /// Gets the port on the BlackBerry device which the Network Operations Center (NOC) is listening on.
        /// Must match the configured external port on the BlackBerry Enterprise Server.
        /// </summary>
        public string BlackBerry10DeviceTargetPort { get; private set; }

        /// <summary>
        /// Gets or sets the connection type used for BlackBerry push notifications.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the connection type used for BlackBerry 10 push notifications.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

        /// <summary>
        /// Gets the path to the Active Directory LDAP service.
        /// </summary>
        public string ActiveDirectoryLdapPath { get; private set; }

        /// <summary>
        /// Gets an enumeration of the supported platforms used for integrating with ADM and remote disconnection.
        /// </summary>
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        /// <summary>
        /// Gets the x509 certificate that must be provided to connect to APNS. Note: Only the certificate's public key is used.
        /// </summary>
        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        /// <summary>
        /// Gets the hostname for Apple Push Notification Service. Note: This should not be modified except in certain cases e.g. when migrating data from a CaldaVex 2.1 server to CaldaVex 3.0 server which use different hostnames.
        /// </summary>
        public string ApnsHostname { get; private set; }

        /// <summary>
        /// Gets the port on which to communicate with APNS.
        /// </summary>
        public int? ApnsPort { get; private set; }
    }
}
