/*
 * Carries the general section's settings as values set once in the constructor and read through
 * properties. These cover logging, an info service port, transfer limits, modality lists, message
 * and story length limits, a license token and HTTP proxy options. Numeric and boolean settings
 * are nullable, and the class applies no defaults or range checks, so null passes straight through
 * and every reader must handle it. Collection properties keep the caller's sequence reference, so
 * a lazily evaluated sequence is enumerated again on each read.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model
{
    /// <summary>
    /// Represents all the values within the general configuration section.
    /// </summary>
    internal sealed class GeneralConfiguration
    {
        public GeneralConfiguration(
            LoggingLevel? loggingLevel, 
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
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The upload limit is stored as given in kilobytes; no conversion happens here, so
            // 2048 stays 2048.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // Supported and optional modalities are separate sequences, and nothing here stops the
            // same identifier from appearing in both.
            this.SupportedModalities = supportedModalities;
            this.OptionalModalities = optionalModalities;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
            // The three proxy settings are independent values; this class does not require
            // ProxyAddress to be set when IsHttpProxyEnabled is true and UseSystemDefaultProxy is
            // false.
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            // ProxyBypassList may be null or empty and is stored as passed.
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
