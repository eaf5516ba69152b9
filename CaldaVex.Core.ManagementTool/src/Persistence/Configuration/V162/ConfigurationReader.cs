/*
 * Reads a version 16.2 staging configuration file from an environment and builds a
 * ConfigurationBundle out of seven feature configurations. IsReadableAsync and ReadAsync both go
 * through CanRead, which checks that the file exists and, unless the read mode is Default, opens
 * it and requires the version string "16.2". ReadAsync then opens the file again, has the factory
 * build an IStagingConfigFileReader, and runs the Load methods in turn. Each Load method pulls its
 * keys through GetSettingsValue and passes the results by position to a model constructor. The
 * read mode matters twice: it decides whether the version is checked and whether a missing key
 * falls back to a default or fails the read.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V162.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V162
{
    /// <summary>
    /// Implements IReader with the environment as input and the bundle as output. The three
    /// instance fields are set once in the constructor, and the other shared values are static and
    /// read-only, so a single reader can be reused across environments.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Feeds the single operation description below, which names this reader in every
        /// ReadableStatus, rejection and ReadResult it produces.
        /// </summary>
        private const string OperationName = "Read configuration v16.2";

        /// <summary>
        /// One description shared by all instances, passed to the successful status, to every
        /// rejection built in CanRead, and to the ReadResult returned by ReadAsync.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription 
            = new ReadOperationDescription(OperationName);
        /// <summary>
        /// One status object reused for every successful readability check, in Default mode and
        /// after a version match alike, so no new status is built on the success path.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Keys whose raw and parsed values are replaced by "&lt;hidden&gt;" in the verbose log
        /// inside GetSettingsValue. The lookup ignores letter case under ordinal comparison, so
        /// "Global.License.Token" is hidden as well. A key added here needs no other change to be
        /// masked in that log line.
        /// </summary>
        private static readonly string[] SensitiveSettingKeys =
        {
            "foundationapi.authentication.encryptionkey",
            "mobile.pooling.connectionstring",
            "global.license.token"
        };

        /// <summary>
        /// Turns an opened stream into an IStagingConfigFileReader. Both CanRead and ReadAsync call
        /// it, each on a stream of its own.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default mode skips the version check in CanRead and makes a missing key fatal in
        /// GetSettingsValue. Any other mode checks the version and lets a missing key fall back to
        /// its default value.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Passed unchanged to the environment for the existence check and for opening, and used to
        /// build the paths shown in log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Stores the arguments as given, without checking them; a null factory or path only fails
        /// later, inside CanRead or ReadAsync.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses "staging.config" as the path, which the environment resolves when it checks for and
        /// opens the file.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode) : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <summary>
        /// CanRead runs synchronously on the caller's thread, and the result is wrapped in an
        /// already completed task. An exception thrown by CanRead escapes this call directly rather
        /// than through a faulted task.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(this.CanRead(environment));
        }

        /// <summary>
        /// Only succeeds on an environment that CanRead accepts. It returns a bundle built from
        /// every key the Load methods ask for, or throws DataReadException carrying a failure
        /// reason.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Repeats the readability check so that a caller that skips IsReadableAsync still
            // passes the same gate. In a non-Default mode the file is then opened and parsed
            // twice: once here for the version and once below for the settings.
            var readableStatus = this.CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // Lists every rejection in the status, joined by commas with no spaces between
                // them.
                var message = "The environment cannot be read by this reader due to '" + string.Join(",", readableStatus.RejectedOperations) + "'";
                // This is thrown before the try block, so it reaches the caller as
                // ArgumentException and is not wrapped as BadFormat. The same is true of any
                // non-DataReadException thrown while CanRead opens the file.
                throw new ArgumentException(message);
            }
            try
            {
                // Path.GetFullPath resolves the path against the process's current directory. It
                // sits inside the try, so if it throws on an invalid path, that exception is
                // wrapped as BadFormat.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "16.2",
                    Path.GetFullPath(stagingConfigFilePath));
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, yet the returned reader
                // is used afterwards for every GetSettingValue call. So the factory has to take
                // everything it needs from the stream during GetStagingConfigFileReader.
                using (var fileStreamReader = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStreamReader);
                }
                // Each Load call reads its own keys on its own, so the order only decides which
                // failure is reported first: the first key that throws stops every later Load.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);
                // The constructor takes the Foundation API configuration first, ahead of the
                // general one, which differs from the order in which they were loaded above.
                // Arguments are matched by position.
                var configurationBundle = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    sharePointFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);
                // The work is already done synchronously here, so the task is returned completed.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    configurationBundle,
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // A DataReadException is passed through unchanged, keeping its failure reason and
                // stack trace. For example, a MissingData failure raised in Default mode by
                // GetSettingsValue reaches the caller as MissingData and not as BadFormat.
                throw;
            }
            catch (Exception e)
            {
                // Every other exception raised inside the try, including I/O errors from
                // OpenFileForReading and failures in the factory or in a model constructor, is
                // reported as BadFormat, with the original exception kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        public override string ToString() => "[Configuration Reader: Version='16.2']";

        /// <summary>
        /// Works in stages and stops at the first rejection: the file must exist; in Default mode,
        /// existence alone is enough; otherwise the file must open through the factory and report
        /// version "16.2". A failed check is returned as a rejection status and not thrown, except
        /// for exceptions the catch below does not handle.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // The existence check goes through the environment, not straight to the file system,
            // so the environment decides how the relative path is resolved.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            // In Default mode the file is never opened here, so a file of another version passes
            // this check, and any problem only shows up when ReadAsync reads the keys.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader stagingConfigFileReader;
            // Only DataReadException with this failure-reason type is turned into a rejection.
            // Other exceptions from opening the file or from the factory escape CanRead, and so
            // also escape IsReadableAsync and the unwrapped part of ReadAsync.
            try
            {
                using (var fileStreamReader = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStreamReader);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                var message =
                    $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                // Unlike the other rejections, this one keeps the exception, so the cause of the
                // failed open stays with the status.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, e));
            }
            // The version may come back null or empty. The rejection message then shows "<empty>"
            // in place of a blank.
            var version = stagingConfigFileReader.GetVersion();
            // Exact ordinal match, so "16.2" passes while " 16.2", "16.20" and "16.2.0" are
            // rejected.
            if (!string.Equals(version, "16.2", StringComparison.Ordinal))
            {
                var message =
                    $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match '16.2'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }
            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
                "16.2");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Looks up a key and turns its text into T in two guarded phases. A read failure is
        /// handled by read mode and failure reason: in a non-Default mode a MissingData failure
        /// yields defaultFunc(); any other case rethrows. A conversion failure is always wrapped as
        /// BadFormat, in every mode. For example, with "mobile.apns.port" missing in a non-Default
        /// mode, the result is null and an error is logged; with the value "44x" instead, int.Parse
        /// throws and the read fails.
        /// </summary>
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc)
        {
            string stringValue;
            try
            {
                stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // Only a missing key is forgiven, and only outside Default mode. Other failure
                // reasons still propagate in every mode, and ReadAsync passes them through
                // unchanged.
                if (this.configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }
                // defaultFunc runs only on this path, never when the key is present, so a default
                // is built only for keys that are actually absent.
                var defaultValue = defaultFunc();
                // Logged at error level even though the read goes on with the default. The default
                // itself is logged even for keys in SensitiveSettingKeys, and "<null>" stands in
                // when it is null.
                Logger.Error(
                    "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey,
                    defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // Conversion has no fallback. A present but unparsable value, such as "yes" for a
                // bool key or "99999999999" for an int key (overflow), fails the whole read even
                // in the modes that forgive missing keys.
                var convertedOutput = conversionFunc(stringValue);
                // Checked only after a successful conversion, since this verbose line is the only
                // place where the value is masked.
                var isSensitive = SensitiveSettingKeys.Contains(settingsKey, StringComparer.OrdinalIgnoreCase);
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : stringValue, isSensitive ? (object) "<hidden>" : convertedOutput);
                return convertedOutput;
            }
            catch (Exception e)
            {
                // The message includes the raw value and the key, and the original parse exception
                // is kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{stringValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Every key here defaults to null, so outside Default mode a missing key simply leaves
        /// that setting null in the model.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var foundationApiSuperUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => null);
            // Enum.Parse with ignoreCase true matches member names regardless of letter case. It
            // also accepts a numeric string, and that number is returned even when no member
            // defines it.
            var foundationApiAuthenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?) Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => (FoundationApiAuthenticationMethod?) null);
            // int.Parse uses the current culture and the default integer style, so surrounding
            // whitespace and a leading sign are accepted: " -1 " parses to -1. No range check is
            // applied here.
            var foundationApiPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            // Only builds the search criteria (a thumbprint match in the LocalMachine My store).
            // No store is opened and no certificate is looked up at this point.
            var foundationApiCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) null);
            // bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace
            // trimmed. Values such as "1" or "yes" throw and are reported as BadFormat.
            var foundationApiHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            // This key is listed in SensitiveSettingKeys, so its value is masked in the verbose
            // load log.
            var foundationApiPassEncryptionKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                () => null);

            // Values are passed by position, so the order must match the constructor's parameter
            // order. Like-typed values that are swapped would still compile.
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                foundationApiSuperUser,
                foundationApiAuthenticationMethod,
                foundationApiPort,
                foundationApiCertificate,
                foundationApiHttps,
                foundationApiPassEncryptionKey);
            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Every key here defaults to null when missing outside Default mode.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loggingLogFilePath = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => null);
            var loggingLoggingLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel?) Enum.Parse(typeof(LoggingLevel), v, true),
                () => (LoggingLevel?) null);
            var serviceInfoPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var messageComposingStateEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var messageDisableInstantMessaging = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.disableim",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var fileTransferDownloadMaxConcurrent = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var fileTransferUploadMaxConcurrent = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var messageMaxLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var storyMaxLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => (int?) int.Parse(v),
                () => (int?) null);
            // Parsed as a plain int with no unit conversion, so the number is handed on exactly as
            // written in the file.
            var fileTransferUploadMaxSize = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => (int?) int.Parse(v),
                () => (int?) null);
            // This key is listed in SensitiveSettingKeys, so its value is masked in the verbose
            // load log.
            var httpLicenseToken = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                () => null);

            // The constructor takes the logging level before the file path and the file-transfer
            // values before the message flags, which is a different order from the reads above.
            // Keep that positional order when adding a setting.
            var generalConfiguration = new GeneralConfiguration(
                loggingLoggingLevel,
                loggingLogFilePath,
                serviceInfoPort,
                fileTransferDownloadMaxConcurrent,
                fileTransferUploadMaxConcurrent,
                fileTransferUploadMaxSize,
                messageDisableInstantMessaging,
                messageComposingStateEnabled,
                messageMaxLength,
                storyMaxLength,
                httpLicenseToken);
            return generalConfiguration;
        }

        /// <summary>
        /// Mostly null defaults. The exceptions are the default domain, which falls back to an
        /// empty string, and the SIP encryption flag, which is derived from another key rather than
        /// read directly.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var connectorUcmaAutoProvisioningEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaAutoProvisioningApplicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => null);
            var connectorUcmaServerVersion = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?) Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => (UcmaServerVersion?) null);
            var connectorUcmaServerName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => null);
            var connectorUcmaServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var connectorUcmaListenPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var connectorUcmaCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)null);
            var connectorUcmaGroupChatAutoProvisionEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaGroupChatLookupServerAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => null);
            var connectorUcmaActiveDirectoryAutoDiscoverEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaActiveDirectoryForestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => null);
            var connectorUcmaActiveDirectoryServerName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => null);
            var connectorUcmaActiveDirectoryUseDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaActiveDirectoryPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var connectorUcmaActiveDirectoryUseDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaActiveDirectoryNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => null);
            var connectorUcmaActiveDirectorySearchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => null);
            // The only string key in this reader whose missing-key fallback is an empty string
            // rather than null, so the model receives a non-null domain when the key is absent
            // outside Default mode.
            var connectorUcmaActiveDirectoryDefaultDomain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => "");
            var connectorUcmaLocalPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => null);
            var connectorUcmaLocalServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                () => null);
            var connectorGroupChatLoggingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaDebugEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaNoSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.security.disabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            // Lifted negation of a bool?: "true" in the file gives false, "false" gives true, and
            // a missing key (null outside Default mode) stays null rather than becoming true.
            var connectorSipEncryptionEnabled = !connectorUcmaNoSecurityEnabled;
            var connectorSipAuthenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?) Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => (SipAuthenticationProtocol?) null);
            var connectorUcmaActiveDirectoryGroupMembershipEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var connectorUcmaActiveDirectoryGroupMembershipName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                () => null);

            // The encryption flag is passed, not the raw security-disabled value. The
            // group-membership values come before the local repository and hostname, unlike the
            // read order.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                connectorUcmaAutoProvisioningEnabled,
                connectorUcmaAutoProvisioningApplicationId,
                connectorUcmaServerVersion,
                connectorUcmaServerName,
                connectorUcmaServerPort,
                connectorUcmaListenPort,
                connectorUcmaCertificate,
                connectorUcmaGroupChatAutoProvisionEnabled,
                connectorUcmaGroupChatLookupServerAddress,
                connectorUcmaActiveDirectoryAutoDiscoverEnabled,
                connectorUcmaActiveDirectoryForestName,
                connectorUcmaActiveDirectoryServerName,
                connectorUcmaActiveDirectoryUseDefaultPort,
                connectorUcmaActiveDirectoryPort,
                connectorUcmaActiveDirectoryUseDefaultNamingContext,
                connectorUcmaActiveDirectoryNamingContext,
                connectorUcmaActiveDirectorySearchFilter,
                connectorUcmaActiveDirectoryDefaultDomain,
                connectorUcmaActiveDirectoryGroupMembershipEnabled,
                connectorUcmaActiveDirectoryGroupMembershipName,
                connectorUcmaLocalPreferencesRepository,
                connectorUcmaLocalServerHostname,
                connectorUcmaDebugEnabled,
                connectorSipEncryptionEnabled,
                connectorSipAuthenticationProtocol,
                connectorGroupChatLoggingEnabled);
            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Most keys default to null. The BlackBerry push mode and the three policy flags have
        /// non-null defaults, so those settings always carry a value when missing outside Default
        /// mode.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var mobileHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => null);
            var mobileSocketServerSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileIdentificationServiceSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileSessionServiceSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileSocketCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) null);
            var mobileIdentificationCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) null);
            var mobileProxyCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) null);
            var mobileProxyConfigurationLock = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileProxyAppTunnelLongPollingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.apptunnellongpollingenabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileSocketPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var mobileProxyUploadBaseLocation = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.fileserverbaseurl",
                v => v,
                () => null);
            var mobileIdentificationPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var mobileProxyHttpPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var mobileBlackBerry10Url = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb10.mdsurl",
                v => v,
                () => null);
            // Splits the value with ParseAsCollection and parses each item case-insensitively. A
            // single unknown item fails the whole key as BadFormat rather than being skipped.
            var mobilePlatforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true))
                    .ToList(),
                () => (System.Collections.Generic.List<MobileChatPlatformIdentifier>) null);
            var mobileApplePushServiceCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)null);
            var mobileApplePushServiceHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => null);
            var mobileApplePushServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            // A non-nullable enum: a missing key yields Bes outside Default mode, so this setting
            // is never null in the model.
            var mobileBlackBerryPushMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb10.pushmode",
                v => (BlackBerryPushConnectionType) Enum.Parse(typeof(BlackBerryPushConnectionType), v, true),
                () => BlackBerryPushConnectionType.Bes);
            var mobileGooglePushServiceUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.gcm.url",
                v => v,
                () => null);
            var mobileDatabasePoolingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            // This key is listed in SensitiveSettingKeys, so the connection string is masked in
            // the verbose load log.
            var mobileDatabasePoolingConnectionString = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => null);
            var mobileSessionTimeoutEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var mobileSessionTimeoutInSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => (int?) int.Parse(v),
                () => (int?) null);
            // Unlike the other bool keys, these three policy flags fall back to true, not null,
            // when missing outside Default mode.
            var mobileCopyPasteDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)true);
            var mobileNotificationConversationInformationDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)true);
            var mobileNotificationMessagePreviewDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)true);
            

            // The message-preview flag is passed before the conversation-information flag, the
            // reverse of the order in which they were read. Both are bool?, so a swap would still
            // compile.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                mobileHostname,
                mobileSocketPort,
                mobileProxyUploadBaseLocation,
                mobileIdentificationPort,
                mobileProxyHttpPort,
                mobileSocketServerSecurityEnabled,
                mobileSocketCertificate,
                mobileIdentificationServiceSecurityEnabled,
                mobileIdentificationCertificate,
                mobileProxyConfigurationLock,
                mobileSessionServiceSecurityEnabled,
                mobileProxyCertificate,
                mobileBlackBerry10Url,
                mobilePlatforms,
                mobileApplePushServiceCertificate,
                mobileApplePushServiceHostname,
                mobileApplePushServicePort,
                mobileProxyAppTunnelLongPollingEnabled,
                mobileBlackBerryPushMode,
                mobileGooglePushServiceUrl,
                mobileDatabasePoolingEnabled,
                mobileDatabasePoolingConnectionString,
                mobileSessionTimeoutEnabled,
                mobileSessionTimeoutInSeconds,
                mobileCopyPasteDisabled,
                mobileNotificationMessagePreviewDisabled,
                mobileNotificationConversationInformationDisabled);
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Three keys, all with null defaults. The authorized-host list is read only here and not
        /// by any other Load method.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var sharePointPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var sharePointCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria)null);
            // Passes ParseAsCollection as a method group, so T is that method's return type and
            // the null default has to be convertible to it.
            var sharePointAuthorizedHosts = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.authentication.authorizedhosts",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => null);
            var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(sharePointPort, sharePointCertificate, sharePointAuthorizedHosts);
            return sharePointFeatureConfiguration;
        }

        /// <summary>
        /// The URL rewrite rules come from ParseAsDictionary. A value it cannot parse fails the
        /// read as BadFormat rather than falling back to null.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var addInsUrlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => null);
            return new AddInsConfiguration(addInsEnabled, addInsUrlRewriteRules);
        }

        /// <summary>
        /// Mixes "gcwa." keys with several "global." session and private API keys, all with null
        /// defaults. Theme and view are the only enums in this reader parsed with case-sensitive
        /// matching.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var webClientAuthenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.authenticationmethod",
                v => (WebAuthenticationMethod?) Enum.Parse(typeof(WebAuthenticationMethod), v, true),
                () => (WebAuthenticationMethod?) null);
            var webClientGroupSizePresenceThreshold = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.groupsizepresencethreshhold",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var webClientExampleUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.exampleusername",
                v => v,
                () => null);
            var webClientSavePreferencesIntervalInSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.saveprefsinterval.seconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var webClientServiceSessionLongPollingInSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.longpoll.seconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var webClientDefaultUserId = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.defaultusername",
                v => v,
                () => null);
            var webClientUseSsoMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.usesso",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var webClientHelpUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.helpurl",
                v => v,
                () => null);
            var webClientHomeUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.homeurl",
                v => v,
                () => null);
            var webClientProductName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.productname",
                v => v,
                () => null);
            var webClientPlatformName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.platformname",
                v => v,
                () => null);
            var webClientHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.https",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var webClientPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.port",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var webClientCertificate = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => (CertificateSearchCriteria) null);
            var webClientThreadingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enablethreading",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var webClientProfilePicturesEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableprofilepictures",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var webClientVersionSwitchingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableversionswitching",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var webClientSessionTimeoutInSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.timeout.seconds",
                v => (int?) int.Parse(v),
                () => (int?) null);
            var welcomeMessageText = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagetext",
                v => v,
                () => null);
            var welcomeMessageLink = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagelink",
                v => v,
                () => null);
            // ignoreCase is false here, so a value that differs from a member name only in letter
            // case throws and is reported as BadFormat.
            var theme = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.theme",
                v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false),
                () => (WebClientTheme?)null);
            var view = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.view",
                v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false),
                () => (WebClientView?)null);
            var useIdleTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.logoutwhenidle",
                v => (bool?) bool.Parse(v),
                () => (bool?) null);
            var idleTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.idletimeout",
                v => (int?) int.Parse(v),
                () => (int?) null);
            
            // Values are passed by position, in the constructor's parameter order. Several
            // neighbouring arguments share the same type (string, int? or bool?), so a swap would
            // not be caught by the compiler.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                webClientAuthenticationMethod,
                webClientGroupSizePresenceThreshold,
                webClientExampleUsername,
                webClientSavePreferencesIntervalInSeconds,
                webClientServiceSessionLongPollingInSeconds,
                webClientDefaultUserId,
                webClientUseSsoMethod,
                webClientHelpUrl,
                webClientHomeUrl,
                webClientProductName,
                webClientPlatformName,
                webClientHttps,
                webClientPort,
                webClientCertificate,
                webClientThreadingEnabled,
                webClientProfilePicturesEnabled,
                webClientVersionSwitchingEnabled,
                webClientSessionTimeoutInSeconds,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                useIdleTimeout,
                idleTimeout);
            return webClientFeatureConfiguration;
        }
    }
}
