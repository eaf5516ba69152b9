/*
 * Carries server-wide settings such as logging, transfer limits, messaging switches, length limits
 * and a license token. Each is a nullable value or a string, so any of them can be left without a
 * value.
 */
using System;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model
{
    internal sealed class GeneralConfiguration
    {
        #region Construction

        /// <summary>
        /// The constructor copies each argument straight into its property with no validation, so
        /// negative limits or ports outside 0 to 65535 pass through unchanged.
        /// </summary>
        public GeneralConfiguration(
            LoggingLevel? loggingLevel,
            String logFileLocation,
            Int32? infoServicePort,
            Int32? maximumConcurrentDownloads,
            Int32? maximumConcurrentUploads,
            Int32? maximumUploadFileSizeInKb,
            Boolean? isInstantMessagingDisabled,
            Boolean? isComposingStateEnabled,
            Int32? maximumMessageLength,
            Int32? maximumStoryLength, 
            String licenseToken)
        {
            LoggingLevel = loggingLevel;
            LogFileLocation = logFileLocation;
            InfoServicePort = infoServicePort;
            MaximumConcurrentDownloads = maximumConcurrentDownloads;
            MaximumConcurrentUploads = maximumConcurrentUploads;
            // Only this size limit states its unit, kilobytes, in its name; the concurrency and
            // length limits carry no unit in the code.
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // This is a disable flag, so true turns instant messaging off, the reverse sense of
            // the enable flag on the next line.
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
            LicenseToken = licenseToken;
        }

        #endregion

        #region Properties

        public LoggingLevel? LoggingLevel { get; private set; }

        public String LogFileLocation { get; private set; }

        public Int32? InfoServicePort { get; private set; }

        public Int32? MaximumConcurrentDownloads { get; private set; }

        public Int32? MaximumConcurrentUploads { get; private set; }

        public Int32? MaximumUploadFileSizeInKb { get; private set; }

        public Boolean? IsInstantMessagingDisabled { get; private set; }

        public Boolean? IsComposingStateEnabled { get; private set; }

        public Int32? MaximumMessageLength { get; private set; }

        public Int32? MaximumStoryLength { get; private set; }

        public String LicenseToken { get; private set; }

        #endregion
    }
}
