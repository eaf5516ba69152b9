/*
 * Holds the mobile chat settings: the host with its socket, web service and file server ports,
 * proxy URLs, a security flag with certificate criteria, push settings for two BlackBerry
 * generations, APNS and Android, an LDAP path and the supported platforms. Values are stored as
 * given and may be null.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
	internal sealed class MobileChatFeatureConfiguration
	{
		/// <summary>
		/// Takes twenty positional arguments in an order that differs from the property order, e.g.
		/// the two push connection types come eighteenth and nineteenth; many adjacent strings and
		/// int? ports share a type, so a misordered call can still compile.
		/// </summary>
		public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string challengeResponseProxyUrl, string fileServerProxyBaseUrl, int? webServicePort, int? fileServerPort, bool? securityEnabled, CertificateSearchCriteria securityCertificate, string blackBerryMdsPushServiceUrl, int? blackBerryDeviceTargetPort, string blackBerry10MdsPushServiceUrl, string blackBerry10DeviceTargetPort, string activeDirectoryLdapPath, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, BlackBerryPushConnectionType? blackBerryPushConnectionType, BlackBerryPushConnectionType? blackBerry10PushConnectionType, string androidPushServiceUrl)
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
			// BlackBerry10DeviceTargetPort is a string, unlike the int?
			// BlackBerryDeviceTargetPort, so no numeric form is kept for it here.
			BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
			ActiveDirectoryLdapPath = activeDirectoryLdapPath;
			// The sequence is kept as passed; if it is a deferred query, every enumeration of
			// SupportedPlatforms runs it again.
			SupportedPlatforms = supportedPlatforms;
			ApnsCertificate = apnsCertificate;
			ApnsHostname = apnsHostName;
			ApnsPort = apnsPort;
			BlackBerryPushConnectionType = blackBerryPushConnectionType;
			BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
			AndroidPushServiceUrl = androidPushServiceUrl;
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

		/// <summary>
		/// This and BlackBerry10PushConnectionType have public setters, unlike every other property
		/// here, so they alone can change after construction.
		/// </summary>
		public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }

		public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

		public string ActiveDirectoryLdapPath { get; private set; }

		public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

		public CertificateSearchCriteria ApnsCertificate { get; private set; }

		public string ApnsHostname { get; private set; }

		public int? ApnsPort { get; private set; }

		public string AndroidPushServiceUrl { get; private set; }
	}
}
