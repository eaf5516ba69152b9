/*
 * Holds the general settings of a V27 staging configuration, such as logging, adaptor choice,
 * transfer limits and message size limits. Every value is nullable and passed straight from the
 * constructor to a read-only property. There are no range or consistency checks, so a negative or
 * zero limit is kept as given, and any checks must be made by whoever consumes the object.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model
{
    internal sealed class GeneralConfiguration
    {
        #region Constructors

        /// <summary>
        /// Several of the eleven positional parameters share the type int? or bool?. Swapping two
        /// adjacent limits, such as the download and upload counts, compiles without error and
        /// stores each value in the other property.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel,
            string logFileLocation,
            AdaptorType? adaptorType,
            int? infoServicePort,
            int? maximumConcurrentDownloads,
            int? maximumConcurrentUploads,
            int? maximumUploadFileSizeInKb,
            bool? isInstantMessagingDisabled,
            bool? isComposingStateEnabled,
            int? maximumMessageLength,
            int? maximumStoryLength)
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

        #endregion
        #region Public Methods

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public AdaptorType? AdaptorType { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        public int? MaximumUploadFileSizeInKb { get; private set; }

        public bool? IsInstantMessagingDisabled { get; private set; }

        public bool? IsComposingStateEnabled { get; private set; }

        public int? MaximumMessageLength { get; private set; }

        public int? MaximumStoryLength { get; private set; }

        #endregion
    }
}
