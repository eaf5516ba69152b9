/*
 * Holds the general settings section: logging level and file location, the info service port,
 * transfer and message limits, the license token and HTTP proxy options. Every value-typed setting
 * is nullable, and every argument is stored unchanged, so a null passed in reaches whatever reads
 * the bundle instead of being replaced by a default.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V172.Model
{
    internal sealed class GeneralConfiguration
    {
        #region Constructors

        /// <summary>
        /// Nothing is range-checked here: a port above 65535 or a negative upload size is kept as
        /// given, so any validation has to happen before this object is built or after it is read.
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
            // The proxy flag, the system-default flag, the address and the bypass list are stored
            // independently; nothing here requires an address when the proxy is enabled.
            IsHttpProxyEnabled = isHttpProxyEnabled;
            UseSystemDefaultProxy = useSystemDefaultProxy;
            ProxyAddress = proxyAddress;
            ProxyBypassList = proxyBypassList;
        }

        #endregion Constructors

        #region Properties

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// The kilobyte unit comes only from the name; the value is not converted or scaled.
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
        /// Only the IEnumerable reference is kept, so a deferred query passed in is re-run each
        /// time the list is enumerated, whereas a list from
        /// StagingConfigurationValueParserSerializer.ParseAsCollection is already materialised.
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; private set; }

        #endregion Properties
    }
}
