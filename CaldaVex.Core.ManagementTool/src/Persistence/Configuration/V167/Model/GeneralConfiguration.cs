/*
 * Holds the general settings: logging, the info service port, transfer limits, messaging switches,
 * the licence token and HTTP proxy options. Each value is nullable or a reference and is stored as
 * passed, with no checks between related settings. The constructor is the only place that sets any
 * property, so an instance stays fixed once it is built.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// All fifteen arguments are positional, and many share the type int? or bool?. Swapping
        /// two of them, such as the download and upload limits, still compiles, so callers must
        /// keep to this exact order.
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
            // No unit conversion or bounds check happens here. The number is kept as the caller
            // supplied it.
            MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            IsInstantMessagingDisabled = isInstantMessagingDisabled;
            IsComposingStateEnabled = isComposingStateEnabled;
            MaximumMessageLength = maximumMessageLength;
            MaximumStoryLength = maximumStoryLength;
            LicenseToken = licenseToken;
            // The three proxy values are kept independently. Nothing here requires ProxyAddress to
            // be set when IsHttpProxyEnabled is true, or stops it from being set when
            // UseSystemDefaultProxy is true.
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
        public bool? IsHttpProxyEnabled { get; private set; }
        public bool? UseSystemDefaultProxy { get; private set; }
        public string ProxyAddress { get; private set; }

        /// <summary>
        /// The sequence is stored as given, not materialised. If a deferred LINQ query is passed
        /// in, it runs again each time this property is enumerated.
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; private set; }
    }
}
