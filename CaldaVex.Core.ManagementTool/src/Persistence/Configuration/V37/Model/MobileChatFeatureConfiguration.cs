using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model
{
	/// <summary>
	/// Represents the configuration for the mobile chat feature.
	/// </summary>
	internal sealed class MobileChatFeatureConfiguration
	{
		#region Constructors
		/// <summary>
		/// Creates a new instance of the <see cref="MobileChatFeatureConfiguration"/> class.
		/// </summary>
		/// <param name="hostName">
		/// The hostname of the mobile chat feature.
		/// </param>
		/// <param name="socketServerPort">
		/// The socket server port of the mobile chat feature.
		/// </param>
		/// <param name="challengeResponseProxyUrl">
		/// The URL of the challenge response proxy for the mobile chat feature.
		/// </param>
		/// <param name="fileServerProxyBaseUrl">
		/// The file server proxy base URL for the mobile chat feature.
		/// </param>
		/// <param name="webServicePort">
		/// The web service port for the mobile chat feature.
		/// </param>
		/// <param name="fileServerPort">
		/// The file server port for the mobile chat feature.
		/// </param>
		/// <param name="securityEnabled">
		/// A value determining whether or not the mobile chat feature has security enabled.
		/// </param>
		/// <param name="securityCertificate">
		/// The security certificate thumbprint being used to sign the hosted web service.
		/// </param>
		/// <param name="blackBerryMdsPushServiceUrl">
		/// The push service URL of the BlackBerry MDS.
		/// </param>
		/// <param name="blackBerryDeviceTargetPort">
		/// The push device target port.
		/// </param>
		/// <param name="blackBerry10MdsPushServiceUrl">
		/// The BlackBerry 10 MDS push service URL.
		/// </param>
		/// <param name="blackBerry10DeviceTargetPort">
		/// The BlackBerry 10 push service port.
		/// </param>
		/// <param name="activeDirectoryLdapPath">
		/// The path to use in order to search the Active Directory service for provisioning.
		/// </param>
		/// <param name="supportedPlatforms">
		/// The platform names that are supported.
		/// </param>
		/// <param name="apnsCertificate">
		/// The certificate to use with APNS.
		/// </param>
		/// <param name="apnsHostName">
		/// The host name of the APNS.
		/// </param>
		/// <param name="apnsPort">
		/// The port that the APNS is hosted on.
		/// </param>
		/// <param name="blackBerryPushConnectionType">
		/// The connection type for the BlackBerry push service.
		/// </param>
		/// <param name="blackBerry10PushConnectionType">
		/// The connection type for the BlackBerry 10 push service.
		/// </param>
		/// <param name="androidPushServiceUrl">
		/// The URL of the Android push service
		/// </param>
		/// <param name="poolingEnabled">
		/// Flag determining whether pooling is enabled on the server.
		/// </param>
		/// <param name="poolingConnectionString">
		/// The connection string to the pooling database if pooling is enabled.
		/// </param>
		public MobileChatFeatureConfiguration(string hostName,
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
			int? apnsPort,
			BlackBerryPushConnectionType?blackBerryPushConnectionType,
			BlackBerryPushConnectionType?blackBerry10PushConnectionType,
			string androidPushServiceUrl,
			bool? poolingEnabled,
			string poolingConnectionString)
		{
			// Every value is stored as given. The supported platforms are held by reference, so a
			// lazy sequence is enumerated again each time it is read.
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
			// Unlike the other ports, the BlackBerry 10 device target port is held as a string. No
			// numeric check is made on it.
			this.BlackBerry10DeviceTargetPort = blackBerry10DeviceTargetPort;
			this.ActiveDirectoryLdapPath = activeDirectoryLdapPath;
			this.SupportedPlatforms = supportedPlatforms;
			this.ApnsCertificate = apnsCertificate;
			this.ApnsHostname = apnsHostName;
			this.ApnsPort = apnsPort;
			// These two connection types have public setters, unlike the other properties. They
			// are the only values that can change after construction.
			this.BlackBerryPushConnectionType = blackBerryPushConnectionType;
			this.BlackBerry10PushConnectionType = blackBerry10PushConnectionType;
			this.AndroidPushServiceUrl = androidPushServiceUrl;
			this.PoolingEnabled = poolingEnabled;
			// The pooling connection string is stored even when pooling is disabled. Nothing here
			// forces it to null.
			this.PoolingConnectionString = poolingConnectionString;
		}
		#endregion

		#region Properties
		#region Internal
		/// <summary>
		/// Gets the hostname of the mobile chat feature.
		/// </summary>
		public string Hostname { get; private set; }

		/// <summary>
		/// Gets the socket server port of the mobile chat feature.
		/// </summary>
		public int? SocketServerPort { get; private set; }

		/// <summary>
		/// Gets the URL of the challenge response proxy for the mobile chat feature.
		/// </summary>
		public string ChallengeResponseProxyUrl { get; private set; }

		/// <summary>
		/// Gets the file server proxy base URL for the mobile chat feature.
		/// </summary>
		public string FileServerProxyBaseUrl { get; private set; }

		/// <summary>
		/// Gets the web service port for the mobile chat feature.
		/// </summary>
		public int? WebServicePort { get; private set; }

		/// <summary>
		/// Gets the file server port for the mobile chat feature.
		/// </summary>
		public int? FileServerPort { get; private set; }

		/// <summary>
		/// A value determining whether or not the mobile chat feature has security enabled.
		/// </summary>
		public bool? SecurityEnabled { get; private set; }

		/// <summary>
		/// Gets a value determining whether or not pooling is enabled on the server.
		/// </summary>
		public bool? PoolingEnabled { get; private set; }

		/// <summary>
		/// Gets the connection string to the pooling database if pooling is enabled - null otherwise.
		/// </summary>
		public string PoolingConnectionString { get; private set; }

		/// <summary>
		/// Gets the value of the security certificate being used to sign the hosted web service.
		/// </summary>
		public CertificateSearchCriteria SecurityCertificate { get; private set; }

		/// <summary>
		/// Gets the push service URL of the BlackBerry MDS.
		/// </summary>
		public string BlackBerryMdsPushServiceUrl { get; private set; }

		/// <summary>
		/// Gets the push device target port.
		/// </summary>
		public int? BlackBerryDeviceTargetPort { get; private set; }

		/// <summary>
		/// Gets the BlackBerry 10 MDS push service URL.
		/// </summary>
		public string BlackBerry10MdsPushServiceUrl { get; private set; }

		/// <summary>
		/// Gets the BlackBerry 10 push service port.
		/// </summary>
		public string BlackBerry10DeviceTargetPort { get; private set; }

		/// <summary>
		/// Gets or sets the connection type for the BlackBerry push service.
		/// </summary>
		public BlackBerryPushConnectionType? BlackBerryPushConnectionType { get; set; }

		/// <summary>
		/// Gets or sets the connection type for the BlackBerry 10 push service.
		/// </summary>
		public BlackBerryPushConnectionType? BlackBerry10PushConnectionType { get; set; }

		/// <summary>
		/// Gets the path to use in order to search the Active Directory service for provisioning.
		/// </summary>
		public string ActiveDirectoryLdapPath { get; private set; }

		/// <summary>
		/// Gets the platform names that are supported.
		/// </summary>
		public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; private set; }

		/// <summary>
		/// Gets the certificate to use with APNS.
		/// </summary>
		public CertificateSearchCriteria ApnsCertificate { get; private set; }

		/// <summary>
		/// Gets the host name of the APNS.
		/// </summary>
		public string ApnsHostname { get; private set; }

		/// <summary>
		/// Gets the port that the APNS is hosted on.
		/// </summary>
		public int? ApnsPort { get; private set; }

		/// <summary>
		/// Gets the URL of the Android push service
		/// </summary>
		public string AndroidPushServiceUrl { get; private set; }
		#endregion
		#endregion
	}
}
