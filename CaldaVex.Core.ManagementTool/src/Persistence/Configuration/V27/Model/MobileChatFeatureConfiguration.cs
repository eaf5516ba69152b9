/*
 * Holds the mobile chat feature settings: the host name, ports for the socket, web service and
 * file servers, proxy URLs, the security flag and its certificate, a push service URL, the device
 * port, an Active Directory path, the supported platforms, and the APNS host, port and
 * certificate. Arguments go straight into read-only properties with no checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class MobileChatFeatureConfiguration
    {
        #region Constructors

        public MobileChatFeatureConfiguration(string hostName,
            int? socketServerPort,
            string challengeResponseProxyUrl,
            string fileServerProxyBaseUrl,
            int? webServicePort,
            int? fileServerPort,
            bool? securityEnabled,
            CertificateSearchCriteria securityCertificate,
            string mdsPushServiceUrl,
            int? deviceTargetPort,
            string activeDirectoryLdapPath,
            IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
            CertificateSearchCriteria apnsCertificate, 
            string apnsHostName, 
            int? apnsPort)
        {
            // The parameter names hostName and apnsHostName map to properties spelled Hostname and
            // ApnsHostname, so a search by one spelling will miss the other.
            this.Hostname = hostName;
            this.SocketServerPort = socketServerPort;
            this.ChallengeResponseProxyUrl = challengeResponseProxyUrl;
            this.FileServerProxyBaseUrl = fileServerProxyBaseUrl;
            this.WebServicePort = webServicePort;
            this.FileServerPort = fileServerPort;
            this.SecurityEnabled = securityEnabled;
            this.SecurityCertificate = securityCertificate;
            this.MdsPushServiceUrl = mdsPushServiceUrl;
            this.DeviceTargetPort = deviceTargetPort;
            this.ActiveDirectoryLdapPath = activeDirectoryLdapPath;
            // The sequence is stored as given, not copied. If the caller passes a lazy query, it
            // is evaluated again each time SupportedPlatforms is enumerated, and later changes to
            // a caller's list show up here.
            this.SupportedPlatforms = supportedPlatforms;
            this.ApnsCertificate = apnsCertificate;
            this.ApnsHostname = apnsHostName;
            this.ApnsPort = apnsPort;
        }

        #endregion
        #region Public Methods

        public string Hostname { get; private set; }

        public int? SocketServerPort { get; private set; }

        public string ChallengeResponseProxyUrl { get; private set; }

        public string FileServerProxyBaseUrl { get; private set; }

        public int? WebServicePort { get; private set; }

        public int? FileServerPort { get; private set; }

        public bool? SecurityEnabled { get; private set; }

        /// <summary>
        /// SecurityCertificate and ApnsCertificate are separate search criteria; each may be null
        /// independently of SecurityEnabled.
        /// </summary>
        public CertificateSearchCriteria SecurityCertificate { get; private set; }

        public string MdsPushServiceUrl { get; private set; }

        public int? DeviceTargetPort { get; private set; }

        public string ActiveDirectoryLdapPath { get; private set; }

        public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

        public CertificateSearchCriteria ApnsCertificate { get; private set; }

        public string ApnsHostname { get; private set; }

        public int? ApnsPort { get; private set; }

        #endregion
    }
}
