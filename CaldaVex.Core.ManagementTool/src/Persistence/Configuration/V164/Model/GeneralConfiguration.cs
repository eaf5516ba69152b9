/*
 * Carries the general settings: logging level and location, info service port, transfer
 * concurrency and upload size limits, messaging limits and flags, the license token, and HTTP
 * proxy options. Every value-type setting is nullable, so any of them can be absent, and string
 * and list settings may be null. Setters are private, so the constructor is the only place values
 * are assigned. Nothing is validated or defaulted here, so ranges such as ports or sizes are
 * unchecked.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model
{
    internal sealed class GeneralConfiguration
    {

        /// <summary>
        /// This takes fifteen positional parameters, several adjacent ones of the same type (int?
        /// and bool?). The compiler will not catch two swapped arguments, so callers must match
        /// this order exactly.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, 
            int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, 
            bool? isInstantMessagingDisabled, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength,
            string licenseToken, bool? isHttpProxyEnabled, bool? useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList)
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
            this.ProxyBypassList = proxyBypassList;
        }

        public LoggingLevel? LoggingLevel { get; private set; }
        
        public string LogFileLocation { get; private set; }

        public int? InfoServicePort { get; private set; }

        public int? MaximumConcurrentDownloads { get; private set; }

        public int? MaximumConcurrentUploads { get; private set; }

        /// <summary>
        /// The unit is kilobytes, as the name states. A limit of 2048 therefore means 2 MB, not
        /// 2048 bytes.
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
        /// This is stored as the IEnumerable passed in. If a caller supplies a deferred LINQ query,
        /// it is re-run each time the property is enumerated.
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; private set; }


    }
}
