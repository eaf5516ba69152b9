// ReSharper disable once CheckNamespace
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model
{
    /// <summary>
    /// Holds the general settings; every member is a string or a nullable value type, so a setting
    /// missing from the source can be kept as null, and nothing here checks ranges or units.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Stores each of the eleven arguments unchanged in its same-named property. Several int?
        /// parameters sit side by side, so swapping, e.g., maximumConcurrentDownloads and
        /// maximumConcurrentUploads still compiles but stores each limit under the other name.
        /// </summary>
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
            LogFileLocation = logFileLocation;
            this.AdaptorType = adaptorType;
            InfoServicePort = infoServicePort;
            MaximumConcurrentDownloads = maximumConcurrentDownloads;
            MaximumConcurrentUploads = maximumConcurrentUploads;
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // IsInstantMessagingDisabled is a disabling flag while its neighbour
            // IsComposingStateEnabled is an enabling one, so true has opposite senses for the two.
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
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
