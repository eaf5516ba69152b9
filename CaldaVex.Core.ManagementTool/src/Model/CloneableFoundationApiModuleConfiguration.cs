using System;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The Foundation API module configuration for a FCS instance in the guest virtual machine.
	/// </summary>
	internal sealed class CloneableFoundationApiModuleConfiguration : FoundationApiModuleConfiguration, IReadOnlyFoundationApiManagementConfiguration, ICloneable
	{
		/// <summary>
		/// The thumbprint of the certificate to use for validating the HTTPS encryption used by foundation API.
		/// </summary>
		public string HttpsCertificateThumbprint { get; set; }

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// Only the properties listed here are copied. A property added to the base class or to
			// this class must also be added here, or it will be lost when the bundle is cloned.
			return new CloneableFoundationApiModuleConfiguration
			{
				AuthenticationMethod = this.AuthenticationMethod,
				EncryptionKey = this.EncryptionKey,
				HttpsCertificateThumbprint = this.HttpsCertificateThumbprint,
				Port = this.Port,
				SuperUser = this.SuperUser,
				SecurityDisabled = this.SecurityDisabled,
				SearchChannelsTimeout = this.SearchChannelsTimeout,
			};
		}
	}
}
