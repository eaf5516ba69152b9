namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model
{
    /// <summary>
    /// Class representing the general section of the configuration file.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralConfiguration"/> class.
        /// </summary>
        /// <param name="loggingLevel">Logging level to use.</param>
        /// <param name="logFileLocation">Location to store log file.</param>
        /// <param name="infoServicePort">Information Service port.</param>
        /// <param name="maximumConcurrentDownloads">Maximum concurrent downloads.</param>
        /// <param name="maximumConcurrentUploads">Maximum concurrent uploads.</param>
        /// <param name="maximumUploadFileSizeInKb">Maximum upload file size in Kb.</param>
        /// <param name="isInstantMessagingDisabled">Whether instant messaging is disabled.</param>
        /// <param name="isComposingStateEnabled">Whether composing state is enabled.</param>
        /// <param name="maximumMessageLength">Maximum message length.</param>
        /// <param name="maximumStoryLength">Maximum story length.</param>
        /// <param name="licenseToken">License token.</param>
        public GeneralConfiguration(
            LoggingLevel? loggingLevel,
            string logFileLocation,
            int? infoServicePort,
            int? maximumConcurrentDownloads,
            int? maximumConcurrentUploads,
            int? maximumUploadFileSizeInKb,
            bool? isInstantMessagingDisabled,
            bool? isComposingStateEnabled,
            int? maximumMessageLength,
            int? maximumStoryLength,
            string licenseToken)
        {
            // Each value is stored unvalidated. Null means absent, and ranges such as port numbers
            // or positive limits are not checked here.
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The limit is in kilobytes; for example, 1024 allows a 1 MB upload.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // This flag is phrased negatively, unlike IsComposingStateEnabled, so true here turns
            // the feature off.
            this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            // Kept as an opaque string and not parsed here.
            this.LicenseToken = licenseToken;
        }

        /// <summary>
        /// Gets the Logging Level to use when logging
        /// </summary>
        public LoggingLevel? LoggingLevel { get; private set; }

        /// <summary>
        /// Gets the log file location.
        /// </summary>
        public string LogFileLocation { get; private set; }

        /// <summary>
        /// Gets the port the Information Service should use.
        /// </summary>
        public int? InfoServicePort { get; private set; }

        /// <summary>
        /// Gets the maximum concurrent downloads.
        /// </summary>
        public int? MaximumConcurrentDownloads { get; private set; }

        /// <summary>
        /// Gets the maximum concurrent uploads.
        /// </summary>
        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// Gets the maximum upload file size
        /// </summary>
        public int? MaximumUploadFileSizeInKb { get; private set; }

        /// <summary>
        /// Gets whether instant messaging is disabled.
        /// </summary>
        public bool? IsInstantMessagingDisabled { get; private set; }

        /// <summary>
        /// Gets whether composing state is enabled.
        /// </summary>
        public bool? IsComposingStateEnabled { get; private set; }

        /// <summary>
        /// Gets the maximum length of an IM
        /// </summary>
        public int? MaximumMessageLength { get; private set; }

        /// <summary>
        /// Gets the maximum story length.
        /// </summary>
        public int? MaximumStoryLength { get; private set; }

        /// <summary>
        /// Gets the license token.
        /// </summary>
        public string LicenseToken { get; private set; }
    }
}
