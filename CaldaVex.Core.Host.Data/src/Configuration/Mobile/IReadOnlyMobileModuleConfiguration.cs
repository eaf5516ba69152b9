/*
 * Exposes the mobile module's settings as get-only properties, on top of those inherited from
 * IDatabaseConnectionConfiguration, so holders of this view such as IMobileConfigurationPolicy
 * methods can read them but not change them. The socket server, identification service and session
 * service each come as a port, a certificate thumbprint and a security-disabled flag. APNS adds a
 * hostname, a revocation-check switch and an overall disable flag.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
  public interface IReadOnlyMobileModuleConfiguration : IDatabaseConnectionConfiguration
  {
	  string ApnsCertificateThumbprint { get; }

	  string ApnsHostname { get; }

	  int ApnsPort { get; }

	  bool ApnsCertificateRevocationCheckDisabled { get; }

	  bool IsApnsDisabled { get; }

	  bool LongPollingEnabled { get; }

	  bool CopyPasteDisabled { get; }

	  string ExternalFileDownloadServiceProxyBaseUrl { get; }

	  string SessionServiceProxyBaseUrl { get; }

	  string FcmPushServiceUrl { get; }

	  string Hostname { get; }

	  string IdentificationServiceCertificateThumbprint { get; }

	  int IdentificationServicePort { get; }

	  bool IdentificationServiceSecurityDisabled { get; }

	  bool NotificationConversationInformationDisabled { get; }

	  bool NotificationMessagePreviewDisabled { get; }

	  bool PoolingEnabled { get; }

	  bool SessionExpirationEnabled { get; }

	  System.TimeSpan SessionExpirationTimeoutInterval { get; }

	  string SessionServiceCertificateThumbprint { get; }

	  bool SessionServiceOverrideConfiguration { get; }

	  int SessionServicePort { get; }

	  bool SessionServiceSecurityDisabled { get; }

	  string SocketServerCertificateThumbprint { get; }

	  int SocketServerPort { get; }

	  bool SocketServerSecurityDisabled { get; }

	  string AuthenticationTokenSigningCertificateThumbprint { get; }

	  /// <summary>
	  /// A flags value, so platforms combine with |; for example Apple | Android is 17, and None
	  /// (0) means no platform is set.
	  /// </summary>
	  MobilePlatforms SupportedPlatforms { get; }
  }
}
