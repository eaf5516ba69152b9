/*
 * Immutable holder for the mobile chat feature settings: the host and its socket, web service and
 * file server ports, proxy URLs, transport security, push settings, directory path, supported
 * platforms and the APNS connection. Value-type settings are nullable so an unset one stays null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.PreV26.Model
{
	internal sealed class MobileChatFeatureConfiguration
	{
		/// <summary>
		/// Names change case on the way in: hostName becomes Hostname and apnsHostName becomes
		/// ApnsHostname. The five int? ports are positional, so swapping two compiles silently.
		/// </summary>
		public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string challengeResponseProxyUrl,
			string fileServerProxyBaseUrl, int? webServicePort, int? fileServerPort, bool? securityEnabled,
			CertificateSearchCriteria securityCertificate, string mdsPushServiceUrl, int? deviceTargetPort,
			string activeDirectoryLdapPath, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms,
			CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort)
		{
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
			// The sequence is stored as given, not copied; if a deferred LINQ query is passed,
			// each read of SupportedPlatforms re-runs it.
			this.SupportedPlatforms = supportedPlatforms;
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

		/// <summary>
		/// SecurityCertificate and ApnsCertificate share a type; nothing here checks that one is
		/// present when SecurityEnabled is true.
		/// </summary>
		public CertificateSearchCriteria SecurityCertificate { get; private set; }

		public string MdsPushServiceUrl { get; private set; }

		public int? DeviceTargetPort { get; private set; }

		public string ActiveDirectoryLdapPath { get; private set; }

		public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

		public CertificateSearchCriteria ApnsCertificate { get; private set; }

		public string ApnsHostname { get; private set; }

		public int? ApnsPort { get; private set; }
	}
}
