/*
 * Holds the general settings of the staging configuration as one object: logging, the info service
 * port, transfer and message limits, the license token and HTTP proxy settings. Only the
 * constructor assigns the properties in the code shown, and every value type is nullable. Nothing
 * is validated, so a negative limit, or a proxy address while IsHttpProxyEnabled is false, is
 * stored just as given.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model
{
    /// <summary>
    /// Original 16.9.21 (1) model changed to hide the configuration file details in the persistence layer.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Fifteen arguments are taken by position. Neighbours often share a type (four int? values
        /// from infoServicePort to maximumUploadFileSizeInKb, then two bool? values), so swapped
        /// arguments compile without error and land in the wrong property.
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
            // The bypass list keeps the caller's IEnumerable reference. A deferred LINQ query
            // passed in is evaluated again on each enumeration, and later changes to a passed list
            // show through here.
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
        public IEnumerable<string> ProxyBypassList { get; private set; }
    }
}
