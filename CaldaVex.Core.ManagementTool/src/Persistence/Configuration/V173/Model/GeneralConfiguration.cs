/*
 * Holds the general settings section: logging, the info service port, transfer limits, supported
 * modalities, message limits, a license token and HTTP proxy settings. All fifteen values are
 * passed to the constructor and exposed through properties with private setters, so an instance
 * does not change once built. Every value type is nullable and every reference may be null, and
 * the class performs no range or consistency checks.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173.Model
{
    internal sealed class GeneralConfiguration
    {
        #region Constructors

        /// <summary>
        /// Callers passing arguments by position must keep this exact sequence. Neighbouring int?
        /// and bool? parameters accept each other's values without a compile error; for example,
        /// swapping maximumConcurrentDownloads and maximumConcurrentUploads silently exchanges the
        /// two limits.
        /// </summary>
        public GeneralConfiguration(LoggingLevel? loggingLevel, string logFileLocation, int? infoServicePort, int? maximumConcurrentDownloads, int? maximumConcurrentUploads, int? maximumUploadFileSizeInKb, IEnumerable<SupportedModalitiesIdentifier> supportedModalities, bool? isComposingStateEnabled, int? maximumMessageLength, int? maximumStoryLength, string licenseToken, bool? isHttpProxyEnabled, bool? useSystemDefaultProxy, string proxyAddress, IEnumerable<string> proxyBypassList)
        {
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            // Stored by reference. If the caller passes a deferred LINQ query, it runs again on
            // each enumeration of SupportedModalities.
            this.SupportedModalities = supportedModalities;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
            // The four proxy values are kept independently. A ProxyAddress is stored even when
            // IsHttpProxyEnabled is false or UseSystemDefaultProxy is true, and nothing here
            // resolves which one applies.
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            this.ProxyBypassList = proxyBypassList;
        }

        #endregion

        #region Properties

        public LoggingLevel? LoggingLevel
        {
            get;
            private set;
        }

        public string LogFileLocation
        {
            get;
            private set;
        }

        public int? InfoServicePort
        {
            get;
            private set;
        }

        public int? MaximumConcurrentDownloads
        {
            get;
            private set;
        }

        public int? MaximumConcurrentUploads
        {
            get;
            private set;
        }

        public int? MaximumUploadFileSizeInKb
        {
            get;
            private set;
        }

        public IEnumerable<SupportedModalitiesIdentifier> SupportedModalities
        {
            get;
            private set;
        }

        public bool? IsComposingStateEnabled
        {
            get;
            private set;
        }

        public int? MaximumMessageLength
        {
            get;
            private set;
        }

        public int? MaximumStoryLength
        {
            get;
            private set;
        }

        public string LicenseToken
        {
            get;
            private set;
        }

        public bool? IsHttpProxyEnabled
        {
            get;
            private set;
        }

        public bool? UseSystemDefaultProxy
        {
            get;
            private set;
        }

        public string ProxyAddress
        {
            get;
            private set;
        }

        public IEnumerable<string> ProxyBypassList
        {
            get;
            private set;
        }

        #endregion
    }
}
