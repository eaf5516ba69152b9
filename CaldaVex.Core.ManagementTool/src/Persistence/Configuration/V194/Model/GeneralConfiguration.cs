/*
 * Holds the general section: logging, info service port, transfer limits, modality lists, message
 * limits, licensing, HTTP proxy settings, a user photo switch and a free-form key/value map. The
 * constructor stores its eighteen arguments in getter-only properties, so an instance cannot be
 * changed after creation, although the collections it refers to can still be changed by whoever
 * else holds them.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model {
    internal sealed class GeneralConfiguration {

        /// <summary>
        /// Many neighbouring parameters share the type int? or bool?, such as the three transfer
        /// limits, so swapped positional arguments still compile; named arguments make the mapping
        /// visible.
        /// </summary>
        public GeneralConfiguration(
            LoggingLevel?                               loggingLevel,
            string                                      logFileLocation,
            int?                                        infoServicePort,
            int?                                        maximumConcurrentDownloads,
            int?                                        maximumConcurrentUploads,
            int?                                        maximumUploadFileSizeInKb,                            
            IEnumerable<AdminConfigurableModalitiesIdentifier>  adminConfigurableModalities,
            IEnumerable<UserConfigurableModalitiesIdentifier>   optionalModalities,
            bool?                                       isComposingStateEnabled,
            int?                                        maximumMessageLength,
            int?                                        maximumStoryLength,
            string                                      licenseToken,
            bool?                                       isHttpProxyEnabled,
            bool?                                       useSystemDefaultProxy,
            string                                      proxyAddress,
            IEnumerable<string>                         proxyBypassList,
            bool?                                       isSetUserPhotoEnabled,
            IDictionary<string, string>                 advancedConfiguration) {

            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The upload limit is kept in kilobytes as named; no conversion to bytes happens here.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.AdminConfigurableModalities = adminConfigurableModalities;
            // optionalModalities feeds OptionalModalities and holds user-configurable modality
            // identifiers, a different enum from the admin list stored just above.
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
            this.AdvancedConfiguration = advancedConfiguration;
        }

        /// <summary>
        /// Nullable, so a missing level stays distinct from every defined LoggingLevel value.
        /// </summary>
        public LoggingLevel? LoggingLevel {
            get;
        }

        public string LogFileLocation {
            get;
        }

        public int? InfoServicePort {
            get;
        }

        public int? MaximumConcurrentDownloads {
            get;
        }

        public int? MaximumConcurrentUploads {
            get;
        }

        public int? MaximumUploadFileSizeInKb {
            get;
        }

        public IEnumerable<AdminConfigurableModalitiesIdentifier> AdminConfigurableModalities {
            get;
        }

        public IEnumerable<UserConfigurableModalitiesIdentifier> OptionalModalities {
            get;
        }

        public bool?                IsComposingStateEnabled {
            get;
        }

        public int?                 MaximumMessageLength {
            get;
        }

        public int?                 MaximumStoryLength {
            get;
        }

        public string               LicenseToken {
            get;
        }

        /// <summary>
        /// IsHttpProxyEnabled, UseSystemDefaultProxy, ProxyAddress and ProxyBypassList belong
        /// together, but nothing here checks that they agree, for instance an address set while the
        /// proxy is disabled.
        /// </summary>
        public bool?                IsHttpProxyEnabled {
            get;
        }

        public bool?                UseSystemDefaultProxy {
            get;
        }

        public string               ProxyAddress {
            get;
        }

        public IEnumerable<string>  ProxyBypassList {
            get;
        }

        public bool?               IsSetUserPhotoEnabled {
            get;
        }

        /// <summary>
        /// The dictionary is held by reference, so edits made through it after construction show up
        /// in this object.
        /// </summary>
        public IDictionary<string, string> AdvancedConfiguration {
            get;
        }
    }
}
