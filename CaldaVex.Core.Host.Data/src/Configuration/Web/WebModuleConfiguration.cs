/*
 * Mutable settings holder for the web module whose auto-properties apply no checks of their own;
 * WebModuleConfigurationValidator and WebConfigurationPolicy interpret the values. A new instance
 * has zero timeouts and null strings, so the two timeout rules reject it until both spans are set.
 */
using System;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	/// <summary>
	/// This is the default implementation of <see cref="IReadOnlyWebModuleConfiguration"/>.
	/// </summary>
	public class WebModuleConfiguration : IReadOnlyWebModuleConfiguration
	{
		/// <inheritdoc />
		public bool DisableHttps
		{
			get;
			set;
		}

		/// <inheritdoc />
		public int Port
		{
			get;
			set;
		}

		/// <inheritdoc />
		public AuthenticationMechanisms AuthenticationMechanisms
		{
			get;
			set;
		}

		/// <inheritdoc/>
		public string AuthenticationTokenSigningCertificateThumbprint
		{
			get;
			set;
		}

		/// <inheritdoc />
		public WindowsAuthenticationProtocol WindowsAuthenticationProtocol
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string PreAuthenticatedHttpHeaderName
		{
			get;
			set;
		}

		/// <inheritdoc />
		public bool IsAuthenticationMechanismSelectionEnabled
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string LogOffRedirectUrl
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string AuthenticationFailureRedirectUrl
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string HttpsCertificateThumbprint
		{
			get;
			set;
		}

		/// <inheritdoc />
		public TimeSpan LongPollingSessionTimeout
		{
			get;
			set;
		}

		/// <inheritdoc />
		public TimeSpan SessionTimeout
		{
			get;
			set;
		}

		/// <inheritdoc />
		public string WebServiceBasePath
		{
			// Stored exactly as given; trimming slashes is done separately by BasePathNormalizer,
			// not here.
			get;
			set;
		}
	}
}
