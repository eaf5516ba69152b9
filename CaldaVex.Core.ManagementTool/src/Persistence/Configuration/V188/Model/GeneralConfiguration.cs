/*
 * Immutable general settings covering logging, the info service port, transfer concurrency and
 * upload size limits, enabled modalities, message limits, the license token, HTTP proxy use and a
 * user photo flag. All value-type settings are nullable, so an unset value stays null. The three
 * sequences are kept as the references the caller passed, without copying.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model
{
	internal sealed class GeneralConfiguration
	{
		/// <summary>
		/// Arguments are assigned in declaration order, one per property, with no range or null
		/// checks. Values such as a negative port or zero limits therefore pass through unchanged.
		/// </summary>
		public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, IEnumerable<AdminConfigurableModalitiesIdentifier> adminConfigurableModalities, IEnumerable<UserConfigurableModalitiesIdentifier> optionalModalities, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength, string licenseToken, bool? isHttpProxyEnabled, bool? useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList, bool? isSetUserPhotoEnabled)
		{
			this.LoggingLevel = loggingLevel;
			this.LogFileLocation = logFileLocation;
			this.InfoServicePort = infoServicePort;
			this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
			this.MaximumConcurrentUploads = maximumConcurrentUploads;
			this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
			this.AdminConfigurableModalities = adminConfigurableModalities;
			this.OptionalModalities = optionalModalities;
			this.IsComposingStateEnabled = isComposingStateEnabled;
			this.MaximumMessageLength = maximumMessageLength;
			this.MaximumStoryLength = maximumStoryLength;
			this.LicenseToken = licenseToken;
			this.IsHttpProxyEnabled = isHttpProxyEnabled;
			this.UseSystemDefaultProxy = useSystemDefaultProxy;
			this.ProxyAddress = proxyAddress;
			this.ProxyBypassList = proxyBypassList;
			this.IsSetUserPhotoEnabled = isSetUserPhotoEnabled;
		}

		public LoggingLevel? LoggingLevel { get; }
		
		public string LogFileLocation { get; }
		
		public int? InfoServicePort { get; }
		
		public int? MaximumConcurrentDownloads { get; }
		
		public int? MaximumConcurrentUploads { get; }

		public int? MaximumUploadFileSizeInKb { get; }

		public IEnumerable<AdminConfigurableModalitiesIdentifier> AdminConfigurableModalities { get; }

		public IEnumerable<UserConfigurableModalitiesIdentifier> OptionalModalities { get; }

		public bool? IsComposingStateEnabled { get; }
		
		public int? MaximumMessageLength { get; }
		
		public int? MaximumStoryLength { get; }
		
		public string LicenseToken { get; }
		
		/// <summary>
		/// The three proxy settings are stored independently: nothing in this class stops
		/// ProxyAddress or ProxyBypassList being set while IsHttpProxyEnabled is false or
		/// UseSystemDefaultProxy is true.
		/// </summary>
		public bool? IsHttpProxyEnabled { get; }
		
		public bool? UseSystemDefaultProxy { get; }
		
		public string ProxyAddress { get; }
		
		public IEnumerable<string> ProxyBypassList { get; }
		
		public bool? IsSetUserPhotoEnabled { get; }
	}
}
