/*
 * Holds the general section of a configuration, such as logging, adaptor choice, service port, and
 * transfer and message limits, as nullable values copied from the constructor arguments. Nothing
 * here checks ranges or supplies defaults, so a null, zero or negative limit reaches whatever
 * reads these getters unchanged.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model
{
    internal sealed class GeneralConfiguration
    {
        public GeneralConfiguration(
            LoggingLevel? loggingLevel,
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
            // Each int? is kept as given, so the units are the ones in the names: a
            // MaximumUploadFileSizeInKb of 2048 means 2048 KB, and no conversion to bytes happens
            // here.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // Instant messaging uses a disabled flag while composing state uses an enabled flag,
            // so true has opposite senses for these two settings.
            this.IsInstantMessagingDisabled = isInstantMessagingDisabled;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
        }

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
    }
}
