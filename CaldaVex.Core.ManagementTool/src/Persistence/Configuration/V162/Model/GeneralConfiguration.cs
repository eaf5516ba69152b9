/*
 * Carries the general section of configuration: logging level and log file location, the info
 * service port, limits for concurrent downloads, uploads and upload size, instant-messaging
 * switches, message and story length limits, and a licence token. Every value-type setting is
 * nullable, so any of them can be left unset. No range checks are done here, so zero or negative
 * limits are stored unchanged.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// There are eleven positional parameters, six of them int? and two bool?. Transposing two
        /// arguments of the same type compiles without error, so call sites must follow this order
        /// exactly.
        /// </summary>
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
            LoggingLevel = loggingLevel;
            LogFileLocation = logFileLocation;
            InfoServicePort = infoServicePort;
            MaximumConcurrentDownloads = maximumConcurrentDownloads;
            MaximumConcurrentUploads = maximumConcurrentUploads;
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
            LicenseToken = licenseToken;
        }

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// The unit is kilobytes, as the name states, so convert before comparing this with a byte
        /// count.
        /// </summary>
        public int? MaximumUploadFileSizeInKb { get; private set; }

        public bool? IsInstantMessagingDisabled { get; private set; }

        public bool? IsComposingStateEnabled { get; private set; }

        public int? MaximumMessageLength { get; private set; }

        public int? MaximumStoryLength { get; private set; }

        public string LicenseToken { get; private set; }
    }
}
