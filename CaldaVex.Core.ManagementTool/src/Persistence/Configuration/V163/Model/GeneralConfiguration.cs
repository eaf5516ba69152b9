/*
 * Groups settings shared across features into one object: logging, transfer limits, message
 * lengths, licensing and the HTTP proxy. Every setter is private, so the values are fixed once the
 * constructor has run. Each value-type setting is nullable, so a caller can pass null for a
 * setting with no value instead of a default such as 0 or false.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model
{
    /// <summary>
    /// Configuration associated with settings that span all features and could be used by many different services.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Fifteen positional parameters, many sharing the types int?, bool? or string, so swapping
        /// two of them still compiles; check the order at each call.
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
            string licenseToken,
            bool? isHttpProxyEnabled,
            bool? useSystemDefaultProxy,
            string proxyAddress,
            IEnumerable<string> proxyBypassList)
        {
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
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            // Keeps the caller's sequence reference, so a deferred LINQ query passed here runs
            // again each time ProxyBypassList is enumerated.
            this.ProxyBypassList = proxyBypassList;
        }

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// The unit is kilobytes, so a value of 2048 equals 2 MiB.
        /// </summary>
        public int? MaximumUploadFileSizeInKb { get; private set; }

        public bool? IsInstantMessagingDisabled { get; private set; }

        public bool? IsComposingStateEnabled { get; private set; }

        public int? MaximumMessageLength { get; private set; }

        public int? MaximumStoryLength { get; private set; }

        public string LicenseToken { get; private set; }

        public bool? IsHttpProxyEnabled { get; private set; }

        public bool? UseSystemDefaultProxy { get; private set; }

        public string ProxyAddress { get; private set; }

        /// <summary>
        /// If this list passes through StagingConfigurationValueParserSerializer, ParseAsCollection
        /// drops empty entries, so "a,,b" gives two items and SerializeEnumerable writes them back
        /// as "a,b".
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; private set; }
    }
}
