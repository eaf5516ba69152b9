/*
 * Holds the general host settings: logging, the info service port, download and upload limits,
 * supported and optional modalities, message and story length limits, the license token and the
 * HTTP proxy settings. The constructor copies each argument into a property with a private setter,
 * and nothing else in the class assigns them, so an instance stays as it was built. Every scalar
 * is nullable and the reference types accept null, so a missing value stays null and is not
 * replaced by a default here.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// There are sixteen positional parameters, and several share a type (int?, bool?, string),
        /// so swapping two arguments of the same type still compiles. Callers must match this order
        /// exactly.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel,
                                    string logFileLocation,
                                    int? infoServicePort,
                                    int? maximumConcurrentDownloads,
                                    int? maximumConcurrentUploads,
                                    int? maximumUploadFileSizeInKb,
                                    IEnumerable<SupportedModalitiesIdentifier> supportedModalities,
                                    IEnumerable<SupportedModalitiesIdentifier> optionalModalities,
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
            // The modality sequences, and later the proxy bypass list, are stored by reference
            // without being enumerated or copied, so a lazy query passed in is evaluated again
            // each time the property is read.
            SupportedModalities = supportedModalities;
            OptionalModalities = optionalModalities;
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
        /// <summary>
        /// No range check is made here, so zero or negative limits pass through unchanged.
        /// </summary>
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
