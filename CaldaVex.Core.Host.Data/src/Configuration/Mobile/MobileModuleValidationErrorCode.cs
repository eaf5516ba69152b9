/*
 * Lists the reasons a mobile module configuration can fail validation, covering FCM URL, ports,
 * thumbprints, pool connection string, hostnames, session expiry and APNS.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Mobile
{
  /// <summary>
  /// No member has an explicit value, so each number is its position; inserting or reordering
  /// members shifts every later number.
  /// </summary>
  public enum MobileModuleValidationErrorCode
  {
		FcmUrlNotSpecified,

		FcmUrlInvalid,

		IdentificationServiceCertificateThumbprintNotSpecified,

		InvalidSocketPort,

		InvalidIdentificationServicePort,

		InvalidSessionServicePort,

		PoolConnectionStringNotSpecified,

		PoolConnectionStringInvalidFormat,

		SecureAndNonSecureServicesOnSamePort,

		SessionServiceCertificateThumbprintNotSpecified,

		SocketAndWebServicesOnTheSamePort,

		SocketServerCertificateThumbprintNotSpecified,

		AuthenticationTokenSigningCertificateNotSpecified,

		MobileServerHostnameNotSpecified,

		MobileSessionExpirationLessThanOneDay,

		SessionServiceUrlInvalid,

		ExternalFileDownloadServiceProxyBaseUrlInvalid,

		ApnsHostnameNotSpecified,

		ApnsPortNotValid,

		ApnsCertificateThumbprintNotSpecified,
	}
}
