/*
 * Immutable settings for the mobile chat feature. They cover the host name and proxy base URLs,
 * and three services (socket server, identification, session), each with its own port,
 * security-disabled flag and certificate lookup. They also cover APNS and Android push delivery,
 * optional connection pooling, session expiry and client privacy switches. The constructor copies
 * its 29 arguments into get-only properties without validation. Value-type settings are nullable,
 * so an unset value is null.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class MobileChatFeatureConfiguration
	{
		/// <summary>
		/// Argument order differs from assignment order: socketServerPort comes second, but the
		/// socket server flag and certificate come much later, so positional callers must follow
		/// this signature exactly. hostName and apnsHostName map to Hostname and ApnsHostname.
		/// </summary>
		public MobileChatFeatureConfiguration(string hostName, int? socketServerPort, string externalFileDownloadServiceProxyBaseUrl, string sessionServiceProxyBaseUrl, int? identificationServicePort, int? sessionServicePort, bool? socketServerSecurityDisabled, CertificateSearchCriteria socketServerCertificate, bool? identificationServiceSecurityDisabled, CertificateSearchCriteria identificationServiceCertificate, bool? sessionServiceOverrideConfiguration, bool? sessionServiceSecurityDisabled, CertificateSearchCriteria sessionServiceCertificate, CertificateSearchCriteria authenticationTokenSigningCertificate, IEnumerable<MobileChatPlatformIdentifier> supportedPlatforms, CertificateSearchCriteria apnsCertificate, string apnsHostName, int? apnsPort, bool? isApnsCertificateRevocationCheckDisabled, bool? isApnsDisabled, bool? isLongpollingEnabled, string androidPushServiceUrl, bool? poolingEnabled, string poolingConnectionString, bool? sessionExpirationEnabled, int? sessionExpirationTimeoutInterval, bool? copyPasteDisabled, bool? notificationMessagePreviewDisabled, bool? notificationConversationInformationDisabled)
		{
			this.Hostname = hostName;
			this.ExternalFileDownloadServiceProxyBaseUrl = externalFileDownloadServiceProxyBaseUrl;
			this.SessionServiceProxyBaseUrl = sessionServiceProxyBaseUrl;
			this.SocketServerSecurityDisabled = socketServerSecurityDisabled;
			this.SocketServerCertificate = socketServerCertificate;
			this.SocketServerPort = socketServerPort;
			this.IdentificationServiceCertificate = identificationServiceCertificate;
			this.IdentificationServicePort = identificationServicePort;
			this.IdentificationServiceSecurityDisabled = identificationServiceSecurityDisabled;
			this.SessionServiceOverrideConfiguration = sessionServiceOverrideConfiguration;
			this.SessionServicePort = sessionServicePort;
			this.SessionServiceSecurityDisabled = sessionServiceSecurityDisabled;
			this.SessionServiceCertificate = sessionServiceCertificate;
			this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
			// SupportedPlatforms holds the caller's sequence reference, not a copy, so later
			// changes to a list passed in are visible through the property.
			this.SupportedPlatforms = supportedPlatforms;
			this.ApnsCertificate = apnsCertificate;
			this.ApnsHostname = apnsHostName;
			this.ApnsPort = apnsPort;
			this.IsApnsCertificateRevocationCheckDisabled = isApnsCertificateRevocationCheckDisabled;
			this.IsApnsDisabled = isApnsDisabled;
			this.IsLongpollingEnabled = isLongpollingEnabled;
			this.AndroidPushServiceUrl = androidPushServiceUrl;
			this.PoolingEnabled = poolingEnabled;
			this.PoolingConnectionString = poolingConnectionString;
			this.SessionExpirationEnabled = sessionExpirationEnabled;
			this.SessionExpirationTimeoutInterval = sessionExpirationTimeoutInterval;
			this.CopyPasteDisabled = copyPasteDisabled;
			this.NotificationMessagePreviewDisabled = notificationMessagePreviewDisabled;
			this.NotificationConversationInformationDisabled = notificationConversationInformationDisabled;
		}

		/// <summary>
		/// Properties are declared roughly alphabetically rather than in constructor order, so
		/// trace an argument by name, not by position.
		/// </summary>
		public string AndroidPushServiceUrl { get; }
		
		public CertificateSearchCriteria ApnsCertificate { get; }
		
		public string ApnsHostname { get; }
		
		public int? ApnsPort { get; }
		
		public bool? IsApnsCertificateRevocationCheckDisabled { get; }
		
		public bool? IsApnsDisabled { get; }
		
		public bool? CopyPasteDisabled { get; }
		
		public string ExternalFileDownloadServiceProxyBaseUrl { get; }
		
		public string SessionServiceProxyBaseUrl { get; }
		
		public string Hostname { get; }
		
		public CertificateSearchCriteria IdentificationServiceCertificate { get; }
		
		public int? IdentificationServicePort { get; }
		
		public bool? IdentificationServiceSecurityDisabled { get; }
		
		public bool? IsLongpollingEnabled { get; }
		
		public bool? NotificationConversationInformationDisabled { get; }
		
		public bool? NotificationMessagePreviewDisabled { get; }
		
		/// <summary>
		/// The pooling connection string is stored regardless of PoolingEnabled, and the flag
		/// regardless of the string.
		/// </summary>
		public string PoolingConnectionString { get; }
		
		public bool? PoolingEnabled { get; }
		
		public bool? SessionExpirationEnabled { get; }
		
		/// <summary>
		/// The expiry interval carries no unit in this class. It is stored as the integer given,
		/// separately from the SessionExpirationEnabled flag.
		/// </summary>
		public int? SessionExpirationTimeoutInterval { get; }
		
		public CertificateSearchCriteria SessionServiceCertificate { get; }
		
		public bool? SessionServiceOverrideConfiguration { get; }
		
		public int? SessionServicePort { get; }
		
		public bool? SessionServiceSecurityDisabled { get; }
		
		public CertificateSearchCriteria SocketServerCertificate { get; }
		
		public int? SocketServerPort { get; }
		
		public bool? SocketServerSecurityDisabled { get; }

		/// <summary>
		/// Token signing has its own certificate lookup, distinct from the three service
		/// certificates, although a caller may pass the same criteria object for several of them.
		/// </summary>
		public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; }

		public IEnumerable<MobileChatPlatformIdentifier> SupportedPlatforms { get; }
	}
}
