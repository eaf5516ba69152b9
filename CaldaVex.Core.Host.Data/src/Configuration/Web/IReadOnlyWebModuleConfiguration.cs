/*
 * Exposes the web module's settings as get-only properties: HTTPS switch and port, authentication
 * mechanisms and options, redirect URLs, thumbprints, timeouts and base path.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
  public interface IReadOnlyWebModuleConfiguration
  {
	  bool DisableHttps { get; }

	  int Port { get; }

	  /// <summary>
	  /// A flags value, so several mechanisms can be set at once.
	  /// </summary>
	  AuthenticationMechanisms AuthenticationMechanisms { get; }

	  string AuthenticationTokenSigningCertificateThumbprint { get; }

	  WindowsAuthenticationProtocol WindowsAuthenticationProtocol { get; }

	  string PreAuthenticatedHttpHeaderName { get; }

	  bool IsAuthenticationMechanismSelectionEnabled { get; }

	  string LogOffRedirectUrl { get; }

	  string AuthenticationFailureRedirectUrl { get; }

	  string HttpsCertificateThumbprint { get; }

	  TimeSpan LongPollingSessionTimeout { get; }

	  TimeSpan SessionTimeout { get; }

	  string WebServiceBasePath { get; }
  }
}
