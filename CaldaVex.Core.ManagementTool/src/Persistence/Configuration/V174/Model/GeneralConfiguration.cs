/*
 * Holds the general section: logging, the info service port, transfer limits, modality sets,
 * message and story length limits, a license token and HTTP proxy settings. Every value is
 * nullable or a reference and is stored as passed, with no range or consistency checks.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model
{
    using System.Collections.Generic;

    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Several same-typed parameters sit side by side: the four int? values after
        /// logFileLocation, the two modality sequences and the two proxy flags. Swapping arguments
        /// among them still compiles, so pass them in the declared order.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, IEnumerable<SupportedModalitiesIdentifier> supportedModalities, IEnumerable<SupportedModalitiesIdentifier> optionalModalities, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength, string licenseToken, bool? isHttpProxyEnabled, bool? useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList)
        {
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The unit comes only from the name; nothing here converts the value.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // Supported and optional modalities are separate sequences, and nothing here checks
            // that they do not overlap.
            this.SupportedModalities = supportedModalities;
            this.OptionalModalities = optionalModalities;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
            // The proxy enable flag, the system-default flag and the explicit address are stored
            // independently, and nothing in this class ties them together.
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            // The bypass list is kept as given without ToList. A deferred query passed in
            // therefore runs again on each enumeration of ProxyBypassList.
            this.ProxyBypassList = proxyBypassList;
        }

        public LoggingLevel? LoggingLevel { get; private set; }

        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        public int? MaximumUploadFileSizeInKb { get; private set; }

        public IEnumerable<SupportedModalitiesIdentifier> SupportedModalities { get; private set; }

        public IEnumerable<SupportedModalitiesIdentifier> OptionalModalities { get; private set; }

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
