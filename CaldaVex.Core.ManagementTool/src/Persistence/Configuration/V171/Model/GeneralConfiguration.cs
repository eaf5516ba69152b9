/*
 * Holds the general server settings (logging, ports, transfer limits, messaging switches, license
 * token and HTTP proxy) as one object whose properties are set once in the constructor and only
 * read afterwards. No value is range-checked or defaulted here. Each nullable int or bool stays
 * null when the caller passes null. The proxy bypass list is the same enumerable reference the
 * caller supplied.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Fifteen arguments map one-to-one onto properties. Because several adjacent ones share
        /// int? or bool?, swapping two positional arguments still compiles, so calls are safest
        /// with named arguments.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel,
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
            IsHttpProxyEnabled = isHttpProxyEnabled;
            UseSystemDefaultProxy = useSystemDefaultProxy;
            ProxyAddress = proxyAddress;
            ProxyBypassList = proxyBypassList;
        }

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        public int? MaximumUploadFileSizeInKb { get; private set; }

        public bool? IsInstantMessagingDisabled { get; private set; }

        public bool? IsComposingStateEnabled { get; private set; }

        public int? MaximumMessageLength { get; private set; }

        public int? MaximumStoryLength { get; private set; }

        public string LicenseToken { get; private set; }

        /// <summary>
        /// IsHttpProxyEnabled, UseSystemDefaultProxy and ProxyAddress are stored independently, and
        /// no combination is rejected here. Consumers decide which wins when both the system
        /// default and an explicit address are set.
        /// </summary>
        public bool? IsHttpProxyEnabled { get; private set; }

        public bool? UseSystemDefaultProxy { get; private set; }

        public string ProxyAddress { get; private set; }

        /// <summary>
        /// Only the reference is kept, so a deferred query passed by the caller runs again each
        /// time this sequence is enumerated.
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; private set; }
    }
}
