namespace CaldaVex.Core.Host.Data.Configuration.General
{
    using System.Collections.Generic;

    using CaldaVex.Core.Common;

    /// <summary>
    /// Represents the general configuration of the host module.
    /// </summary>
    public class GeneralConfiguration : IReadOnlyGeneralConfiguration
    {
        /// <summary>
        /// Gets or sets the port used by the information service.
        /// </summary>
        public int InfoServicePort { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of concurrent downloads.
        /// A value of zero means no limit.
        /// </summary>
        public int MaximumConcurrentDownloads { get; set; }

        /// <summary>
        /// Gets or sets the total maximum number of concurrent uploads.
        /// A value of zero means no limit.
        /// </summary>
        public int MaximumConcurrentUploads { get; set; }

        /// <summary>
        /// Gets or sets the maximum file size, in KB, e.g. 20480 for 20MB.
        /// </summary>
        public int MaximumUploadFileSizeInKb { get; set; }

        /// <summary>
        /// Gets or sets the modalities that are configurable by the administrators.
        /// </summary>
        public AdminConfigurableModalities AdminConfigurableModalities { get; set; }

        /// <summary>
        /// Gets or sets the modalities the optional modalities that users have control over.
        /// </summary>
        public UserConfigurableModalities OptionalModalities { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the composing state transitions should be enabled.
        /// </summary>
        public bool IsComposingStateEnabled { get; set; }

        /// <summary>
        /// Gets or sets the maximum length of a message, e.g. the maximum
        /// number of characters permitted in an outgoing IM/Chat message.
        /// A value of zero means no limit.
        /// </summary>
        public int MaximumMessageLength { get; set; }

        /// <summary>
        /// Gets or sets the maximum story length for all mini conversations.
        /// A value of zero means no limit.
        /// </summary>
        public int MaximumStoryLength { get; set; }

        /// <summary>
        /// Gets or sets the license token.
        /// </summary>
        public string LicenseToken { get; set; }

        /// <summary>
        /// Gets or sets the log file location.
        /// </summary>
        public string LogFileLocation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether enabling setting user photo.
        /// </summary>
        public bool IsSetUserPhotoEnabled { get; set; }

        /// <summary>
        /// Gets or sets the advanced configuration of the host module as key value pairs.
        /// </summary>
        public IDictionary<string, string> AdvancedConfiguration { get; set; }
    }
}
