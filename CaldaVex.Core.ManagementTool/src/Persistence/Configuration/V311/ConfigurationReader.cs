/*
 * Turns a version 3.11 staging configuration file into a ConfigurationBundle. IsReadableAsync and
 * ReadAsync both go through CanRead, which checks that the file exists and, unless the read mode
 * is Default, that the version it declares is exactly "3.11". ReadAsync then opens the file, gets
 * a staging reader from the factory and runs seven Load methods. Each of them pulls its keys
 * through GetSettingsValue, which converts the text, logs it with sensitive values hidden, and
 * decides whether a missing key falls back to a default. The read mode is fixed in the constructor
 * and governs both the version check and the handling of missing keys.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V311.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V311
{
    /// <summary>
    /// Reads a configuration bundle from a path on disk.
    /// </summary>
    sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        #region Fields
        /// <summary>
        /// Name of the read operation; it becomes part of the description attached to every status,
        /// rejection and result this reader produces.
        /// </summary>
        private const string OperationName = "Read configuration v3.11";
        /// <summary>
        /// One static description shared by all instances, so successful results and rejections
        /// from any reader of this version carry the same description object.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single success status reused for every readable outcome in CanRead; the rejected
        /// outcomes build a new ReadableStatus each time instead.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        
        /// <summary>
        /// Turns an opened stream into an IStagingConfigFileReader. It is used in ReadAsync and
        /// also in CanRead when the mode is not Default.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default skips the version check in CanRead and makes every missing key fatal in
        /// GetSettingsValue; any other mode checks the version and substitutes defaults for missing
        /// keys.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Handed unchanged to the environment's FileExists and OpenFileForReading, and resolved
        /// only for log and rejection messages.
        /// </summary>
        private readonly String stagingConfigFilePath;
        #endregion

        #region Constructors
        /// <summary>
        /// Defines the location of the staging configuration file on disk as <paramref name="stagingConfigFilePath"/>. The way the contents of the file are interpreted, 
        /// along with the error recovery/validation behaviour while reading from it, is controlled by <paramref name="configurationReadMode"/>.
        /// </summary>
        /// <param name="configFileReaderFactory">Factory to use when opening configuration files.</param>
        /// <param name="configurationReadMode">Dictates how the contents of the file are interpreted, and controls the error recovery/validation behaviour.</param>
        /// <param name="stagingConfigFilePath">Path to staging.config.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, String stagingConfigFilePath)
        {
            // Nothing is checked here. A null factory, for example, surfaces only when a reader is
            // first requested: in Default mode that happens inside ReadAsync's try block, so it is
            // wrapped as a BadFormat DataReadException.
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Defines the location of the staging configuration file on disk as 'staging.config'. The way the contents of the file are interpreted, 
        /// along with the error recovery/validation behaviour while reading from it, is controlled by <paramref name="configurationReadMode"/>.
        /// </summary>
        /// <param name="configFileReaderFactory">Factory to use when opening configuration files.</param>
        /// <param name="configurationReadMode">Dictates how the contents of the file are interpreted, and controls the error recovery/validation behaviour.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        { }
        #endregion

        #region Implementation of IReader<IConfigurationEnvironment, ConfigurationBundle>
        /// <inheritdoc/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously before the task is created. Any exception it does not
            // turn into a rejection, such as a non-DataReadException from opening the file, is
            // thrown directly by this method rather than returned as a faulted task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc/>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here, not assumed from an earlier IsReadableAsync call.
            // In non-Default mode this opens and parses the file once for the check and once more
            // below.
            var canRead = this.CanRead(environment);
            if (!canRead.IsReadable)
            {
                // The rejections are joined with commas, so the message text depends on how each
                // rejection converts to a string.
                var errorMessage = "The environment cannot be read by this reader due to '" + String.Join(",", canRead.RejectedOperations) + "'";
                // This is thrown before the try block, so it reaches the caller as an
                // ArgumentException and is not wrapped as a DataReadException.
                throw new ArgumentException(errorMessage);
            }

            try
            {
                // Path.GetFullPath resolves the relative default "staging.config" against the
                // process's current directory, so the logged path is only as accurate as that
                // directory.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.", new Object[] { "3.11", Path.GetFullPath(this.stagingConfigFilePath) }
                );

                // Declared outside the using block because the stream is disposed as soon as the
                // factory returns; every later step works from the reader, not from the stream.
                IStagingConfigFileReader stagingConfigFileReader;
                using (var stagingConfigurationStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigurationStream);
                }

                // The sections load one after another and the first failing key ends the whole
                // read, so this order decides which error surfaces and in what order keys appear
                // in the log. It need not match the constructor's parameter order below.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                // Everything above runs synchronously, so the bundle is wrapped in an already
                // completed task along with the shared operation description.
                return Task.FromResult(
                    new ReadResult<ConfigurationBundle>(
                        new ConfigurationBundle(
                            foundationApiFeatureConfiguration,
                            generalConfiguration,
                            ucmaAdaptorConfiguration,
                            mobileChatFeatureConfiguration,
                            sharePointFeatureConfiguration,
                            webClientFeatureConfiguration,
                            addInsConfiguration
                        ),
                        ReadOperationDescription
                    )
                );
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so that a specific reason from GetSettingsValue, such as
                // MissingData in Default mode, is not replaced with BadFormat by the next catch.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure after CanRead, including an error opening the stream or from
                // the factory, is reported as BadFormat with the original kept as the inner
                // exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }
        #endregion

        #region Overrides of Object
        /// <inheritdoc/>
        public override String ToString()
        {
            return "[Configuration Reader: Version='3.11']";
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns one of three outcomes: a rejection because the file is absent, a rejection
        /// carrying the read error or the wrong version, or the shared success status. Only the
        /// first check applies in Default mode.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Check for basic readability
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // The rejection message shows the resolved absolute path so that a relative
                // default path can be traced to a real location.
                var rejectedGivenFileNotExists = "Determined that environment cannot be read as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectedGivenFileNotExists));
            }

            // If reading in default mode then we can just read whatever we find without further verifying
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the version is never read, so a file of any version passes this
                // check and will be parsed with the 3.11 key set.
                return SuccessfulReadableState;
            }

            // Check it is a staging.config that can be read and that it is of the correct version
            IStagingConfigFileReader configFileReader;
            // Only DataReadException is turned into a rejection here. Other exceptions escape
            // CanRead and, through it, both IsReadableAsync and ReadAsync, without being wrapped.
            try
            {
                // The stream is closed before the version is read, matching ReadAsync, which
                // relies on the factory's reader outliving the stream.
                using (var stagingConfigurationStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigurationStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> stagingConfigReadException)
            {
                var rejectedGivenNoFoundationCoreServiceConfig = "Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                // Unlike the missing-file case, this rejection keeps the exception so the caller
                // can see why the file could not be opened.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, rejectedGivenNoFoundationCoreServiceConfig, stagingConfigReadException));
            }

            // The result may be null or empty; the comparison below treats both as a mismatch.
            var stagingFileVersion = configFileReader.GetVersion();
            // Ordinal, exact comparison: "3.11" passes, while "3.11.0", " 3.11" or "3.110" are all
            // rejected.
            if (!String.Equals(stagingFileVersion, "3.11", StringComparison.Ordinal))
            {
                // A null or empty version is shown as "<empty>" so the rejection message never
                // contains a blank pair of quotes.
                var rejectedGivenFoundationCoreServiceConfigVersion = "Determined that environment cannot be read as the staging file configuration version '" + (String.IsNullOrEmpty(stagingFileVersion) ? "<empty>" : stagingFileVersion) + "' does not match '3.11'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectedGivenFoundationCoreServiceConfigVersion));
            }
            else
            {
                // The constant is logged rather than the value read; at this point the two are
                // equal.
                Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", new Object[] { "3.11" });
                return SuccessfulReadableState;
            }
        }

        /// <summary>
        /// Reads one key and converts it. The defaultFunc is called only for a missing key in
        /// non-Default mode, so computing a fallback costs nothing on the normal path. For example,
        /// with "logging.level" absent in non-Default mode the result is null and an error is
        /// logged; in Default mode the MissingData exception propagates.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, String settingsKey, Func<String, T> conversionFunc, Func<T> defaultFunc)
        {
            String stringValue;
            try
            {
                // Only DataReadException is handled below. Any other exception from the staging
                // reader propagates and is wrapped as BadFormat by ReadAsync.
                stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                // A default is used only when both conditions hold: the mode is not Default and
                // the reason is MissingData. Any other failure reason is rethrown in every mode.
                if (this.configurationReadMode == ConfigurationReadMode.Default || dataReadException.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                var defaultValue = defaultFunc();
                // Logged at Error level even though the read carries on, so the substituted value
                // is visible. A null default is written as "<null>" because calling ToString on it
                // would throw.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", new Object[] { settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString() });
                return defaultValue;
            }

            try
            {
                // Conversion errors such as FormatException or OverflowException from Int32.Parse,
                // or ArgumentException from Enum.Parse, are all caught below and reported as
                // BadFormat. For example, a port of "8o80" ends the read.
                var finalValue = conversionFunc(stringValue);
                // Masking applies only to log output; the returned value is the real one.
                var isSensitive = IsSensitiveSetting(settingsKey);
                // The cast to Object gives both branches of the conditional a common type, since
                // finalValue is the generic T while "<hidden>" is a string.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", new Object[] { settingsKey, isSensitive ? "<hidden>" : stringValue, isSensitive ? (Object)"<hidden>" : finalValue });
                return finalValue;
            }
            catch (Exception ex)
            {
                // The message names both the key and the raw text, and the parse error is kept as
                // the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + stringValue + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Matches by suffix, ignoring case, so the three keys in this file ending "encryptionkey",
        /// "connectionstring" and "license.token" are masked. Any other key with one of those
        /// endings would be masked too; a null key is not.
        /// </summary>
        private static Boolean IsSensitiveSetting(String settingsKey)
        {
            return settingsKey != null
                && (settingsKey.EndsWith("encryptionkey", StringComparison.OrdinalIgnoreCase)
                    || settingsKey.EndsWith("connectionstring", StringComparison.OrdinalIgnoreCase)
                    || settingsKey.EndsWith("license.token", StringComparison.OrdinalIgnoreCase));
        }

        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // An identity conversion, so T is inferred as String and any text, including an empty
            // string, is accepted as is.
            var superUser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            var loadFoundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration
            (
                superUser: superUser,
                authenticationMethod: this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => null),
                port: this.GetSettingsValue<int?>(stagingConfigFileReader, "foundationapi.service.port", v => Int32.Parse(v), () => null),
                httpsCertificateSearchCriteria: this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null),
                useHttps: this.GetSettingsValue<Boolean?>(stagingConfigFileReader, "foundationapi.service.https", v => Boolean.Parse(v), () => null),
                encryptionKey: this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null)
            );

            return loadFoundationApiFeatureConfiguration;
        }

        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var logFilePath = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            // T is given as LoggingLevel? so a missing key can fall back to null; the non-nullable
            // result of the lambda converts implicitly.
            var loggingLevel = this.GetSettingsValue<LoggingLevel?>(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => null);
            var serviceInfoPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "global.service.serviceinfo.port", v => Int32.Parse(v), () => null);
            var composingStateEnabled = this.GetSettingsValue<Boolean?>(stagingConfigFileReader, "global.message.composingstateenabled", v => Boolean.Parse(v), () => null);
            var disableInstantMessaging = this.GetSettingsValue<Boolean?>(stagingConfigFileReader, "global.message.disableim", v => Boolean.Parse(v), () => null);
            var concurrentDownloadLimit = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => Int32.Parse(v), () => null);
            var concurrentUploadLimit = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => Int32.Parse(v), () => null);
            var messageMaximumLength = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "global.message.maxlength", v => Int32.Parse(v), () => null);
            var storyMaximumLength = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "global.story.maxlength", v => Int32.Parse(v), () => null);
            // The key name marks this value as a size in kilobytes; it is passed on without any
            // scaling.
            var uploadSettingsMaximumSize = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => Int32.Parse(v), () => null);
            // Ends in "license.token", so its value is masked in the log.
            var licenseToken = this.GetSettingsValue<String>(stagingConfigFileReader, "global.license.token", v => v, () => null);
            var loadGeneralConfiguration = new GeneralConfiguration
            (
                loggingLevel: loggingLevel,
                logFileLocation: logFilePath,
                infoServicePort: serviceInfoPort,
                maximumConcurrentDownloads: concurrentDownloadLimit,
                maximumConcurrentUploads: concurrentUploadLimit,
                maximumUploadFileSizeInKb: uploadSettingsMaximumSize,
                isInstantMessagingDisabled: disableInstantMessaging,
                isComposingStateEnabled: composingStateEnabled,
                maximumMessageLength: messageMaximumLength,
                maximumStoryLength: storyMaximumLength,
                licenseToken: licenseToken
            );

            return loadGeneralConfiguration;
        }

        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Mixing a Boolean lambda with a default(Boolean?) fallback makes the compiler infer T
            // as Boolean?, so a missing key yields null rather than false.
            var autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var uCmaApplicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            var uCmaServerVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => default(UcmaServerVersion?));
            var uCmaServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            var uCmaServerPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "connector.ucma.serverport", v => Int32.Parse(v), () => null);
            var uCmaListenPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "connector.ucma.listenport", v => Int32.Parse(v), () => null);
            var uCmaCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var groupChatAutoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => Boolean.Parse(v), () => default(Boolean?));
            var groupChatLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);
            var autoDiscoverEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => Boolean.Parse(v), () => default(Boolean?));
            var forestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            var activeDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var useDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => Boolean.Parse(v), () => default(Boolean?));
            var activeDirectoryPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => Int32.Parse(v), () => null);
            var useDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => Boolean.Parse(v), () => default(Boolean?));
            var namingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            var searchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // This fallback is String.Empty rather than null, so in non-Default mode a missing
            // default domain reaches the configuration as an empty string while the other missing
            // text settings here become null.
            var defaultADDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => String.Empty);
            var uCmaLocalPreferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);
            var enableUcmaSystemLogging = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var uCmaDebugEnabled = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var uCmaNoSecurity = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => Boolean.Parse(v), () => default(Boolean?));
            // The lifted ! operator keeps null as null: a missing security-disabled flag gives a
            // null requirement, while true becomes false and false becomes true.
            var uCmaRequireSecurity = !uCmaNoSecurity;
            // The lambda returns a non-nullable enum but the fallback is nullable, so T is
            // inferred as SipAuthenticationProtocol? and a missing key yields null.
            var uCmaSipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => default(SipAuthenticationProtocol?));
            var adGroupMembershipEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var adGroupName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => null);
            var loadUcmaAdaptorConfiguration = new UcmaAdaptorConfiguration
            (
                isAutoProvisioningEnabled: autoProvisioningEnabled,
                autoProvisioningApplicationId: uCmaApplicationId,
                serverVersion: uCmaServerVersion,
                serverName: uCmaServerName,
                serverPort: uCmaServerPort,
                listenPort: uCmaListenPort,
                certificate: uCmaCertificateSearchCriteria,
                isGroupChatAutoProvisioningEnabled: groupChatAutoProvisioningEnabled,
                lookupServerAddress: groupChatLookupServerAddress,
                isActiveDirectoryAutodiscoveryEnabled: autoDiscoverEnabled,
                activeDirectoryForestName: forestName,
                activeDirectoryServerName: activeDirectoryServerName,
                useDefaultActiveDirectoryServerPort: useDefaultPort,
                activeDirectoryServerPort: activeDirectoryPort,
                useDefaultActiveDirectoryNamingContext: useDefaultNamingContext,
                activeDirectoryNamingContext: namingContext,
                activeDirectorySearchFilter: searchFilter,
                activeDirectoryDefaultDomain: defaultADDomain,
                isActiveDirectoryRestrictByGroupEnabled: adGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName: adGroupName,
                localPreferencesRepositoryDirectory: uCmaLocalPreferencesRepository,
                isDebugEnabled: uCmaDebugEnabled,
                isDebugTransportSecure: uCmaRequireSecurity,
                debugAuthenticationProtocol: uCmaSipAuthenticationProtocol,
                groupChatSdkLoggingEnabled: enableUcmaSystemLogging
            );

            return loadUcmaAdaptorConfiguration;
        }

        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var mobileHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            var socketServerSecurityEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var identificationServiceSecurityEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var sessionServiceSecurityEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            var socketServerCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var identificationServiceCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var sessionServiceCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var sessionServiceOverrideHttpConfiguration = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => Boolean.Parse(v), () => default(Boolean?));
            var sessionServiceLongPollingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.apptunnellongpollingenabled", v => Boolean.Parse(v), () => default(Boolean?));
            var socketServerPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "mobile.socketserver.port", v => Int32.Parse(v), () => null);
            var proxyBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            var identificationServicePort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "mobile.identificationservice.port", v => Int32.Parse(v), () => null);
            var sessionServicePort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "mobile.sessionservice.port", v => Int32.Parse(v), () => null);
            var blackBerryMdsServerLocation = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);
            // The list is parsed element by element and each name is matched ignoring case. One
            // unknown name fails the whole setting. ToList runs the parse inside
            // GetSettingsValue's try block; a deferred Select would throw later, outside it.
            var supportedPlatforms = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);
            var apnsCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apnsPort = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "mobile.apns.port", v => Int32.Parse(v), () => null);
            // With T given as the non-nullable enum, the fallback is a real member, Bes, instead
            // of null; only this key and the default domain have a non-null fallback.
            var blackBerryPushConnectionMode = this.GetSettingsValue<BlackBerryPushConnectionType>(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);
            var gcmUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null);
            var poolingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            // Ends in "connectionstring", so the pooling connection string is hidden in the
            // verbose log.
            var connectionString = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);
            var sessionExpirationEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            // The key name gives this timeout in seconds; it is passed through unconverted and
            // without a range check.
            var sessionExpirationTimeout = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => Int32.Parse(v), () => null);

            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration
            (
                hostName: mobileHostname,
                socketServerPort: socketServerPort,
                fileServerProxyBaseUrl: proxyBaseUrl,
                identificationServicePort: identificationServicePort,
                sessionServicePort: sessionServicePort,
                socketServerSecurityEnabled: socketServerSecurityEnabled,
                socketServerCertificate: socketServerCertificateSearchCriteria,
                identificationServiceSecurityEnabled: identificationServiceSecurityEnabled,
                identificationServiceCertificate: identificationServiceCertificateSearchCriteria,
                sessionServiceOverrideConfiguration: sessionServiceOverrideHttpConfiguration,
                sessionServiceSecurityEnabled: sessionServiceSecurityEnabled,
                sessionServiceCertificate: sessionServiceCertificateSearchCriteria,
                blackBerry10MdsPushServiceUrl: blackBerryMdsServerLocation,
                supportedPlatforms: supportedPlatforms,
                apnsCertificate: apnsCertificateSearchCriteria,
                apnsHostName: apnsHostname,
                apnsPort: apnsPort,
                isAppTunnelLongpollingEnabled: sessionServiceLongPollingEnabled,
                blackBerry10PushConnectionType: blackBerryPushConnectionMode,
                androidPushServiceUrl: gcmUrl,
                sessionExpirationEnabled: sessionExpirationEnabled,
                sessionExpirationTimeoutInterval: sessionExpirationTimeout,
                poolingEnabled: poolingEnabled,
                poolingConnectionString: connectionString
            );

            return mobileChatFeatureConfiguration;
        }

        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var port = this.GetSettingsValue<Int32?>(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => Int32.Parse(v), () => null);
            var certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            // The parser is passed as a method group, so T is taken from its return type and the
            // raw text goes straight to it.
            var allowableHostnames = this.GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);
            var sharePointFeatureConfiguration = new SharePointFeatureConfiguration
            (
                port: port,
                singleSignOnCertificate: certificateSearchCriteria,
                authorizedHosts: allowableHostnames
            );
            // Only three keys are read for this section, and the authorised-host list sits under
            // the "global.authentication" prefix rather than the service's own prefix.
            return sharePointFeatureConfiguration;
        }

        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => Boolean.Parse(v), () => default(Boolean?));
            // The dictionary parser receives the raw text; an error it throws is reported as
            // BadFormat for this key.
            var urlRedirectRules = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", v => StagingConfigurationValueParserSerializer.ParseAsDictionary(v), () => null);
            // Positional arguments, so their order must follow AddInsConfiguration's constructor:
            // the enabled flag first, then the rewrite rules.
            return new AddInsConfiguration(enabled, urlRedirectRules);
        }

        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Like the other enum settings in this file, the authentication method is matched
            // ignoring case; theme and view below are the exceptions.
            var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => default(WebAuthenticationMethod?));
            // An Int32 lambda with a default(Int32?) fallback makes T Int32?, so a missing
            // threshold becomes null rather than zero.
            var groupSizePresenceThreshhold = this.GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => Int32.Parse(v), () => default(Int32?));
            var exampleUserName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            var savePreferencesIntervalSeconds = this.GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => Int32.Parse(v), () => default(Int32?));
            // The long-poll and session-timeout keys sit under the "global.session" prefix, yet
            // both are loaded into the web client section.
            var sessionLongPollTime = this.GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => Int32.Parse(v), () => default(Int32?));
            var defaultUsername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            var sso = this.GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => Boolean.Parse(v), () => default(Boolean?));
            var helpUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            var homeUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            var productName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            var platformName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            var useSsl = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => Boolean.Parse(v), () => default(Boolean?));
            var port = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => Int32.Parse(v), () => default(Int32?));
            var certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var enableThreading = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => Boolean.Parse(v), () => default(Boolean?));
            var enableProfilePictures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => Boolean.Parse(v), () => default(Boolean?));
            var enableVersionSwitching = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => Boolean.Parse(v), () => default(Boolean?));
            var sessionTimeOutIntervalSeconds = this.GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => Int32.Parse(v), () => default(Int32?));
            var welcomeMessageText = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            var welcomeMessageLink = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // ignoreCase is false here, so the theme must match a member name's exact casing; for
            // example "dark" fails where "Dark" would succeed.
            var theme = this.GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => default(WebClientTheme?));
            // Like the theme, the view name is matched case-sensitively, unlike the enum settings
            // elsewhere in this reader.
            var view = this.GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => default(WebClientView?));
            var autoTimeOutEnabled = this.GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => Boolean.Parse(v), () => default(Boolean?));
            // Read independently of the idle-logout flag on the line above, so a timeout loads
            // even when that flag is false or missing.
            var autoTimeOutIntervalSeconds = this.GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => Int32.Parse(v), () => default(Int32?));
            var loadWebClientFeatureConfiguration = new WebClientFeatureConfiguration
            (
                authenticationMethod: authenticationMethod,
                chatRoomUserLimit: groupSizePresenceThreshhold,
                exampleUserName: exampleUserName,
                savePreferencesIntervalInSeconds: savePreferencesIntervalSeconds,
                longPollingTimeoutInSeconds: sessionLongPollTime,
                defaultUserName: defaultUsername,
                useSso: sso,
                helpUrl: helpUrl,
                splashScreenUrl: homeUrl,
                productName: productName,
                platformName: platformName,
                useHttps: useSsl,
                port: port,
                httpsCertificate: certificateSearchCriteria,
                enableThreading: enableThreading,
                enableProfilePictures: enableProfilePictures,
                enableVersionSwitching: enableVersionSwitching,
                sessionTimeoutInSeconds: sessionTimeOutIntervalSeconds,
                welcomeMessageText: welcomeMessageText,
                welcomeMessageLink: welcomeMessageLink,
                theme: theme,
                view: view,
                logoutWhenIdle: autoTimeOutEnabled,
                idleTimeout: autoTimeOutIntervalSeconds
            );

            // The section holds twenty-four values. The web client's port, HTTPS flag and
            // certificate come from "global.service.privateapi" keys rather than "gcwa" keys.
            return loadWebClientFeatureConfiguration;
        }
        #endregion
    }
}
