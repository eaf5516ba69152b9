using System;
using CaldaVex.Core.Host.Data.Configuration.Mobile;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The mobile configuration for a FCS instance in the guest virtual machine.
	/// </summary>
	internal sealed class CloneableMobileModuleConfiguration : MobileModuleConfiguration, IReadOnlyMobileManagementConfiguration, ICloneable
	{
		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// When adding new fields, keep properties in same order as IMobileModuleConfiguration.
			return new CloneableMobileModuleConfiguration
			{
				ApnsCertificateRevocationCheckDisabled = this.ApnsCertificateRevocationCheckDisabled,
				ApnsCertificateThumbprint = this.ApnsCertificateThumbprint,
				ApnsHostname = this.ApnsHostname,
				ApnsPort = this.ApnsPort,
				IsApnsDisabled = this.IsApnsDisabled,
				LongPollingEnabled = this.LongPollingEnabled,
				CopyPasteDisabled = this.CopyPasteDisabled,
				ExternalFileDownloadServiceProxyBaseUrl = this.ExternalFileDownloadServiceProxyBaseUrl,
				SessionServiceProxyBaseUrl = this.SessionServiceProxyBaseUrl,
				FcmPushServiceUrl = this.FcmPushServiceUrl,
				Hostname = this.Hostname,
				IdentificationServiceCertificateThumbprint = this.IdentificationServiceCertificateThumbprint,
				IdentificationServicePort = this.IdentificationServicePort,
				IdentificationServiceSecurityDisabled = this.IdentificationServiceSecurityDisabled,
				NotificationConversationInformationDisabled = this.NotificationConversationInformationDisabled,
				NotificationMessagePreviewDisabled = this.NotificationMessagePreviewDisabled,
				DatabaseConnectionString = this.DatabaseConnectionString,
				PoolingEnabled = this.PoolingEnabled,
				SessionExpirationEnabled = this.SessionExpirationEnabled,
				SessionExpirationTimeoutInterval = this.SessionExpirationTimeoutInterval,
				SessionServiceCertificateThumbprint = this.SessionServiceCertificateThumbprint,
				SessionServiceOverrideConfiguration = this.SessionServiceOverrideConfiguration,
				SessionServicePort = this.SessionServicePort,
				SessionServiceSecurityDisabled = this.SessionServiceSecurityDisabled,
				SocketServerCertificateThumbprint = this.SocketServerCertificateThumbprint,
				SocketServerPort = this.SocketServerPort,
				SocketServerSecurityDisabled = this.SocketServerSecurityDisabled,
				AuthenticationTokenSigningCertificateThumbprint = this.AuthenticationTokenSigningCertificateThumbprint,
				SupportedPlatforms = this.SupportedPlatforms,
			};
		}
	}
}
