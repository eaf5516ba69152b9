/*
 * Immutable general settings. They cover logging level and file location, the info service port,
 * download and upload concurrency and size limits, the modalities admins and users may configure,
 * and message and story length limits. They also hold a license token, HTTP proxy options and a
 * user-photo switch. Every value is nullable or a reference, so any setting can be left unset, and
 * the constructor stores each argument unchanged without validation.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// The seventeen parameters map one-to-one, in the same order, onto the assignments and
        /// properties. Adding a setting means adding a parameter, an assignment and a property at
        /// matching positions.
        /// </summary>
        public GeneralConfiguration(
            LoggingLevel? loggingLevel,
            string logFileLocation,
            int? infoServicePort,
            int? maximumConcurrentDownloads,
            int? maximumConcurrentUploads,
            int? maximumUploadFileSizeInKb,
            IEnumerable<AdminConfigurableModalitiesIdentifier> adminConfigurableModalities,
            IEnumerable<UserConfigurableModalitiesIdentifier> optionalModalities,
            bool? isComposingStateEnabled,
            int? maximumMessageLength,
            int? maximumStoryLength,
            string licenseToken,
            bool? isHttpProxyEnabled,
            bool? useSystemDefaultProxy,
            string proxyAddress,
            IEnumerable<string> proxyBypassList,
            bool? isSetUserPhotoEnabled)
        {
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // Numeric limits are not range-checked here, so zero or negative values pass through
            // to whatever reads them.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.AdminConfigurableModalities = adminConfigurableModalities;
            // The optionalModalities argument lands in OptionalModalities and holds
            // UserConfigurableModalitiesIdentifier values, while admin-side modalities use a
            // separate identifier type.
            this.OptionalModalities = optionalModalities;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            this.ProxyBypassList = proxyBypassList;
            this.IsSetUserPhotoEnabled = isSetUserPhotoEnabled;
        }

        public LoggingLevel? LoggingLevel { get; }

        public string LogFileLocation { get; }

        public int? InfoServicePort { get; }

        public int? MaximumConcurrentDownloads { get; }

        public int? MaximumConcurrentUploads { get; }

        public int? MaximumUploadFileSizeInKb { get; }

        /// <summary>
        /// The caller's sequence reference is kept as given. A deferred LINQ query here would be
        /// re-evaluated on every enumeration.
        /// </summary>
        public IEnumerable<AdminConfigurableModalitiesIdentifier> AdminConfigurableModalities { get; }

        public IEnumerable<UserConfigurableModalitiesIdentifier> OptionalModalities { get; }

        public bool? IsComposingStateEnabled { get; }

        public int? MaximumMessageLength { get; }

        public int? MaximumStoryLength { get; }

        public string LicenseToken { get; }

        public bool? IsHttpProxyEnabled { get; }

        public bool? UseSystemDefaultProxy { get; }

        /// <summary>
        /// Held separately from IsHttpProxyEnabled and UseSystemDefaultProxy, and this class does
        /// not enforce any relation among the three.
        /// </summary>
        public string ProxyAddress { get; }

        /// <summary>
        /// A sequence of separate entries rather than one delimited string. The stored reference is
        /// the caller's own sequence.
        /// </summary>
        public IEnumerable<string> ProxyBypassList { get; }

        public bool? IsSetUserPhotoEnabled { get; }
    }
}
