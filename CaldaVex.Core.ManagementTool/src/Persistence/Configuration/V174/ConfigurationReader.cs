/*
 * Reads version 17.4 configuration from a staging file reached through an
 * IConfigurationEnvironment and builds a ConfigurationBundle with six feature sections.
 * IsReadableAsync and ReadAsync both go through CanRead. CanRead checks that the file exists and,
 * outside ConfigurationReadMode.Default, also opens the file and requires its reported version to
 * equal "17.4". ReadAsync then gets a staging reader from the injected factory and runs one Load
 * method per section, and each Load method pulls its keys through GetSettingsValue.
 * GetSettingsValue uses the read mode to decide, key by key, whether a missing value is fatal or
 * replaced by a default, and it turns every conversion failure into a BadFormat error.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V174.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V174
{
    /// <summary>
    /// Reads the CaldaVex configuration for version 17.4 from the file system into a <see cref="ConfigurationBundle"/>.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Used only to build the shared description below, so every status, rejection and result
        /// from this reader carries the same operation name.
        /// </summary>
        private const string OperationName = "Read configuration v17.4";

        /// <summary>
        /// Static and shared by all instances; it is attached to rejections, to successful statuses
        /// and to the ReadResult produced in ReadAsync.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription(OperationName);

        /// <summary>
        /// A single status instance that CanRead returns for every successful check, instead of
        /// building a new one on each call.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an opened stream into an IStagingConfigFileReader; CanRead uses it for the version
        /// check and ReadAsync uses it for the actual read.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Drives two decisions. With Default, CanRead skips opening the file and checking its
        /// version, and GetSettingsValue rethrows every read failure. With any other value, the
        /// version must match and keys reported missing fall back to per-key defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Defines the configuration file location for this version.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// No argument checks are made here, so problems with these values only show up when
        /// CanRead or ReadAsync first uses them.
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
        /// Uses the relative path "staging.config". The IConfigurationEnvironment decides how it is
        /// resolved, while the log line in ReadAsync resolves it against the process's current
        /// directory through Path.GetFullPath.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode) : this(
            configFileReaderFactory,
            configurationReadMode,
            "staging.config")
        {
        }

        /// <summary>
        /// CanRead runs synchronously on the calling thread and its status is wrapped in a
        /// completed task. An exception thrown by CanRead, for example by the environment's
        /// FileExists, reaches the caller directly instead of being placed in the task.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// This is not an async method, so the ArgumentException and any DataReadException below
        /// are thrown from the call itself instead of faulting the returned task. In non-Default
        /// mode the staging file is opened twice: once by CanRead to check the version and again
        /// here to read the settings.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // First, ensure that we can read the configuration
            var canReadConfiguration = CanRead(environment);
            // Readability is checked again even if the caller already asked IsReadableAsync, so a
            // file that disappeared or changed version in between is refused here. CanRead is
            // called outside the try block, so its exceptions are not rewrapped below.
            if (!canReadConfiguration.IsReadable)
            {
                // The rejected operations are joined with commas, so the message text depends on
                // each rejection's ToString output.
                var errorMessage =
                    $"The environment cannot be read by this reader due to '{string.Join(",", canReadConfiguration.RejectedOperations)}'";
                // Thrown before the try block, so the handler below does not wrap it into a
                // BadFormat DataReadException.
                throw new ArgumentException(errorMessage);
            }

            try
            {
                // Path.GetFullPath resolves the relative path against the process's current
                // directory; any exception it throws is caught below and reported as BadFormat.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.",
                    "17.4",
                    Path.GetFullPath(stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, so the reader handed back
                // has to serve every later GetSettingValue call without the stream.
                using (var stagingConfigStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigStream);
                }

                // Sections load in this order and each key is read in turn, so the first key that
                // fails aborts the whole read and nothing partial is returned. The load order
                // differs from the constructor's argument order below.
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);

                // Arguments are positional; the foundation API section comes first here even
                // though it is loaded second.
                var configurationBundle = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);
                // Returned as an already completed task; the ReadResult carries the shared
                // operation description.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    configurationBundle,
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures that are already classified keep their original reason and stack trace.
                // Examples are a MissingData error rethrown by GetSettingsValue in Default mode,
                // or a BadFormat conversion error.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, such as one raised while opening the stream or inside the
                // factory, is reported as BadFormat with the original kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Identifies the reader by version only, so two instances with different file paths or
        /// modes print the same text.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='17.4']";
        }

        /// <summary>
        /// Checks run cheapest first: existence, then mode, then opening the file and reading its
        /// version. Returning a ReadableStatus instead of throwing lets IsReadableAsync report a
        /// rejection as data.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // A missing file is a rejection in every mode, including Default.
            if (!environment.FileExists(stagingConfigFilePath))
            {
                var errorMessage =
                    $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, errorMessage));
            }

            // In Default mode, existence alone is enough. The version in the file is never read,
            // so a file of another version passes this check.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            // Declared outside the try so the version check can use it after the stream has been
            // disposed.
            IStagingConfigFileReader stagingConfigFileReader;
            try
            {
                // Only DataReadException becomes a rejection. Any other exception from opening the
                // file or building the reader propagates unchanged to the caller of
                // IsReadableAsync or ReadAsync.
                using (var stagingConfigStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                // The caught exception is kept on the rejection so its cause is not lost.
                var error =
                    $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(
                    ReadOperationDescription,
                    error,
                    dataReadException));
            }

            // The comparison is ordinal and exact: "17.4" matches, while "17.40", " 17.4" or
            // "v17.4" are rejected. A null or empty version appears as <empty> in the message.
            var configurationFileVersion = stagingConfigFileReader.GetVersion();
            if (!string.Equals(configurationFileVersion, "17.4", StringComparison.Ordinal))
            {
                // Incompatible configuration
                var errorMessage =
                    $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(configurationFileVersion) ? "<empty>" : configurationFileVersion)}' does not match '17.4'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, errorMessage));
            }

            // Logged only on the full version-check path; the Default-mode early return writes no
            // log line.
            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
                "17.4");

            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one key and converts it. T is inferred from conversionFunc, which is why callers
        /// cast results to types such as int? or bool?: the cast makes T nullable, so the () =&gt;
        /// null default compiles and an absent value can be represented. Only the read step follows
        /// the missing-key policy; conversion errors are always fatal.
        /// </summary>
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc)
        {
            string settingValue;
            try
            {
                // If the reader returns null instead of throwing, that null goes to
                // conversionFunc. Identity conversions then yield null, while int.Parse,
                // bool.Parse and Enum.Parse throw and the key is reported as BadFormat.
                settingValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // Falls back to the default only when both conditions hold: the mode is not
                // Default and the reason is MissingData. A key that exists but cannot be read for
                // another reason is rethrown in every mode, and in Default mode even a missing key
                // is fatal.
                if (configurationReadMode == ConfigurationReadMode.Default || e.FailureReason !=
                    ReadConfigurationFailureReason.MissingData)
                {
                    // Rethrown unchanged, so ReadAsync's first handler passes it through with its
                    // original reason.
                    throw;
                }

                // defaultFunc is invoked only here, so a default is built lazily and only for a
                // missing key.
                var defaultValue = defaultFunc();
                // Logged as an error even though reading continues, so each missing key in a
                // lenient read leaves one log entry; a null default prints as <null>.
                Logger.Error(
                    "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey,
                    defaultValue?.ToString() ?? "<null>");

                return defaultValue;
            }

            try
            {
                // For example, a value "8080" converted by int.Parse becomes 8080 and surrounding
                // whitespace is tolerated. A value of "80.5" or "" throws, and the handler below
                // reports it as BadFormat.
                var value = conversionFunc(settingValue);
                // Only the key name is logged on success, not the converted value.
                Logger.Verbose(
                    "Loaded configuration key '{0}' from settings.",
                    settingsKey);

                return value;
            }
            catch (Exception e)
            {
                // If conversion fails, it doesnt matter whether we're in default mode we should just throw
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{settingValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads six foundation API keys. Every default is null, so in a lenient read a missing key
        /// leaves that property unset.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var superuser = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => null);

            // Enum.Parse is called with ignoreCase true, so a value that differs from a member
            // name only in letter case still parses. A numeric string also parses, even when it
            // matches no defined member.
            var foundationApiAuthenticationMethodValue = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?) Enum.Parse(
                    typeof(FoundationApiAuthenticationMethod),
                    v,
                    true),
                () => null);

            // Any int is accepted, including 0, negative numbers and values above 65535, since no
            // port range is enforced here. A value such as "99999999999" overflows int and becomes
            // a BadFormat error.
            var foundationApiPort = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => (int?) int.Parse(v),
                () => null);

            // Only wraps the text as a thumbprint search in the LocalMachine personal (My) store;
            // no certificate store is opened in this method.
            var foundationApiCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);

            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. Values such as "1", "yes" or "" throw, and the whole read fails with
            // BadFormat.
            var foundationApiUseHttps = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                v => (bool?) bool.Parse(v),
                () => null);

            // Kept as raw text with no conversion.
            var foundationApiEncryptionKey = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                () => null);
                
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                superuser,
                foundationApiAuthenticationMethodValue,
                foundationApiPort,
                foundationApiCertificateSearchCriteria,
                foundationApiUseHttps,
                foundationApiEncryptionKey);
            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Reads the general settings: logging, service port, messaging and file-transfer limits,
        /// license token and HTTP proxy. All defaults are null.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Typed as string explicitly; with v => v and () => null, T would be inferred as
            // string anyway.
            string logFileLocation = GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => null);

            var loggingLevelValue = GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel?) Enum.Parse(
                    typeof(LoggingLevel),
                    v,
                    true),
                () => null);

            var globalServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => (int?) int.Parse(v),
                () => null);

            var globalMessageComposingStateEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => (bool?) bool.Parse(v),
                () => null);

            // ParseAsCollection splits the raw value, and each element is parsed
            // case-insensitively, so one unknown element fails the whole key. ToList builds the
            // list inside GetSettingsValue's try, so element errors are caught there as BadFormat
            // instead of surfacing later when the list is enumerated.
            var globalMessageSupportedModalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.supportedmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p => (SupportedModalitiesIdentifier)Enum.Parse(
                        typeof(SupportedModalitiesIdentifier),
                        p,
                        true))
                    .ToList(),
                () => null);
            // Parsed the same way as the supported list, into the same
            // SupportedModalitiesIdentifier type.
            var globalMessageOptionalModalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.optionalmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p => (SupportedModalitiesIdentifier)Enum.Parse(
                        typeof(SupportedModalitiesIdentifier),
                        p,
                        true))
                    .ToList(),
                () => null);

            // Counts go through int.Parse only, so zero or negative numbers are accepted without
            // range checks.
            var globalMaxConcurrentFileDownloads = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => (int?) int.Parse(v),
                () => null);
            var globalMaxConcurrentFileUploads = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => (int?) int.Parse(v),
                () => null);

            var globalMessageMaximumLength = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => (int?) int.Parse(v),
                () => null);
            var globalStoryMaximumLength = GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => (int?) int.Parse(v),
                () => null);
            // The number is stored as parsed; no unit conversion is applied here.
            var globalFileUploadMaximumFileSizeKb = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => (int?) int.Parse(v),
                () => null);
            
            // Kept as raw text with no conversion.
            var globalLicenseToken = GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                () => null);

            var globalHttpProxyEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var globalHttpProxyUseSystemDefault = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.usesystemdefault",
                v => (bool?) bool.Parse(v),
                () => null);
            var globalHttpProxyProxyAddress = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.proxyaddress",
                v => v,
                () => null);
            // ParseAsCollection is passed as a method group, so T is whatever it returns. The
            // default is null, which is why the constructor call applies ?.ToList() rather than
            // ToList().
            var globalHttpProxyBypassList = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => null);
            
            // Arguments are positional, and several neighbours share a type, such as the int?
            // limits and the bool? proxy flags, so a reordering would still compile. Keep this
            // order in step with the GeneralConfiguration constructor.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevelValue,
                logFileLocation,
                globalServicePort,
                globalMaxConcurrentFileDownloads,
                globalMaxConcurrentFileUploads,
                globalFileUploadMaximumFileSizeKb,
                globalMessageSupportedModalities,
                globalMessageOptionalModalities,
                globalMessageComposingStateEnabled,
                globalMessageMaximumLength,
                globalStoryMaximumLength,
                globalLicenseToken,
                globalHttpProxyEnabled,
                globalHttpProxyUseSystemDefault,
                globalHttpProxyProxyAddress,
                globalHttpProxyBypassList?.ToList());
            return generalConfiguration;
        }
        
        /// <summary>
        /// Reads the connector settings. Every lenient default is null except the default domain.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var brokerUcmaApplicationEndpointAutoProvisioningEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaApplicationEndpointApplicationId = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => null);
            // Parsed case-insensitively like the other enum keys; an unknown name fails as
            // BadFormat.
            var brokerUcmaApplicationEndpointServerVersion = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?) Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => null);
            var brokerUcmaApplicationEndpointServerName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => null);
            var brokerUcmaApplicationEndpointServerPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => (int?) int.Parse(v),
                () => null);
            var brokerUcmaApplicationEndpointListenPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => (int?) int.Parse(v),
                () => null);
            // Builds thumbprint search criteria for LocalMachine\My, as the other certificate keys
            // do.
            var brokerUcmaApplicationEndpointCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var brokerUcmaApplicationEndpointGroupChatAutoLookupProvisionEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaApplicationEndpointGroupChatLookupServerAddress = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => null);
            var brokerUcmaActiveDirectoryAutodiscover = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaActiveDirectoryForestName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => null);
            var brokerUcmaActiveDirectoryServerName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => null);
            // The use-default-port flag and the explicit port are read independently; nothing here
            // checks that they agree.
            var brokerUcmaActiveDirectoryUseDefaultPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaActiveDirectoryPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => (int?) int.Parse(v),
                () => null);
            // Kept as a plain int number of seconds, with no range check.
            var brokerUcmaActiveDirectoryTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.timeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            var brokerUcmaActiveDirectoryUseDefaultNamingContext = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaActiveDirectoryNamingContext = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => null);
            var brokerUcmaActiveDirectoryFilter = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => null);

            // The only key in this section whose lenient default is not null. A missing default
            // domain becomes string.Empty, which is indistinguishable from an empty value written
            // in the file.
            var brokerUcmaActiveDirectoryDefaultDomain = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => string.Empty);
            var brokerUcmaLocalPreferencesRepository = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => null);
            var brokerUcmaLocalServerHostName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                () => null);
            var brokerUcmaGroupChatSipMessageLoggingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaSecurityDebugEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaSecurityDebugTransportLayerSecurityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.security.disabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // The lifted ! operator on bool? maps true to false and false to true, and leaves null
            // as null. A missing disabled flag in a lenient read therefore yields a null enabled
            // flag, not true.
            var brokerUcmaSecurityDebugTransportLayerSecurityEnabled =
                !brokerUcmaSecurityDebugTransportLayerSecurityDisabled;
            var brokerUcmaSipAuthenticationProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?) Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => null);
            var brokerActiveDirectoryGroupMembershipValidationEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerActiveDirectoryGroupMembershipValidationName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                () => null);

            var brokerUcmaConversationHistorySavingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.savingenabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaConversationHistoryLoadingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.loadingenabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var brokerUcmaCustomPreferencesRepository = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.custompreferencesrepository",
                v => v,
                () => null);

            // Passes the derived enabled flag rather than the disabled value read from the file.
            // The 30 positional arguments must follow the UcmaAdaptorConfiguration constructor's
            // order.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                brokerUcmaApplicationEndpointAutoProvisioningEnabled,
                brokerUcmaApplicationEndpointApplicationId,
                brokerUcmaApplicationEndpointServerVersion,
                brokerUcmaApplicationEndpointServerName,
                brokerUcmaApplicationEndpointServerPort,
                brokerUcmaApplicationEndpointListenPort,
                brokerUcmaApplicationEndpointCertificateSearchCriteria,
                brokerUcmaApplicationEndpointGroupChatAutoLookupProvisionEnabled,
                brokerUcmaApplicationEndpointGroupChatLookupServerAddress,
                brokerUcmaActiveDirectoryAutodiscover,
                brokerUcmaActiveDirectoryForestName,
                brokerUcmaActiveDirectoryServerName,
                brokerUcmaActiveDirectoryUseDefaultPort,
                brokerUcmaActiveDirectoryPort,
                brokerUcmaActiveDirectoryTimeoutSeconds,
                brokerUcmaActiveDirectoryUseDefaultNamingContext,
                brokerUcmaActiveDirectoryNamingContext,
                brokerUcmaActiveDirectoryFilter,
                brokerUcmaActiveDirectoryDefaultDomain,
                brokerActiveDirectoryGroupMembershipValidationEnabled,
                brokerActiveDirectoryGroupMembershipValidationName,
                brokerUcmaLocalPreferencesRepository,
                brokerUcmaLocalServerHostName,
                brokerUcmaSecurityDebugEnabled,
                brokerUcmaSecurityDebugTransportLayerSecurityEnabled,
                brokerUcmaSipAuthenticationProtocol,
                brokerUcmaGroupChatSipMessageLoggingEnabled,
                brokerUcmaConversationHistorySavingEnabled,
                brokerUcmaConversationHistoryLoadingEnabled,
                brokerUcmaCustomPreferencesRepository);
            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Reads the mobile settings: host and ports, per-service security flags and certificates,
        /// push notification, pooling, session expiry and policy flags.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var mobileAuthenticationCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var mobileHostName = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => null);
            var mobileSocketServerSecurityEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobileIdentificationServiceSecurityEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobileSessionServiceSecurityEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobileSocketServerCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var mobileIdentificationServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var mobileSessionServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var mobileSessionServiceOverrideConfiguration = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobileSessionServiceLongPollingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.longpollingenabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // Like the other ports, any int is accepted with no range check.
            var mobileSocketServerPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => (int?) int.Parse(v),
                () => null);
            var mobileProxyExternalFileDownloadServiceBaseUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl",
                v => v,
                () => null);
            var mobileProxySessionServiceBaseUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.sessionservicebaseurl",
                v => v,
                () => null);
            var mobileIdentificationServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => (int?) int.Parse(v),
                () => null);
            var mobileSessionServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => (int?) int.Parse(v),
                () => null);
            // Each platform entry is parsed case-insensitively as MobileChatPlatformIdentifier.
            // ToList forces every entry inside GetSettingsValue's try, so one unknown entry fails
            // the key as BadFormat.
            var mobilePlatforms = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p =>
                        (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true))
                    .ToList(),
                () => null);
            var mobileApnsCertificateRevocationCheckDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // Holds search criteria built from the thumbprint, not the thumbprint string itself.
            var mobileAppleApnsCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var mobileAppleApnsHost = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => null);
            var mobileAppleApnsPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => (int?) int.Parse(v),
                () => null);
            var mobileAppleApnsEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobileGoogleFcmUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fcm.url",
                v => v,
                () => null);
            var mobilePoolingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var mobilePoolingConnectionString = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => null);
            var mobileExpireInactiveSessionsEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // A plain int number of seconds; zero or negative values pass unchanged.
            var mobileExpireInactiveSessionsTimeOutIntervalSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => (int?) int.Parse(v),
                () => null);

            // The three policy flags default to true rather than null, so a lenient read with
            // these keys missing turns each policy on. The bool? casts still make T nullable, even
            // though these defaults are never null.
            var policyCopyPasteDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => (bool?) bool.Parse(v),
                () => true);
            var policyNotificationConversationInfoDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => (bool?) bool.Parse(v),
                () => true);
            var policyNotificationPreviewDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?) bool.Parse(v),
                () => true);

            // The two notification policy flags are passed preview first, then conversation info,
            // the reverse of the order they were read in. Both are bool?, so only the
            // constructor's parameter order decides which is which.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                mobileHostName,
                mobileSocketServerPort,
                mobileProxyExternalFileDownloadServiceBaseUrl,
                mobileProxySessionServiceBaseUrl,
                mobileIdentificationServicePort,
                mobileSessionServicePort,
                mobileSocketServerSecurityEnabled,
                mobileSocketServerCertificateSearchCriteria,
                mobileIdentificationServiceSecurityEnabled,
                mobileIdentificationServiceCertificateSearchCriteria,
                mobileSessionServiceOverrideConfiguration,
                mobileSessionServiceSecurityEnabled,
                mobileSessionServiceCertificateSearchCriteria,
                mobileAuthenticationCertificateSearchCriteria,
                mobilePlatforms,
                mobileAppleApnsCertificateThumbprint,
                mobileAppleApnsHost,
                mobileAppleApnsPort,
                mobileApnsCertificateRevocationCheckDisabled,
                mobileAppleApnsEnabled,
                mobileSessionServiceLongPollingEnabled,
                mobileGoogleFcmUrl,
                mobilePoolingEnabled,
                mobilePoolingConnectionString,
                mobileExpireInactiveSessionsEnabled,
                mobileExpireInactiveSessionsTimeOutIntervalSeconds,
                policyCopyPasteDisabled,
                policyNotificationPreviewDisabled,
                policyNotificationConversationInfoDisabled);
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads the add-in settings: an enabled flag and URL rewrite rules. Both default to null
        /// in a lenient read.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // ParseAsDictionary is passed as a method group, so T is whatever it returns, and the
            // result goes to the constructor without further conversion.
            var urlRewriteRules = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => null);

            var addInsConfiguration = new AddInsConfiguration(addInsEnabled, urlRewriteRules);
            return addInsConfiguration;
        }

        /// <summary>
        /// Reads the web client settings. All defaults are null except mechanism selection, which
        /// defaults to false.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var webLongPollingSessionTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.longpolling.sessiontimeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            var webServiceSecurityEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.security.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var webServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.port",
                v => (int?) int.Parse(v),
                () => null);
            var webServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var webSessionInactivityTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            // Each entry is parsed case-insensitively as AuthenticationMechanism. ToList forces
            // every entry inside GetSettingsValue's try, so a bad entry fails the key as
            // BadFormat.
            var webAuthenticationMechanisms = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p =>
                        (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true))
                    .ToList(),
                () => null);
            // Parsed case-insensitively as a single WindowsAuthenticationProtocol value, not as a
            // list.
            var webAuthenticationWindowsProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol?) Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => null);
            var webAuthenticationHttpHeaderAuthenticationHeaderName = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                v => v,
                () => null);
            var webAuthenticationCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var webAuthenticationFailureRedirectUrl = GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                v => v,
                () => null);
            var webAuthenticationLogoffRedirectUrl = GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.logoff",
                v => v,
                () => null);
            // A lenient read treats this key, when missing, as false rather than unset.
            var webAuthenticationMechanismSelectionEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled",
                v => (bool?) bool.Parse(v),
                () => false);
            var webServiceBasePath = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.basepath",
                v => v,
                () => null);

            // The logoff redirect URL is passed before the failure redirect URL, the reverse of
            // the load order. Both are strings, so only the constructor's parameter order keeps
            // them apart.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                webLongPollingSessionTimeoutSeconds,
                webServiceSecurityEnabled,
                webServicePort,
                webServiceCertificateSearchCriteria,
                webSessionInactivityTimeoutSeconds,
                webAuthenticationMechanisms,
                webAuthenticationWindowsProtocol,
                webAuthenticationHttpHeaderAuthenticationHeaderName,
                webAuthenticationCertificateSearchCriteria,
                webAuthenticationLogoffRedirectUrl,
                webAuthenticationFailureRedirectUrl,
                webAuthenticationMechanismSelectionEnabled,
                webServiceBasePath);
            return webClientFeatureConfiguration;
        }
    }
}
