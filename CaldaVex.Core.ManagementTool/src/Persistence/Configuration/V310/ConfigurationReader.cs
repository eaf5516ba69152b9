/*
 * Reads a version 3.10 staging configuration file from a configuration environment and turns its
 * flat key/value settings into a ConfigurationBundle of seven typed sections. ReadAsync first runs
 * the private CanRead check, which requires the file to exist and, in any read mode other than
 * Default, to open and to declare exactly version "3.10". It then reopens the file through the
 * injected factory and passes the resulting staging reader to one Load method per section. Each
 * Load method pulls its keys one at a time through GetSettingsValue, which converts the raw string
 * and, outside Default mode, substitutes a per-key default for a missing key. Failures reach
 * callers as a DataReadException carrying a failure reason, or as an ArgumentException when the
 * environment is rejected up front.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model;
using CertificateSearchCriteria = CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model.CertificateSearchCriteria;
using LoggingLevel = CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model.LoggingLevel;
using UcmaServerVersion = CaldaVex.Core.ManagementTool.Persistence.Configuration.V310.Model.UcmaServerVersion;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V310
{
    /// <summary>
    /// Default reader for management tool configuration <code>ManagementConfiguration</code>.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        private const string OperationName = "Read configuration v3.10";
        /// <summary>
        /// Compared ordinally in CanRead, so only this exact text matches; "3.1" or "3.10 " with a
        /// trailing space is rejected.
        /// </summary>
        private const string Version = "3.10";
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// One shared successful status, built only from the static description, is returned for
        /// every readable environment by every instance.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an opened stream into a staging reader; CanRead and ReadAsync each call it on a
        /// fresh stream of their own.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Switches two behaviours at once: Default skips the open-and-version check in CanRead but
        /// makes every missing key fatal, while any other mode checks the version and lets missing
        /// keys fall back to their per-key defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Passed unchanged to the environment for the existence check and for opening; it is
        /// resolved to an absolute path only for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Arguments are stored without checks. A null factory fails only at the first call that
        /// needs it; in ReadAsync that NullReferenceException is wrapped as a BadFormat read error.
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
        /// Uses the relative name "staging.config", so where the file is found depends on how the
        /// environment resolves relative paths.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            :this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        #region Implementation of IReader<IConfigurationEnvironment,ConfigurationBundle>

        /// <summary>
        /// Runs the check synchronously and wraps the status in a completed task, so any exception
        /// CanRead lets through is thrown by this call itself rather than stored in the returned
        /// task.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return
                Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// Also synchronous despite returning a Task: every setting is read before the method
        /// returns, and failures are thrown directly to the caller.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The check is repeated even if the caller already used IsReadableAsync, so outside
            // Default mode the file is opened once here and once more below. This call sits
            // outside the try block, so exceptions it lets through are not wrapped.
            var readableStatus = CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // Each rejection CanRead builds carries a single reason, so the joined text names
                // the one check that failed.
                var message = 
                    "The environment cannot be read by this reader due to '" + 
                    string.Join(",", readableStatus.RejectedOperations) + 
                    "'";

                // An ArgumentException rather than a DataReadException, so callers handling read
                // errors must expect both kinds.
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves against the process current directory and can throw
                // for a malformed path; being inside the try, such an error would reach the caller
                // as a BadFormat read error.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.", 
                    Version,
                    Path.GetFullPath(stagingConfigFilePath));

                // Initialise the staging configuration file reader
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, before any setting is
                // read, so the loads below rely on the staging reader working without it.
                using (var stream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stream);
                }

                // Read general configuration
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                // Sections load one after another and keys are read in order within each, so the
                // first unparsable key, or in Default mode the first missing one, aborts the whole
                // read and no partial bundle is returned.
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);
                

                // Argument order here differs from load order: the Foundation API section comes
                // first and the general section second.
                var configurationBundle = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    sharePointFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);
                // Task.FromResult gives an already completed task; all file access has finished by
                // this point.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configurationBundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrowing unchanged keeps the reason set deeper down, such as MissingData from
                // GetSettingsValue in Default mode or BadFormat from a failed conversion, instead
                // of collapsing it into the wrapper below.
                throw;
            }
            catch (Exception ex)
            {
                // Every other exception, including ones from opening the stream or building the
                // staging reader, is reported as BadFormat with the original kept as the inner
                // exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion

        #region Overrides of Object

        public override string ToString()
        {
            // Produces "[Configuration Reader: Version='3.10']" for every instance, whatever its
            // path or mode.
            return string.Format("[Configuration Reader: Version='{0}']", Version);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs its checks in order and returns a status holding one rejection for the first that
        /// fails, or the shared successful status when all pass.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Checked in every mode, so even Default rejects an environment whose staging file is
            // absent.
            if (!environment.FileExists(stagingConfigFilePath))
            {
                var failureReason = 
                    "Determined that environment cannot be read as no staging configuration file exists at '" +
                    PathResolver.TryGetAbsolutePath(stagingConfigFilePath) + "'.";
                return new ReadableStatus(
                    new ReadOperationRejection(
                        ReadOperationDescription,
                        failureReason));
            }

            // In Default mode readability means only that the file exists; a file of another
            // version passes here, and any mismatch surfaces later as missing-key or conversion
            // errors during ReadAsync.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            // Check configuration is readable
            IStagingConfigFileReader stagingConfigFileReader;
            // Only DataReadException becomes a rejection, with the cause kept; any other exception
            // from opening or parsing propagates out of CanRead and so out of both public methods.
            try
            {
                using (var stream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> cause)
            {
                var failureReason =
                    "Determined that environment cannot be read as the configuration file at '" +
                    PathResolver.TryGetAbsolutePath(stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(
                    new ReadOperationRejectionWithError(
                        ReadOperationDescription,
                        failureReason, cause));
            }

            // Check file configuration matches our version
            var configurationVersion = stagingConfigFileReader.GetVersion();

            // Ordinarily I'd suggest we use something other than ordinal comparison, however, as the serialiser
            // is using this value to determine which model to populate (and if we're coming through from this
            // request we've already turned our model to string) we want to be sure we're comparing explicitly.
            // If the version number is not set explicitly the serialiser will simply not create any object.
            var acceptibleVersion =
                string.Equals(configurationVersion, Version, StringComparison.Ordinal);

            // Worked cases: a file declaring "3.10" is accepted; "3.1", "3.10.0", an empty string
            // or a null version is rejected, the last two being shown as "<empty>" in the reason.
            if (!acceptibleVersion)
            {
                var failureReason =
                        "Determined that environment cannot be read as the staging file configuration version '" +
                        (string.IsNullOrEmpty(configurationVersion) ? "<empty>" : configurationVersion) + "' does not match '" +
                        Version + "'.";
                return new ReadableStatus(
                    new ReadOperationRejection(
                        ReadOperationDescription,
                        failureReason));
            }

            // Logged only on the full check path; the Default-mode shortcut above returns without
            // this message.
            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
                Version);
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Fetches one key's raw string, converts it with conversionFunc, and returns the result.
        /// defaultFunc is used only when the key is missing outside Default mode; every other fetch
        /// failure and every conversion failure ends in an exception.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string versionString;
            try
            {
                // Fetching is kept apart from conversion so that errors raised by the staging
                // reader keep their own failure reason, while conversion errors below always
                // become BadFormat.
                versionString = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> cause)
            {
                // If the setting is missing and we're in recover, then presume its not applicable.
                if (configurationReadMode != ConfigurationReadMode.Default && cause.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    // The default is built lazily, only on this path. It is logged at Error level
                    // so that a recovered read still leaves a trace of each missing key and the
                    // value used in its place.
                    var defaultValue = defaultFunc();
                    Logger.Error(
                        "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                        settingsKey, 
                        defaultValue == null ? "<null>" : defaultValue.ToString());

                    return defaultValue;
                }

                // In Default mode, or for any failure reason other than MissingData, the exception
                // leaves unchanged and ReadAsync passes it on as it is.
                throw;
            }

            try
            {
                // Trace: "foundationapi.service.port" holding "8443" yields int? 8443; holding
                // "84x3", int.Parse throws FormatException, which becomes BadFormat below with a
                // message quoting both the value and the key.
                var value = conversionFunc(versionString);
                Logger.Verbose(
                    "Loaded configuration key '{0}' from settings.", 
                    settingsKey
                    );
                return value;
            }
            catch (Exception ex)
            {
                // Catches any exception from the conversion, including those int.Parse or
                // bool.Parse throw for a null string, and reports it as BadFormat with the
                // original as inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + versionString + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.",ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Every default here is null, so in a non-Default mode each missing Foundation API key
        /// simply leaves its property null.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The identity conversion returns the stored string as is, with no trimming or
            // validation; the encryption key below is handled the same way.
            var superuser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum.Parse with ignoreCase true accepts any letter case. It also accepts a numeric
            // string and returns that number as the enum even when no member has that value.
            var authenticationMode = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => null);
            var port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?)int.Parse(v), () => null);
            // No certificate is looked up here; the stored text is only wrapped in criteria asking
            // for a thumbprint search in the LocalMachine personal (My) store.
            var certificateThumbprint =
                GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            // bool.Parse accepts only "true" or "false" in any case, with surrounding whitespace;
            // "1" or "yes" fails as BadFormat.
            var https = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?)bool.Parse(v), () => null);
            var encryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);


            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                superuser,
                authenticationMode,
                port,
                certificateThumbprint,
                https,
                encryptionKey);

            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Reads logging and global service limits; as in the other sections, every missing key
        /// defaults to null outside Default mode.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loggingFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => (string) null);
            var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => null);
            // int.Parse uses the current culture and rejects values outside the Int32 range, so
            // "3000000000" throws OverflowException, which is reported as BadFormat like any
            // format error.
            var globalServicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?)int.Parse(v), () => null);
            var filetransferDownloadMaxConcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?)int.Parse(v), () => null);
            var filetransferUploadMaxConcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?)int.Parse(v), () => null);
            // Kept in the unit the key names, kilobytes; no scaling happens here.
            var globalFileTransferUploadMaxSizeKb = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?)int.Parse(v), () => null);
            var disableim = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => (bool?)bool.Parse(v), () => null);
            var composingState = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?)bool.Parse(v), () => null);
            var globalMessageMaxLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?)int.Parse(v), () => null);
            var globalStoryMaxLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?)int.Parse(v), () => null);
            // Kept as the raw stored string, unvalidated.
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);
            
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                loggingFileLocation,
                globalServicePort,
                filetransferDownloadMaxConcurrent,
                filetransferUploadMaxConcurrent,
                globalFileTransferUploadMaxSizeKb,
                disableim,
                composingState,
                globalMessageMaxLength,
                globalStoryMaxLength,
                licenseToken
                );
            
            return generalConfiguration;
        }

        /// <summary>
        /// Reads connection, group chat, directory and debug settings for the UCMA section; read
        /// order differs from constructor order, so follow the names when adding a key.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var autoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?)Boolean.Parse(v), () => null);
            var autoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            // Case-insensitive like the other UCMA enum keys, so the stored text may differ in
            // case from the member name.
            var serverVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => null);
            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?)int.Parse(v), () => null);
            var listenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?)int.Parse(v), () => null);
            // Wrapped in the same LocalMachine, My-store thumbprint criteria as the other
            // certificate keys; the lookup happens elsewhere.
            var certificateThumbprint = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);

            var groupChatAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?)Boolean.Parse(v), () => null);
            var groupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);

            var activeDirectoryAutoDiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?)Boolean.Parse(v), () => null);
            var activeDirectoryForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            var activeDirectoryServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var activeDirectoryUseDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?)Boolean.Parse(v), () => null);
            var activeDirectoryPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?)int.Parse(v), () => null);
            var activeDirectoryUseDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?)Boolean.Parse(v), () => null);
            var activeDirectoryNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            var activeDirectorySearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // The only string key with a non-null default: in a non-Default mode a missing default
            // domain becomes an empty string, not null.
            var activeDirectoryDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);

            var localPreferencesRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);

            var groupChatLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?)Boolean.Parse(v), () => null);

            var debugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?)Boolean.Parse(v), () => null);
            var disableSipSecurity = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?)Boolean.Parse(v), () => null);
            // The file stores a disable flag while the section takes an enable flag, so the value
            // is inverted: null stays null, true becomes false, false becomes true.
            var enableUcmaSecurity = disableSipSecurity == null ? null : (bool?)!disableSipSecurity;
            // Parsed case-insensitively into SipAuthenticationProtocol and passed through
            // unchanged.
            var sipAuthenticationProtocolOnlyForDebugOnly = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => null);
            var activeDirectoryGroupMembershipEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => (bool?)Boolean.Parse(v), () => null);
            var activeDirectoryGroupMembershipName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => null);
            
            // Directory group membership values are passed before the local preferences repository
            // and debug values, unlike the read order above.
            var ucmaConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateThumbprint,
                groupChatAutoProvision,
                groupChatLookupServerAddress,
                activeDirectoryAutoDiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                activeDirectoryGroupMembershipEnabled,
                activeDirectoryGroupMembershipName,
                localPreferencesRepository,
                debugEnabled,
                enableUcmaSecurity,
                sipAuthenticationProtocolOnlyForDebugOnly,
                groupChatLoggingEnabled
                );

            return ucmaConfiguration;
        }

        /// <summary>
        /// Reads mobile chat hosting, security, push and pooling settings; one key here has a
        /// non-null default.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var mobileHostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            var mobilePort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => (int?)int.Parse(v), () => null);
            var fileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            
            var webservicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => (int?)int.Parse(v), () => null);
            var fileserverPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => (int?)int.Parse(v), () => null);
            var securityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => (bool?)Boolean.Parse(v), () => null);
            var certificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var bb10Mds = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);
            // The raw value is split by ParseAsCollection and each entry parsed
            // case-insensitively; a single unknown entry fails the whole key as BadFormat, and no
            // partial list is kept.
            var platforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => (List<MobileChatPlatformIdentifier>)StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);
            var certificateApnsThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var apsHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => null);
            // Not nullable: in a non-Default mode a missing push mode becomes Bes rather than
            // null, and in Default mode it is fatal like any other key.
            var bbPushMode = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);
            var gcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null);
            var poolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => (bool?)Boolean.Parse(v), () => null);
            var poolingConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);
            var sessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => (bool?)Boolean.Parse(v), () => null);
            // Int32.Parse is the same method as int.Parse, so range and format rules match the
            // other integer keys.
            var sessionExpirationTimeoutIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => (int?)Int32.Parse(v), () => null);
            



            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                mobileHostname,
                mobilePort,
                fileServerBaseUrl,
                webservicePort,
                fileserverPort,
                securityEnabled,
                certificateThumbprint,
                bb10Mds,
                platforms,
                certificateApnsThumbprint,
                apsHostname,
                apsPort,
                bbPushMode,
                gcmUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutIntervalSeconds
                );
            
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads the SharePoint web service port, its certificate criteria and the list of
        /// authorized hosts.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var webservicePort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => (int?)int.Parse(v), () => null);
            var webserviceCertificateThumbprint =
                GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);

            // The method group passes ParseAsCollection's result straight through, with no
            // per-entry conversion as in the platforms key.
            var authenticationAuthorizedHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);
            
            var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(
                webservicePort,
                webserviceCertificateThumbprint,
                authenticationAuthorizedHosts
                );

            return sharePointFeatureConfiguration;
        }

        /// <summary>
        /// Reads only two keys; the rewrite rules stay in whatever shape ParseAsDictionary returns.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addinsEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)Boolean.Parse(v), () => null);
            // A value ParseAsDictionary cannot handle throws, which GetSettingsValue reports as
            // BadFormat.
            var addinsProxyMapping = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            return new AddInsConfiguration(addinsEnabled, addinsProxyMapping);
        }

        /// <summary>
        /// Mixes "gcwa." keys with global session and private API keys, so a key's prefix does not
        /// decide which section it lands in.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => null);
            var groupSizePresenceThreshold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => (int?)int.Parse(v), () => null);
            var exampleUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            var savePrefsIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => (int?)int.Parse(v), () => null);
            // Although under the global prefix, this value goes into the web client section.
            var longpollIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => (int?)int.Parse(v), () => null);
            var defaultUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            var useSingleSignOn = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => (bool?)bool.Parse(v), () => null);
            var helpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            var homeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            var productName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            var platformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            var webServicePrimaryHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => (bool?)Boolean.Parse(v), () => null);
            // Int32.Parse here behaves exactly like int.Parse in the neighbouring keys.
            var webServicePrimaryPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => (int?)Int32.Parse(v), () => null);
            var webServicePrimaryCertificateThumbprint =
                GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var webClientThreaded = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => (bool?)Boolean.Parse(v), () => null);
            var webClientDisplayPictures = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => (bool?)Boolean.Parse(v), () => null);
            var webClientVersionSwitching = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => (bool?)Boolean.Parse(v), () => null);
            var webSessionTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => (int?)Int32.Parse(v), () => null);
            var welcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            var welcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // ignoreCase is false, unlike the other enum keys, so a value that differs from a
            // member name only in letter case fails as BadFormat.
            var webTheme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => null);
            // Also case-sensitive, with the same rule as the theme key above.
            var webClientView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => null);
            var idleTimeoutEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => (bool?)bool.Parse(v), () => null);
            // Read independently of the idle logout flag; nothing here ties the two together.
            var idleTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => (int?)int.Parse(v), () => null);

            // Argument order follows the read order above, so a new key must be added in the same
            // position in both places.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshold,
                exampleUsername,
                savePrefsIntervalSeconds,
                longpollIntervalSeconds,
                defaultUsername,
                useSingleSignOn,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                webServicePrimaryHttps,
                webServicePrimaryPort,
                webServicePrimaryCertificateThumbprint,
                webClientThreaded,
                webClientDisplayPictures,
                webClientVersionSwitching,
                webSessionTimeoutSeconds,
                welcomeMessageText,
                welcomeMessageLink,
                webTheme,
                webClientView,
                idleTimeoutEnabled,
                idleTimeoutSeconds
                );

            return webClientFeatureConfiguration;
        }

        #endregion
    }
}
