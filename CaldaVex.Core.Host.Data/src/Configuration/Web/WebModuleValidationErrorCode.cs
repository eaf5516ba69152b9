/*
 * Lists web module validation failures: authentication setup, header name, signing and HTTPS
 * certificates, redirect URLs, base path, timeouts and port.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Web
{
  public enum WebModuleValidationErrorCode
  {
		InvalidAuthenticationMechanismConfiguration,

		EmptyPreAuthenticatedHttpHeaderName,

		AuthenticationTokenSigningCertificateNotSpecified,

		InvalidLogOffRedirectUrl,

		InvalidAuthenticationFailureRedirectUrl,

		InvalidBasePath,

		InvalidSessionTimeout,

		InvalidLongPollingTimeout,

		InvalidWebClientPort,

		HttpsCertificateThumbprintNotSupplied,
	}
}
