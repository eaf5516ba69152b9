using System;
using System.Collections.Generic;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// The general configuration for a FCS instance in the guest virtual machine.
	/// </summary>
	internal sealed class CloneableGeneralConfiguration : GeneralConfiguration, IReadOnlyGeneralManagementConfiguration, ICloneable
	{
		public LoggingLevel LoggingLevel { get; set; }

		public bool IsHttpProxyEnabled { get; set; }

		public bool UseSystemDefaultProxy { get; set; }

		public string ProxyAddress { get; set; }

		/// <summary>
		/// This hides the base property. The explicit interface member below exposes this
		/// collection and not the base one.
		/// </summary>
		public new ICollection<string> ProxyBypassList { get; set; }
		IEnumerable<string> IReadOnlyGeneralManagementConfiguration.ProxyBypassList => this.ProxyBypassList;

		/// <summary>
		/// Creates a deep copy of this instance.
		/// </summary>
		/// <returns>A deep copy of the configuration.</returns>
		public object Clone()
		{
			// When adding new fields, keep properties in same order as IGeneralConfiguration.
			return new CloneableGeneralConfiguration
			{
				InfoServicePort = this.InfoServicePort,
				IsComposingStateEnabled = this.IsComposingStateEnabled,
				AdminConfigurableModalities = this.AdminConfigurableModalities,
				OptionalModalities = this.OptionalModalities,
				LogFileLocation = this.LogFileLocation,
				LoggingLevel = this.LoggingLevel,
				MaximumConcurrentDownloads = this.MaximumConcurrentDownloads,
				MaximumConcurrentUploads = this.MaximumConcurrentUploads,
				MaximumMessageLength = this.MaximumMessageLength,
				MaximumStoryLength = this.MaximumStoryLength,
				MaximumUploadFileSizeInKb = this.MaximumUploadFileSizeInKb,
				LicenseToken = this.LicenseToken,
				IsHttpProxyEnabled = this.IsHttpProxyEnabled,
				UseSystemDefaultProxy = this.UseSystemDefaultProxy,
				ProxyAddress = this.ProxyAddress,
				ProxyBypassList = this.ProxyBypassList == null ? null : new List<string>(this.ProxyBypassList),
				IsSetUserPhotoEnabled = this.IsSetUserPhotoEnabled,
				AdvancedConfiguration = this.AdvancedConfiguration,
			};
		}
	}
}
