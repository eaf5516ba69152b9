/*
 * Describes the mobile chat feature settings: the host name, the socket, web service and file
 * server ports, proxy URLs, and a security switch with its certificate lookup. It also holds
 * BlackBerry and BlackBerry 10 push service URLs, target ports and connection types, an Active
 * Directory LDAP path, the supported platforms, and the Apple push (APNS) certificate, host and
 * port. The constructor stores every value as passed.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// The hostName and apnsHostName parameters surface as Hostname and ApnsHostname.
        /// supportedPlatforms is kept by reference, not copied, so a lazily evaluated sequence runs
        /// again each time it is enumerated.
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

        public string Hostname { get; private set; }
        public int? SocketServerPort { get; private set; }
        public string ChallengeResponseProxyUrl { get; private set; }
        public string FileServerProxyBaseUrl { get; private set; }
        public int? WebServicePort { get; private set; }
        public int? FileServerPort { get; private set; }
        public bool? SecurityEnabled { get; private set; }
        public CertificateSearchCriteria SecurityCertificate { get; private set; }
        public string BlackBerryMdsPushServiceUrl { get; private set; }
        public int? BlackBerryDeviceTargetPort { get; private set; }
        public string BlackBerry10MdsPushServiceUrl { get; private set; }
        /// <summary>
        /// Held as a string, whereas BlackBerryDeviceTargetPort is an int?, so code reading or
        /// writing the two ports must treat them differently.
        /// </summary>
        public string BlackBerry10DeviceTargetPort { get; private set; }
        /// <summary>
        /// Unlike every other property in this class, these two connection types have public
        /// setters, so they can be changed after construction.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }
        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }
        public string ActiveDirectoryLdapPath { get; private set; }
        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }
        public CertificateSearchCriteria ApnsCertificate { get; private set; }
        public string ApnsHostname { get; private set; }
        public int? ApnsPort { get; private set; }
    }
}
