/*
 * Holds the general section of the configuration: logging, the info service port, transfer and
 * message limits, modality lists, license token, HTTP proxy settings, the user-photo flag and a
 * free-form map of advanced settings. Every value is stored as passed, with no validation and no
 * defaults applied; value types are nullable, so each can be absent. Collections are kept as the
 * enumerables or dictionaries the caller supplied, so their contents and evaluation stay under the
 * caller's control.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V193.Model
{
    internal sealed class GeneralConfiguration
    {
        /// <summary>
        /// Takes eighteen positional parameters, several of them adjacent ints or bools, so swapped
        /// arguments would compile silently; named arguments keep calls readable.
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
            bool? isSetUserPhotoEnabled,
            IDictionary<string, string> advancedConfiguration)
        {
            this.LoggingLevel = loggingLevel;
            this.LogFileLocation = logFileLocation;
            this.InfoServicePort = infoServicePort;
            this.MaximumConcurrentDownloads = maximumConcurrentDownloads;
            this.MaximumConcurrentUploads = maximumConcurrentUploads;
            // The upload limit is in kilobytes; nothing here compares it with other limits or
            // rejects zero or negative values.
            this.MaximumUploadFileSizeInKb = maximumUploadFileSizeInKb;
            this.AdminConfigurableModalities = adminConfigurableModalities;
            // Admin-configurable and optional (user-configurable) modalities use separate
            // identifier types, so the two lists cannot be swapped without a compile error.
            this.OptionalModalities = optionalModalities;
            this.IsComposingStateEnabled = isComposingStateEnabled;
            this.MaximumMessageLength = maximumMessageLength;
            this.MaximumStoryLength = maximumStoryLength;
            this.LicenseToken = licenseToken;
            // The proxy settings are independent values here: no rule ties ProxyAddress, the
            // bypass list or UseSystemDefaultProxy to IsHttpProxyEnabled.
            this.IsHttpProxyEnabled = isHttpProxyEnabled;
            this.UseSystemDefaultProxy = useSystemDefaultProxy;
            this.ProxyAddress = proxyAddress;
            // The bypass list is kept as the enumerable passed in and not materialized, so a
            // deferred LINQ query would run again on each enumeration.
            this.ProxyBypassList = proxyBypassList;
            this.IsSetUserPhotoEnabled = isSetUserPhotoEnabled;
            this.AdvancedConfiguration = advancedConfiguration;
        }

        public LoggingLevel? LoggingLevel
        {
            get;
        }

        public string LogFileLocation
        {
            get;
        }

        public int? InfoServicePort
        {
            get;
        }

        public int? MaximumConcurrentDownloads
        {
            get;
        }

        public int? MaximumConcurrentUploads
        {
            get;
        }

        public int? MaximumUploadFileSizeInKb
        {
            get;
        }

        public IEnumerable<AdminConfigurableModalitiesIdentifier> AdminConfigurableModalities
        {
            get;
        }

        public IEnumerable<UserConfigurableModalitiesIdentifier> OptionalModalities
        {
            get;
        }

        public bool? IsComposingStateEnabled
        {
            get;
        }

        public int? MaximumMessageLength
        {
            get;
        }

        public int? MaximumStoryLength
        {
            get;
        }

        public string LicenseToken
        {
            get;
        }

        public bool? IsHttpProxyEnabled
        {
            get;
        }

        public bool? UseSystemDefaultProxy
        {
            get;
        }

        public string ProxyAddress
        {
            get;
        }

        /// <summary>
        /// Entries are plain strings; their format is not checked here.
        /// </summary>
        public IEnumerable<string> ProxyBypassList
        {
            get;
        }

        public bool? IsSetUserPhotoEnabled
        {
            get;
        }

        /// <summary>
        /// Free-form key/value pairs, the same shape that
        /// StagingConfigFileReader.GetAdvancedSettings returns with its "advanced:" prefix already
        /// stripped.
        /// </summary>
        public IDictionary<string, string> AdvancedConfiguration
        {
            get;
        }
    }
}
