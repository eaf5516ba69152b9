/*
 * Immutable settings for the web client feature. They cover the listening port with optional HTTPS
 * and its certificate lookup, long-polling and session timeouts in seconds, and accepted
 * authentication mechanisms with a Windows protocol and a pre-authenticated header name. They also
 * cover a token signing certificate, redirect URLs after log-off or failed authentication, and a
 * web service base path. Value-type settings are nullable, and the mechanism sequence is stored as
 * the caller's reference.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class WebClientFeatureConfiguration
	{
		/// <summary>
		/// Parameters and assignments follow the same order and names, so each argument lands in
		/// the property of the matching name.
		/// </summary>
		public WebClientFeatureConfiguration(int? longPollingSessionTimeoutInSeconds, bool? disableHttps, int? port, CertificateSearchCriteria httpsCertificate, int? sessionTimeoutInSeconds, IEnumerable<AuthenticationMechanism> authenticationMechanisms, WindowsAuthenticationProtocol? windowsAuthenticationProtocol, string preAuthenticatedHttpHeaderName, CertificateSearchCriteria authenticationTokenSigningCertificate, string logOffRedirectUrl, string authenticationFailureRedirectUrl, bool? isAuthenticationMechanismSelectionEnabled, string webServiceBasePath)
		{
			this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
			this.DisableHttps = disableHttps;
			this.Port = port;
			this.HttpsCertificate = httpsCertificate;
			this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			this.AuthenticationMechanisms = authenticationMechanisms;
			this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
			this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
			this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
			this.LogOffRedirectUrl = logOffRedirectUrl;
			this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
			this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
			this.WebServiceBasePath = webServiceBasePath;
		}

		public int? LongPollingSessionTimeoutInSeconds { get; }
		
		/// <summary>
		/// DisableHttps and HttpsCertificate are independent; the certificate lookup is kept
		/// whatever the flag holds.
		/// </summary>
		public bool? DisableHttps { get; }

		public int? Port { get; }

		public CertificateSearchCriteria HttpsCertificate { get; }

		public int? SessionTimeoutInSeconds { get; }
		
		public IEnumerable<AuthenticationMechanism> AuthenticationMechanisms { get; }
		
		public WindowsAuthenticationProtocol? WindowsAuthenticationProtocol { get; }
		
		public string PreAuthenticatedHttpHeaderName { get; }

		public CertificateSearchCriteria AuthenticationTokenSigningCertificate { get; }
	
		public string LogOffRedirectUrl { get; }
		
		public string AuthenticationFailureRedirectUrl { get; }
		
		public bool? IsAuthenticationMechanismSelectionEnabled { get; }
		
		public string WebServiceBasePath { get; }
	}
}
