using System;
using CaldaVex.Core.Host.Data.Configuration.Web;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The web client configuration for a FCS instance in the guest virtual machine.
	/// </summary>
	internal sealed class CloneableWebModuleConfiguration : WebModuleConfiguration, ICloneable
	{
		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// Only the properties listed here are copied, so a property added to
			// WebModuleConfiguration will be dropped on clone unless it is added here too.
			return new CloneableWebModuleConfiguration
			{
				LongPollingSessionTimeout = this.LongPollingSessionTimeout,
				Port = this.Port,
				SessionTimeout = this.SessionTimeout,
				DisableHttps = this.DisableHttps,
				AuthenticationMechanisms = this.AuthenticationMechanisms,
				AuthenticationTokenSigningCertificateThumbprint = this.AuthenticationTokenSigningCertificateThumbprint,
				WindowsAuthenticationProtocol = this.WindowsAuthenticationProtocol,
				PreAuthenticatedHttpHeaderName = this.PreAuthenticatedHttpHeaderName,
				LogOffRedirectUrl = this.LogOffRedirectUrl,
				AuthenticationFailureRedirectUrl = this.AuthenticationFailureRedirectUrl,
				IsAuthenticationMechanismSelectionEnabled = this.IsAuthenticationMechanismSelectionEnabled,
				HttpsCertificateThumbprint = this.HttpsCertificateThumbprint,
				WebServiceBasePath = this.WebServiceBasePath,
			};
		}
	}
}
