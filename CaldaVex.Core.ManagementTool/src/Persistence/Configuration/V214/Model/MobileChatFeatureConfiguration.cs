/*
 * Holds the mobile chat settings: server hostname and ports, proxy URLs, push service endpoints
 * for two device families, the APNS endpoint, certificate search criteria and the list of
 * supported platforms. Values are stored exactly as passed, with no validation, and most have
 * private setters. The two push connection type properties are the exception: their setters are
 * public, so they can be changed after construction.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        /// <summary>
        /// Parameter order differs from the order the properties are declared in. Some names also
        /// differ in case (hostName becomes Hostname, apnsHostName becomes ApnsHostname), so match
        /// arguments to the parameter list, not to the properties.
        /// </summary>
        public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string challengeResponseProxyUrl, string fileServerProxyBaseUrl, int? webServicePort, int? fileServerPort, bool? securityEnabled, CertificateSearchCriteria securityCertificate, string blackBerryMdsPushServiceUrl, int? blackBerryDeviceTargetPort, string blackBerry10MdsPushServiceUrl, string blackBerry10DeviceTargetPort, string activeDirectoryLdapPath, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, BlackBerryPushConnectionType? blackBerryPushConnectionType, BlackBerryPushConnectionType? blackBerry10PushConnectionType)
        {
            Hostname = hostName;
            SocketServerPort = socketServerPort;
            ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            WebServicePort = webServicePort;
            FileServerPort = fileServerPort;
            SecurityEnabled = securityEnabled;
            SecurityCertificate = securityCertificate;
            BlackBerryMdsPushServiceUrl = blackBerryMdsPushServiceUrl;
            BlackBerryDeviceTargetPort = blackBerryDeviceTargetPort;
            BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // The BlackBerry 10 target port is a string, while the older BlackBerry target port is
            // an int?, so code that handles both must convert or compare them differently.
            BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
            ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            // The platform sequence is stored by reference. Later changes to a mutable collection
            // passed in show through this property, and a lazily evaluated sequence runs again on
            // each enumeration.
            SupportedPlatforms = supportedPlatforms;
            ApnsCertificate = apnsCertificate;
            ApnsHostname = apnsHostName;
            ApnsPort = apnsPort;
            // The property has the same name as its enum type, and the this. qualifier makes the
            // member access explicit.
            this.BlackBerryPushConnectionType = blackBerryPushConnectionType;
            BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
        }

        public string Hostname
        {
            get;
            private set;
        }

        public int? SocketServerPort
        {
            get;
            private set;
        }

        public string ChallengeResponseProxyUrl
        {
            get;
            private set;
        }

        public string FileServerProxyBaseUrl
        {
            get;
            private set;
        }

        public int? WebServicePort
        {
            get;
            private set;
        }

        public int? FileServerPort
        {
            get;
            private set;
        }

        public bool? SecurityEnabled
        {
            get;
            private set;
        }

        public CertificateSearchCriteria SecurityCertificate
        {
            get;
            private set;
        }

        public string BlackBerryMdsPushServiceUrl
        {
            get;
            private set;
        }

        public int? BlackBerryDeviceTargetPort
        {
            get;
            private set;
        }

        public string BlackBerry10MdsPushServiceUrl
        {
            get;
            private set;
        }

        public string BlackBerry10DeviceTargetPort
        {
            get;
            private set;
        }

        /// <summary>
        /// This setter is public, unlike those of the other properties, so the value can be
        /// overridden after construction.
        /// </summary>
        public BlackBerryPushConnectionType? BlackBerryPushConnectionType
        {
            get;
            set;
        }

        public BlackBerryPushConnectionType? BlackBerry10PushConnectionType
        {
            get;
            set;
        }

        public string ActiveDirectoryLdapPath
        {
            get;
            private set;
        }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms
        {
            get;
            private set;
        }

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

        public int? ApnsPort
        {
            get;
            private set;
        }
    }
}
