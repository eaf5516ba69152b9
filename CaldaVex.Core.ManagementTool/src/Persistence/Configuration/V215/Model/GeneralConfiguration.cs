namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model
{
    /// <summary>
    /// Represents the values of the General section of the configuration.
    /// Properties can potentially be null depending on whether or not they are stored in the configuration uploaded.
    /// Calling code will have to decide how to handle null properties e.g. when applying the values to another configuration or displaying them in the GUI.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// All values are optional; null means the setting was not present in the uploaded
        /// configuration. The constructor only stores the values and applies no range checks.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, AdaptorType? adaptorType, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength)
        {
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.AdaptorType = adaptorType;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
        }

        /// <summary>
        /// Gets the logging level.
        /// </summary>
        public LoggingLevel? LoggingLevel { get; private set; }

        /// <summary>
        /// Gets the log file location.
        /// </summary>
        public string LogFileLocation { get; private set; }

        /// <summary>
        /// Gets the type of the adaptor.
        /// </summary>
        public AdaptorType? AdaptorType { get; private set; }

        /// <summary>
        /// Gets the info service port.
        /// </summary>
        public int? InfoServicePort { get; private set; }

        /// <summary>
        /// Gets the maximum number of downloads each user can have concurrently. Note: this applies to mobile and web.
        /// </summary>
        public int? MaximumConcurrentDownloads { get; private set; }

        /// <summary>
        /// Gets the maximum number of uploads each user can have concurrently.
        /// </summary>
        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// Gets the maximum size, in kilobytes, for uploaded files.
        /// </summary>
        public int? MaximumUploadFileSizeInKb { get; private set; }

        /// <summary>
        /// Gets a value indicating whether instant messaging is disabled.
        /// </summary>
        public bool? IsInstantMessagingDisabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the isComposing state has been enabled.
        /// </summary>
        public bool? IsComposingStateEnabled { get; private set; }

        /// <summary>
        /// Gets the maximum message length.
        /// </summary>
        public int? MaximumMessageLength { get; private set; }

        /// <summary>
        /// Gets the maximum length of a user's story, which is their current message.
        /// </summary>
        public int? MaximumStoryLength { get; private set; }
    }
}
