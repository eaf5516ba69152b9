/*
 * Holds one set of web-client settings as read-only values: the constructor copies each of its
 * thirteen arguments into the matching get-only property, and nothing can change them afterwards.
 * Every value-type setting is nullable and no argument is checked, so a setting that was not
 * supplied stays null and the code that reads it must decide what an absent value means.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model
{
	using System.Collections.Generic;

	/// <summary>
	/// Provides configuration data read in from a local configuration file for the management web server.
	/// </summary>
	internal sealed class WebClientFeatureConfiguration
	{
		public WebClientFeatureConfiguration(
			int? longPollingSessionTimeoutInSeconds,
			bool? disableHttps,
			int? port,
			CertificateSearchCriteria httpsCertificate,
			int? sessionTimeoutInSeconds,
			IEnumerable<AuthenticationMechanism> authenticationMechanisms,
			WindowsAuthenticationProtocol? windowsAuthenticationProtocol,
			string preAuthenticatedHttpHeaderName,
			CertificateSearchCriteria authenticationTokenSigningCertificate,
			string logOffRedirectUrl,
			string authenticationFailureRedirectUrl,
			bool? isAuthenticationMechanismSelectionEnabled,
			string webServiceBasePath)
		{
			this.LongPollingSessionTimeoutInSeconds = longPollingSessionTimeoutInSeconds;
			this.DisableHttps = disableHttps;
			this.Port = port;
			this.HttpsCertificate = httpsCertificate;
			this.SessionTimeoutInSeconds = sessionTimeoutInSeconds;
			// Only the reference is stored, so later changes to a mutable collection passed in
			// show through this property.
			this.AuthenticationMechanisms = authenticationMechanisms;
			this.WindowsAuthenticationProtocol = windowsAuthenticationProtocol;
			this.PreAuthenticatedHttpHeaderName = preAuthenticatedHttpHeaderName;
			this.AuthenticationTokenSigningCertificate = authenticationTokenSigningCertificate;
			this.LogOffRedirectUrl = logOffRedirectUrl;
			this.AuthenticationFailureRedirectUrl = authenticationFailureRedirectUrl;
			this.IsAuthenticationMechanismSelectionEnabled = isAuthenticationMechanismSelectionEnabled;
			this.WebServiceBasePath = webServiceBasePath;
		}

		/// <summary>
		/// Both timeouts are whole seconds as stored; null means no value was supplied, which is
		/// distinct from zero.
		/// </summary>
		public int? LongPollingSessionTimeoutInSeconds { get; }

		/// <summary>
		/// This is a negative flag, so true means HTTPS is turned off; null leaves that choice to
		/// the caller.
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
