using CaldaVex.Core.Common.Configuration;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model {
    /// <summary>
    /// Contains the saved staging configuration settings relating to the general configuration.
    /// </summary>
    internal sealed class GeneralConfiguration {
        /// <summary>
        /// Initialises a new instance of the <see cref="GeneralConfiguration"/> class.
        /// </summary>
        /// <param name="loggingLevel">The log verbosity.</param>
        /// <param name="logFileLocation">The location of the log file.</param>
        /// <param name="adaptorType">The type of adaptor.</param>
        /// <param name="infoServicePort">The TCP port of the information service.</param>
        /// <param name="maximumConcurrentDownloads">The maximum simultaneous downloads.</param>
        /// <param name="maximumConcurrentUploads">The maximum simultaneous uploads.</param>
        /// <param name="maximumUploadFileSizeInKb">The maximum size in KB of an upload file.</param>
        /// <param name="isInstantMessagingDisabled">Flag indication whether instant messaging is disabled.<para><c>true</c>, if disabled, <c>false</c> otherwise.</para></param>
        /// <param name="isComposingStateEnabled">Flag indication whether the composing state is sent by end users.<para><c>true</c>, if enabled, <c>false</c> otherwise.</para></param>
        /// <param name="maximumMessageLength">The maximum chat message length.</param>
        /// <param name="maximumStoryLength">The maximum number of messages a room can contain.</param>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, AdaptorType? adaptorType, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength) {
            // The nullable values let the file omit any setting. Callers have to supply a default
            // themselves wherever a value is null.
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.AdaptorType = adaptorType;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The upload limit is counted in kilobytes, so 1024 here means 1 MB.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            // The message length and the story length are separate limits. The story length is
            // counted in messages, not characters.
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
        }

        
        /// <summary>
        /// Gets the log verbosity.
        /// </summary>
        public LoggingLevel? LoggingLevel { get; private set; }
        
        /// <summary>
        /// Gets the location of the log file.
        /// </summary>
        public string LogFileLocation { get; private set; }
        
        /// <summary>
        /// Gets the type of adaptor.
        /// </summary>
        public AdaptorType? AdaptorType { get; private set; }
        
        /// <summary>
        /// Gets the TCP port of the information service.
        /// </summary>
        public int? InfoServicePort { get; private set; }
        
        /// <summary>
        /// Gets the maximum simultaneous downloads.
        /// </summary>
        public int? MaximumConcurrentDownloads { get; private set; }
        
        /// <summary>
        /// Gets the maximum simultaneous uploads.
        /// </summary>
        public int? MaximumConcurrentUploads { get; private set; }
        
        /// <summary>
        /// Gets the maximum size in KB of an upload file.
        /// </summary>
        public int? MaximumUploadFileSizeInKb { get; private set; }

        /// <summary>
        /// Gets a flag indication whether instant messaging is disabled.
        /// </summary>
        public bool? IsInstantMessagingDisabled { get; private set; }

        /// <summary>
        /// Gets a flag indication whether the composing state is sent by end users.
        /// </summary>
        public bool? IsComposingStateEnabled { get; private set; }

        /// <summary>
        /// Gets the maximum chat message length.
        /// </summary>
        public int? MaximumMessageLength { get; private set; }

        /// <summary>
        /// Gets the maximum number of messages a room can contain.
        /// </summary>
        public int? MaximumStoryLength { get; private set; }
    }
}
