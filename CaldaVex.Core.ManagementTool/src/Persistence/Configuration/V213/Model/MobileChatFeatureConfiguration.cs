/*
 * Holds the mobile chat section of a configuration: the host and ports it serves on, proxy URLs, a
 * security flag with its certificate, BlackBerry push settings, an LDAP path, the supported
 * platforms and the APNS connection details. Every argument is stored unchanged, with no
 * validation and no defaults.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        public MobileChatFeatureConfiguration(
            string hostName,
            int? socketServerPort,
            string challengeResponseProxyUrl,
            string fileServerProxyBaseUrl,
            int? webServicePort,
            int? fileServerPort,
            bool? securityEnabled,
            CertificateSearchCriteria securityCertificate,
            string blackBerryMdsPushServiceUrl,
            int? blackBerryDeviceTargetPort,
            string blackBerry10MdsPushServiceUrl,
            string blackBerry10DeviceTargetPort,
            string activeDirectoryLdapPath,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, 
            CertificateSearchCriteria apnsCertificate, 
            string apnsHostName,
            int? apnsPort)
        {
            // The hostName argument is exposed as Hostname, and apnsHostName below is exposed as
            // ApnsHostname, both with a lower-case n.
            this.Hostname = hostName;
            this.SocketServerPort = socketServerPort;
            this.ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.WebServicePort = webServicePort;
            this.FileServerPort = fileServerPort;
            // SecurityEnabled and SecurityCertificate are stored independently, so a certificate
            // can be held while security is off or null.
            this.SecurityEnabled = securityEnabled;
            this.SecurityCertificate = securityCertificate;
            this.BlackBerryMdsPushServiceUrl = blackBerryMdsPushServiceUrl;
            this.BlackBerryDeviceTargetPort = blackBerryDeviceTargetPort;
            this.BlackBerry10MdsPushServiceUrl = blackBerry10MdsPushServiceUrl;
            // BlackBerry10DeviceTargetPort is a string, unlike the int?
            // BlackBerryDeviceTargetPort, so no numeric parse or range check applies to it here.
            this.BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
            this.ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            // The sequence reference is stored, not copied. Later changes to a caller's list show
            // through SupportedPlatforms, and a lazy query runs again on each enumeration.
            this.SupportedPlatforms = supportedPlatforms;
            // The APNS certificate is a separate CertificateSearchCriteria from
            // SecurityCertificate, so each can point to a different store entry.
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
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

        public string BlackBerry10DeviceTargetPort { get; private set; }

        public string ActiveDirectoryLdapPath { get; private set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }
    }
}
