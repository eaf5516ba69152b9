/*
 * Holds the general server settings: logging level and log location, the info service port,
 * concurrent transfer and upload size limits, messaging flags and length limits, and a license
 * token.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Every numeric and flag argument is nullable and stored unchanged. This class applies no
        /// defaults, range checks or consistency checks, so null, zero or negative limits pass
        /// through exactly as given.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength, String licenseToken)
        {
            LoggingLevel = loggingLevel;
            LogFileLocation = logFileLocation;
            InfoServicePort = infoServicePort;
            MaximumConcurrentDownloads = maximumConcurrentDownloads;
            MaximumConcurrentUploads = maximumConcurrentUploads;
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // Unlike the other flags this one is phrased negatively, so true means instant
            // messaging is disabled.
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
            LicenseToken = licenseToken;
        }

        public LoggingLevel? LoggingLevel { get; private set; }

        public String LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        public int? MaximumUploadFileSizeInKb { get; private set; }

        public bool? IsInstantMessagingDisabled { get; private set; }

        public bool? IsComposingStateEnabled { get; private set; }

        public int? MaximumMessageLength { get; private set; }

        public int? MaximumStoryLength { get; private set; }

        public String LicenseToken { get; private set; }
    }
}
