namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model
{
    /// <summary>
    /// The GeneralConfiguration class encapsulates Core Host general configuration.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="GeneralConfiguration"/> class.
        /// </summary>
        /// <param name="loggingLevel">
        /// The logging level.
        /// </param>
        /// <param name="logFileLocation">
        /// The log file location (directory path) on the Core Host.
        /// </param>
        /// <param name="infoServicePort">
        /// The port to listen for HTTP Info Service requests on.
        /// </param>
        /// <param name="maximumConcurrentDownloads">
        /// The maximum concurrent number of downloads.
        /// </param>
        /// <param name="maximumConcurrentUploads">
        /// The maximum concurrent number of uploads.
        /// </param>
        /// <param name="maximumUploadFileSizeInKb">
        /// The maximum size of uploaded files in KB.
        /// </param>
        /// <param name="isInstantMessagingDisabled">
        /// A value indicating whether to disable the chat feature.
        /// </param>
        /// <param name="isComposingStateEnabled">
        /// A value indicating whether to enable isComposing state.
        /// </param>
        /// <param name="maximumMessageLength">
        /// The maximum message length.
        /// </param>
        /// <param name="maximumStoryLength">
        /// The maximum story length.
        /// </param>
        /// <param name="licenseToken">
        /// The license token.
        /// </param>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength, string licenseToken)
        {
            // Nothing is checked here. The 0 to 65535 meanings described on the download and
            // upload limits are not enforced, and an int outside that range is kept unchanged.
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
        }

        /// <summary>
        /// Gets the license token.
        /// </summary>
        public string LicenseToken
        {
            get; private set;
        }

        /// <summary>
        /// Gets the logging level.
        /// </summary>
        public LoggingLevel? LoggingLevel
        {
            get; private set;
        }

        /// <summary>
        /// Gets the log file location (directory path) on the Core Host.
        /// </summary>
        public string LogFileLocation
        {
            get; private set;
        }

        /// <summary>
        /// Gets the port to listen for Core Host info requests on.
        /// </summary>
        public int? InfoServicePort
        {
            get; private set;
        }

        /// <summary>
        /// Gets the maximum number of concurrent downloads allowed by the Core Host.
        /// </summary>
        /// <remarks>
        /// A value of 0 means no downloads are allowed (for all conversations), a value of ushort's max (65,535) means unlimited 
        /// downloads and all other values are valid maximums between 0 and ushort's max (65,535).
        /// </remarks>
        public int? MaximumConcurrentDownloads
        {
            get; private set;
        }

        /// <summary>
        /// Gets the maximum number of concurrent uploads allowed by the Core Host.
        /// </summary>
        /// <remarks>
        /// A value of 0 means no uploads are allowed (for all conversations), a value of ushort's max (65,535) means unlimited 
        /// uploads and all other values are valid maximums between 0 and ushort's max (65,535).
        /// </remarks>
        public int? MaximumConcurrentUploads
        {
            get; private set;
        }

        /// <summary>
        /// Gets the maximum file size (in KB) uploaded from mobile users on the Core Host.
        /// </summary>
        public int? MaximumUploadFileSizeInKb
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to disable the chat feature on Core Host.
        /// </summary>
        public bool? IsInstantMessagingDisabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets a value indicating whether to allow isComposing states from mobile.
        /// </summary>
        public bool? IsComposingStateEnabled
        {
            get; private set;
        }

        /// <summary>
        /// Gets the maximum message length.
        /// </summary>
        public int? MaximumMessageLength
        {
            get; private set;
        }

        /// <summary>
        /// Gets the maximum number of messages in a "story".
        /// </summary>
        public int? MaximumStoryLength
        {
            get; private set;
        }
    }
}
