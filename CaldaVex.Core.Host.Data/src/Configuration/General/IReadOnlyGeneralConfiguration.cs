/*
 * Declares read-only general host settings: ports, transfer limits, modalities, message lengths,
 * licence token, log location and a free-form map of advanced settings.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
	public interface IReadOnlyGeneralConfiguration
	{
		int InfoServicePort { get; }
		int MaximumConcurrentDownloads { get; }
		int MaximumConcurrentUploads { get; }
		/// <summary>
		/// The size limit is measured in kilobytes.
		/// </summary>
		int MaximumUploadFileSizeInKb { get; }
		/// <summary>
		/// Admin and user modalities use two different flag enums, so their values cannot be mixed
		/// without a cast.
		/// </summary>
		AdminConfigurableModalities AdminConfigurableModalities { get; }
		UserConfigurableModalities OptionalModalities { get; }
		bool IsComposingStateEnabled { get; }
		int MaximumMessageLength { get; }
		/// <summary>
		/// GeneralValidationErrorCode has a code for when this value is less than
		/// MaximumMessageLength.
		/// </summary>
		int MaximumStoryLength { get; }
		string LicenseToken { get; }
		string LogFileLocation { get; }
		bool IsSetUserPhotoEnabled { get; }

		IDictionary<string, string> AdvancedConfiguration { get; }
	}
}
