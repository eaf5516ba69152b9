/*
 * Holds the general server settings as nullable values, one per setting, each assigned once by the
 * constructor and read-only to outside code. No range or consistency checks are made, so a port
 * outside 1 to 65535, a negative limit or a null is kept as given.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model
{
    internal sealed class GeneralConfiguration
    {
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, AdaptorType? adaptorType, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength)
        {
            LoggingLevel = loggingLevel;
            LogFileLocation = logFileLocation;
            AdaptorType = adaptorType;
            InfoServicePort = infoServicePort;
            MaximumConcurrentDownloads = maximumConcurrentDownloads;
            MaximumConcurrentUploads = maximumConcurrentUploads;
            // The size limit stays in the unit its name gives, kilobytes, and is not converted to
            // bytes.
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // This flag is phrased negatively: true means instant messaging is off, the opposite
            // sense to the Is...Enabled flag next to it. Null means the caller passed no value.
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            // The message and story length limits are independent values, and nothing here relates
            // one to the other.
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
        }

        public LoggingLevel? LoggingLevel
        {
            get;
            private set;
        }

        public string LogFileLocation
        {
            get;
            private set;
        }

        public AdaptorType? AdaptorType
        {
            get;
            private set;
        }

        public int? InfoServicePort
        {
            get;
            private set;
        }

        public int? MaximumConcurrentDownloads
        {
            get;
            private set;
        }

        public int? MaximumConcurrentUploads
        {
            get;
            private set;
        }

        public int? MaximumUploadFileSizeInKb
        {
            get;
            private set;
        }

        public bool? IsInstantMessagingDisabled
        {
            get;
            private set;
        }

        public bool? IsComposingStateEnabled
        {
            get;
            private set;
        }

        public int? MaximumMessageLength
        {
            get;
            private set;
        }

        public int? MaximumStoryLength
        {
            get;
            private set;
        }
    }
}
