/*
 * Reads a version 18.1 staging configuration file from a configuration environment and turns its
 * flat keyed settings into a ConfigurationBundle with six feature sections. CanRead controls both
 * entry points. It requires the file to exist and, unless the read mode is Default, it opens the
 * file through the factory and compares the file's version string. ReadAsync then opens the file
 * again, hands the stream to the factory's reader, and runs six Load methods that each pull keys
 * one by one through GetSettingsValue. The read mode acts a second time in GetSettingsValue:
 * outside Default mode a missing key yields a per-key default, while in Default mode the
 * missing-key error propagates. All work runs synchronously, and results are wrapped in completed
 * tasks.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V181
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using Common.Data;
    using Common.Logging;
    using Model;

    /// <summary>
    /// Represents a reader for the version 18.1 configuration.
    /// </summary>
    /// <seealso cref="Common.Data.IReader{IConfigurationEnvironment, Model.ConfigurationBundle}" />
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader" /> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
        /// <param name="configurationReadMode">A flag that defines the reader behaviour depending on the configuration read state.</param>
        /// <param name="stagingConfigFilePath">The staging configuration file path.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            // The constructor stores its arguments without checks. The factory is used on every
            // ReadAsync and on every CanRead outside Default mode, and the path is handed
            // unchanged to the environment's FileExists and OpenFileForReading.
            this.configFileReaderFactory = configFileReaderFactory;
            // The read mode is fixed for the instance and decides two things. It decides whether
            // CanRead checks the file's version, which is skipped in Default mode. It also decides
            // whether GetSettingsValue falls back to defaults for missing keys, which happens only
            // outside Default mode.
            this.configurationReadMode = configurationReadMode;
            // The path is kept exactly as given, so a relative value such as the default
            // "staging.config" is interpreted by the environment's methods wherever it is used.
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
        /// <param name="configurationReadMode">A flag that defines the reader behaviour depending on the configuration read state.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        #endregion
        #region IReader<CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.IConfigurationEnvironment,CaldaVex.Core.ManagementTool.Persistence.Configuration.V181.Model.ConfigurationBundle> methods

        /// <summary>
        /// Determines whether the specified environment can be read by this instance.
        /// </summary>
        /// <param name="environment">The environment to read from.</param>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously before Task.FromResult is reached. Any exception it lets
            // through is thrown directly from this call rather than stored in a faulted task.
            // Examples are an exception from FileExists, or an exception other than
            // DataReadException while opening the file outside Default mode.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <summary>
        /// Reads from the configuration environment.
        /// </summary>
        /// <param name="environment">The configuration environment.</param>
        /// <exception cref="ArgumentException">
        /// Thrown if the environment cannot be read by this reader.
        /// </exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">
        /// Thrown if unable to read data from the configuration file.
        /// </exception>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here rather than taken from an earlier IsReadableAsync
            // call. Outside Default mode, this means the file is opened and handed to the factory
            // once in CanRead and once more below.
            var canRead = this.CanRead(environment);
            if (!canRead.IsReadable)
            {
                // The message lists the status's RejectedOperations joined with commas. This
                // ArgumentException is thrown before the try block, so the catch clauses below
                // never turn it into a BadFormat DataReadException.
                var errorMessage = "The environment cannot be read by this reader due to '" + string.Join(",", canRead.RejectedOperations) + "'";
                throw new ArgumentException(errorMessage);
            }

            try
            {
                // Path.GetFullPath resolves the stored path against the process's current
                // directory and is used only for this log line; the file itself is opened through
                // the environment.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", new object[] { ConfigurationVersion, Path.GetFullPath(this.stagingConfigFilePath) });
                IStagingConfigFileReader config;
                // The stream is disposed as soon as the factory returns, yet config is used by
                // every Load call below. The code therefore relies on the reader returned by
                // GetStagingConfigFileReader keeping the file's content without needing the stream
                // to stay open.
                using (var stagingConfigFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    config = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }

                // The six sections are loaded one after another from the same reader. The first
                // key that is missing in Default mode, or that fails to convert, aborts the whole
                // read, so keys in later sections are never examined. The load order differs from
                // the ConfigurationBundle constructor's parameter order, which takes the
                // FoundationAPI section first.
                var generalConfigurationModel = this.LoadGeneralConfiguration(config);
                var foundationApiFeatureConfigurationModel = this.LoadFoundationApiFeatureConfiguration(config);
                var ucmaAdapterConfigurationModel = this.LoadUcmaAdaptorConfiguration(config);
                var mobileChatFeatureConfigurationModel = this.LoadMobileChatFeatureConfiguration(config);
                var webClientFeatureConfigurationModel = this.LoadWebClientFeatureConfiguration(config);
                var addInsConfigurationModel = this.LoadAddInsConfiguration(config);

                // The result pairs the bundle with the shared static ReadOperationDescription,
                // whose name "Read configuration v18.1" is built from the constants at the end of
                // the class.
                return Task.FromResult(
                    new ReadResult<ConfigurationBundle>(
                        new ConfigurationBundle(
                            foundationApiFeatureConfigurationModel,
                            generalConfigurationModel,
                            ucmaAdapterConfigurationModel,
                            mobileChatFeatureConfigurationModel,
                            webClientFeatureConfigurationModel,
                            addInsConfigurationModel),
                        ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // A DataReadException already carries a specific failure reason, so it is rethrown
                // unchanged rather than rewrapped. Examples are MissingData from GetSettingsValue
                // in Default mode, or BadFormat from a conversion.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception becomes a DataReadException with reason BadFormat, with the
                // original kept as the inner exception. This covers, for example, an I/O exception
                // from OpenFileForReading, or a factory error that is not a DataReadException.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion
        #region Public methods

        /// <inheritdoc />
        public override string ToString()
        {
            // With the constant version this produces "[Configuration Reader: Version='18.1']".
            return string.Format("[Configuration Reader: Version='{0}']", ConfigurationVersion);
        }

        #endregion
        #region Private methods

        /// <summary>
        /// Determines whether this instance can read the specified environment.
        /// </summary>
        /// <param name="environment">The environment.</param>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // A missing file is rejected before any attempt to open it, using a plain
            // ReadOperationRejection without an attached exception.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var rejectionReason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
            }

            // If the mode is to skip configuration version check then return success now as the remainder of the checks discover whether the configuration is the correct version
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the file is not opened here at all, so any staging file that
                // exists is reported readable whatever version it declares.
                return SuccessfulReadableState;
            }

            // Determine whether the Configuration is the expected version
            IStagingConfigFileReader config;
            try
            {
                // Only a DataReadException thrown while opening the file or creating the reader
                // becomes a rejection with the exception attached. Exceptions of other types leave
                // CanRead and reach the caller directly.
                using (var stagingConfigFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    config = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                var rejectionReason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, rejectionReason, ex));
            }

            // GetVersion is called outside the try block, so nothing it throws is turned into a
            // rejection either.
            string stagingFileVersion = config.GetVersion();
            // The ordinal comparison accepts only the exact text "18.1"; values such as "18.10",
            // "18.1 " or "V18.1" are all rejected. A null or empty version appears as "<empty>" in
            // the rejection reason.
            if (!string.Equals(stagingFileVersion, ConfigurationVersion, StringComparison.Ordinal))
            {
                var rejectionReason = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(stagingFileVersion) ? "<empty>" : stagingFileVersion)}' does not match '{ConfigurationVersion}'.";
                return
                    new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", new object[] { ConfigurationVersion });
            // Both success paths return the same static SuccessfulReadableState object, which is
            // shared by every instance.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Gets the value of the specified <paramref name="settingsKey"/> from the staging configuration file reader and converts using the specified <paramref name="conversionFunc"/>.
        /// <para>
        /// If the key does not exist then the value from the specified <paramref name="defaultFunc"/> will be returned.
        /// </para>
        /// </summary>
        /// <typeparam name="T">The target type.</typeparam>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        /// <param name="settingsKey">The key.</param>
        /// <param name="conversionFunc">The function responsible for converting the key's value into the target type.</param>
        /// <param name="defaultFunc">The function defining the default value to use if the key does not exist.</param>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">
        /// Thrown if the setting does not exist and <see cref="ConfigurationReadMode.Default"/> is enabled.
        /// <para>
        /// Thrown if the value could not be parsed using the specified <paramref name="conversionFunc"/>.
        /// </para>
        /// </exception>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // Reading and converting are split into two try blocks so that their failures are
            // handled differently. A failure to fetch the raw text may fall back to a default,
            // while a failure to convert it always becomes BadFormat.
            string valueString;

            // Attempt to read the unparsed value from the configuration file
            try
            {
                // The reader is expected to signal a missing key with a DataReadException whose
                // FailureReason is MissingData. Exceptions of other types are not caught here;
                // they pass through to ReadAsync, which wraps them as BadFormat.
                valueString = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // If the key is missing and the read mode allows returning a default value then use default func to get value and return result
                if (this.configurationReadMode != ConfigurationReadMode.Default &&
                    ex.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    // defaultFunc runs only on this path. Most keys default to null, but there are
                    // exceptions: "connector.ucma.activedirectory.defaultdomain" defaults to an
                    // empty string, the three "mobile.policies" keys to true, and
                    // "web.authentication.mechanismselectionenabled" to false.
                    var defaultValue = defaultFunc();
                    // The fallback is logged at Error level together with the default's ToString,
                    // or "<null>" when the default is null. For example, a missing
                    // "mobile.policies.copypastedisabled" logs the default as "True".
                    Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", new object[] { settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString() });
                    return defaultValue;
                }

                // In Default mode, or for any failure reason other than MissingData, the original
                // exception is rethrown with its reason intact, and ReadAsync passes it on
                // unchanged.
                throw;
            }
            
            // Successfully read the raw value from the configuration file so convert using the specified conversion func
            try
            {
                // Example: "global.message.maxlength" with text "500" converts through int.Parse
                // to 500. The text "abc" throws FormatException and "99999999999" throws
                // OverflowException, and both are wrapped below.
                var value = conversionFunc(valueString);
                Logger.Verbose("Loaded configuration key '{0}' from settings.", new object[] { settingsKey });
                return value;
            }
            catch (Exception ex)
            {
                // Every exception from the conversion is wrapped as BadFormat, including a
                // DataReadException raised inside a collection parser. The message carries both
                // the raw value text and the key name.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to parse value '" + valueString + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat
                    );
            }
        }

        /// <summary>
        /// Loads the FoundationAPI feature configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Each of the six keys here is read on its own with a conversion lambda and a null
            // default. The identity lambda (v) => v passes string values through exactly as the
            // reader returns them.
            var serviceSuperuser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", (v) => v, () => null); // string
            // Enum.Parse is called with ignoreCase set to true, so the text matches member names
            // in any letter case. The cast to a nullable enum gives T a type that the null default
            // also fits.
            var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", (v) => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => null); // FoundationApiAuthenticationMethod?
            // The cast to int? makes T a nullable int, which is what lets the default () => null
            // share the same type T. Without the cast the generic call would not compile.
            var servicePort = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", (v) => (int?)int.Parse(v), () => null); // int?
            // The thumbprint text is wrapped in a search criterion that looks up the certificate
            // by thumbprint in the LocalMachine store named My.
            var serviceCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. Values such as "1", "yes" or an empty string fail and become BadFormat.
            var securityDisabled = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var encryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", (v) => v, () => null); // string

            // The model receives null for every key that was missing outside Default mode, since
            // all six defaults in this section are null.
            var foundationApiFeatureConfigurationModel =
                new FoundationApiFeatureConfiguration(
                    serviceSuperuser,
                    authenticationMethod,
                    servicePort,
                    serviceCertificateCriteria,
                    securityDisabled,
                    encryptionKey);

            return foundationApiFeatureConfigurationModel;
        }

        /// <summary>
        /// Loads the general configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // All sixteen keys in this section default to null when missing outside Default mode.
            var logFileLocation = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", (v) => v, () => null); // string
            var loggingLevel = this.GetSettingsValue(stagingConfigFileReader, "logging.level", (v) => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => null); // LoggingLevel?
            var servicePort = this.GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", (v) => (int?)int.Parse(v), () => null); // int?
            var composingStateEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            // The value is split by ParseAsCollection and each element is parsed
            // case-insensitively into SupportedModalitiesIdentifier. ToList runs inside the
            // conversion, so a single unknown element fails the whole key as BadFormat, and the
            // error names this key.
            var supportedModalities = this.GetSettingsValue(stagingConfigFileReader, "global.message.supportedmodalities", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select((p) => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, true)).ToList(), () => null); // List<SupportedModalitiesIdentifier>
            // This is parsed the same way as the supported modalities but read independently, so
            // nothing here checks how the two lists relate to each other.
            var optionalModalities = this.GetSettingsValue(stagingConfigFileReader, "global.message.optionalmodalities", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select((p) => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, true)).ToList(), () => null); // List<SupportedModalitiesIdentifier>
            var maxConcurrentFilesDownload = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", (v) => (int?)int.Parse(v), () => null); // int?
            var maxConcurrentFilesUpload = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", (v) => (int?)int.Parse(v), () => null); // int?
            var maxMessageContentLength = this.GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", (v) => (int?)int.Parse(v), () => null); // int?
            var maxStoryContentLength = this.GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", (v) => (int?)int.Parse(v), () => null); // int?
            // The size is taken as a whole number of kilobytes and passed on without unit
            // conversion or range checks, so a negative value such as "-1" parses successfully.
            var uploadMaximumSizeKiloBytes = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", (v) => (int?)int.Parse(v), () => null); // int?
            var licenseToken = this.GetSettingsValue(stagingConfigFileReader, "global.license.token", (v) => v, () => null); // string
            var httpProxyServerEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var useSystemDefaultProxy = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var proxyAddress = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", (v) => v, () => null); // string
            // Here the parser itself is passed as the conversion, and ToList is applied to
            // GetSettingsValue's result, outside its conversion try block. The null-conditional
            // operator keeps a null default as null instead of throwing.
            var proxyBypassList = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null)?.ToList(); // IEnumerable<string>

            // The constructor's argument order differs from the order in which keys are read; for
            // instance, the logging level comes before the file location. Edits must therefore
            // match parameters by position, not by the read sequence.
            var generalConfigurationModel = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                servicePort,
                maxConcurrentFilesDownload,
                maxConcurrentFilesUpload,
                uploadMaximumSizeKiloBytes,
                supportedModalities,
                optionalModalities,
                composingStateEnabled,
                maxMessageContentLength,
                maxStoryContentLength,
                licenseToken,
                httpProxyServerEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList);

            return generalConfigurationModel;
        }

        /// <summary>
        /// Loads the UCMA adaptor configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Of the 34 keys read for this section, only the default domain falls back to
            // something other than null.
            var autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var autoProvisioningApplicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", (v) => v, () => null); // string
            var serverVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", (v) => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => null); // UcmaServerVersion?
            var serverName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", (v) => v, () => null); // string
            var serverPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", (v) => (int?)int.Parse(v), () => null); // int?
            var listenPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", (v) => (int?)int.Parse(v), () => null); // int?
            var certificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var groupChatAutoProvision = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var groupChatLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", (v) => v, () => null); // string
            var activeDirectoryAutoDiscover = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var activeDirectoryForestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", (v) => v, () => null); // string
            var activeDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", (v) => v, () => null); // string
            var activeDirectoryUseDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var activeDirectoryPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", (v) => (int?)int.Parse(v), () => null); // int?
            var activeDirectoryTimeoutSeconds = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.timeoutseconds", (v) => (int?)int.Parse(v), () => null); // int?
            // The "usedefaultnamingcontext" key is parsed as a bool, separately from the string
            // read from "namingcontext" on the next line.
            var activeDirectoryDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var activeDirectoryNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", (v) => v, () => null); // string
            var activeDirectorySearchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", (v) => v, () => null); // string
            // The fallback here is string.Empty rather than null, so a missing default domain
            // outside Default mode reaches the model as an empty string.
            var activeDirectoryDefaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", (v) => v, () => string.Empty); // string
            var preferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", (v) => v, () => null); // string
            var localServerHostname = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", (v) => v, () => null); // string
            var groupChatLoggingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var platformUseUntrustedConnection = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.useuntrustedconnection", (v) => (bool?)bool.Parse(v), () => null); // bool?
            // The parsed value of the "platform.security.disabled" key is stored as read, without
            // negation, and passed to the model in this variable's position.
            var platformSecurityEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var platformSipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.sipauthenticationprotocol", (v) => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => null); // SipAuthenticationProtocol?
            var activeDirectoryGroupMembershipEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var activeDirectoryGroupMembershipName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", (v) => v, () => null); // string
            var conversationHistorySavingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.savingenabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var conversationHistoryLoadingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.loadingenabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var customPreferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.custompreferencesrepository", (v) => v, () => null); // string
            var exchangeAutoDiscoveryEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var exchangeAutoDiscoveryUseDefaultUrls = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.usedefaulturls", (v) => (bool?)bool.Parse(v), () => null); // bool?
            // Unlike the proxy bypass list, this collection is passed to the model exactly as
            // ParseAsCollection returns it, without calling ToList.
            var exchangeAutoDiscoveryUrls = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.urls", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null); // IEnumerable<string>
            var exchangeEwsUrl = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.ewsurl", (v) => v, () => null); // string

            // There are 34 positional arguments, and their order differs from the read order. For
            // example, the group membership values are read after the platform keys but passed
            // before them.
            var ucmaAdapterConfigurationModel = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateCriteria,
                groupChatAutoProvision,
                groupChatLookupServerAddress,
                activeDirectoryAutoDiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryTimeoutSeconds,
                activeDirectoryDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                activeDirectoryGroupMembershipEnabled,
                activeDirectoryGroupMembershipName,
                preferencesRepository,
                localServerHostname,
                platformUseUntrustedConnection,
                platformSecurityEnabled,
                platformSipAuthenticationProtocol,
                groupChatLoggingEnabled,
                conversationHistorySavingEnabled,
                conversationHistoryLoadingEnabled,
                customPreferencesRepository,
                exchangeAutoDiscoveryEnabled,
                exchangeAutoDiscoveryUseDefaultUrls,
                exchangeAutoDiscoveryUrls,
                exchangeEwsUrl);

            return ucmaAdapterConfigurationModel;
        }

        /// <summary>
        /// Loads the mobile chat feature configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Of these 29 keys, only the three policy keys at the end have a default other than
            // null.
            var authenticationCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.authentication.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var hostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", (v) => v, () => null); // string
            var socketServerSecurityDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var identificationServiceSecurityDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var sessionServiceSecurityDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var socketServerCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var identificationServiceCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var sessionServiceCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var sessionServiceOverrideConfiguration = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var longPollingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var socketServerPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", (v) => (int?)int.Parse(v), () => null); // int?
            var externalFileDownloadServiceBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.externalfiledownloadservicebaseurl", (v) => v, () => null); // string
            var sessionServiceBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.sessionservicebaseurl", (v) => v, () => null); // string
            var identificationServicePort = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port", (v) => (int?)int.Parse(v), () => null); // int?
            var sessionServicePort = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", (v) => (int?)int.Parse(v), () => null); // int?
            // Each element of the parsed collection is converted case-insensitively into
            // MobileChatPlatformIdentifier. As with the modalities, one unknown element fails the
            // whole key.
            var supportedMobileChatPlatforms = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select((p) => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null); // List<MobileChatPlatformIdentifier>
            var apnsCertificateRevocationCheckDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var apnsCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", (v) => v, () => null); // string
            var apnsPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", (v) => (int?)int.Parse(v), () => null); // int?
            var apnsDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var fcmUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", (v) => v, () => null); // string
            var sessionPoolingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var sessionPoolingConnectionString = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", (v) => v, () => null); // string
            var sessionExpirationEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var sessionExpirationTimeoutSeconds = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", (v) => (int?)int.Parse(v), () => null); // int?
            // These three policy keys default to true when missing outside Default mode, so each
            // absent "disabled" flag reaches the model as true rather than null.
            var copyPasteDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", (v) => (bool?)bool.Parse(v), () => true); // bool?
            var notificationConversationInformationDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled", (v) => (bool?)bool.Parse(v), () => true); // bool?
            var notificationMessagePreviewDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", (v) => (bool?)bool.Parse(v), () => true); // bool?

            // The last two arguments pass the message-preview flag before the
            // conversation-information flag, which is the reverse of the order in which they are
            // read.
            var mobileChatFeatureConfigurationModel = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                externalFileDownloadServiceBaseUrl,
                sessionServiceBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificateCriteria,
                identificationServiceSecurityDisabled,
                identificationServiceCertificateCriteria,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificateCriteria,
                authenticationCertificateCriteria,
                supportedMobileChatPlatforms,
                apnsCertificateCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                apnsDisabled,
                longPollingEnabled,
                fcmUrl,
                sessionPoolingEnabled,
                sessionPoolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutSeconds,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);

            return mobileChatFeatureConfigurationModel;
        }

        /// <summary>
        /// Loads the add ins configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The enabled flag and the rewrite rules are read independently; a missing flag does
            // not prevent the rules from being read, and vice versa.
            var addInsEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            // ParseAsDictionary is passed directly as the conversion. Its return type fixes T, and
            // the null default then fits that reference type.
            var addInsUrlRewriteRules = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null); // IDictionary<string, string>

            var addInsConfigurationModel = new AddInsConfiguration(
                addInsEnabled,
                addInsUrlRewriteRules);

            return addInsConfigurationModel;
        }

        /// <summary>
        /// Loads the web client feature configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Of these thirteen keys, only the mechanism-selection flag has a default other than
            // null.
            var longPollingSessionTimeoutSeconds = this.GetSettingsValue(stagingConfigFileReader, "web.longpolling.sessiontimeoutseconds", (v) => (int?)int.Parse(v), () => null); // int?
            var serviceSecurityDisabled = this.GetSettingsValue(stagingConfigFileReader, "web.service.security.disabled", (v) => (bool?)bool.Parse(v), () => null); // bool?
            var servicePort = this.GetSettingsValue(stagingConfigFileReader, "web.service.port", (v) => (int?)int.Parse(v), () => null); // int?
            var serviceCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "web.service.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var sessionInactivityTimeoutSeconds = this.GetSettingsValue(stagingConfigFileReader, "web.session.inactivitytimeoutseconds", (v) => (int?)int.Parse(v), () => null); // int?
            // The mechanisms list is split and parsed case-insensitively element by element inside
            // the conversion. An unrecognised mechanism name therefore fails the whole key as
            // BadFormat.
            var authenticationMechanisms = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanisms", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select((p) => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(), () => null); // List<AuthenticationMechanism>
            var windowsAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.windowsprotocol", (v) => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true), () => null); // WindowsAuthenticationProtocol?
            var httpHeaderAuthenticationHeaderName = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.httpheadername", (v) => v, () => null); // string
            var certificateAuthenticationCriteria = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null); // CertificateSearchCriteria
            var authenticationRedirectUrl = this.GetSettingsValue(stagingConfigFileReader, "web.redirecturl.authenticationfailure", (v) => v, () => null); // string
            var logOffRedirectUrl = this.GetSettingsValue(stagingConfigFileReader, "web.redirecturl.logoff", (v) => v, () => null); // string
            // The default here is false rather than null, so outside Default mode the model always
            // gets a concrete value for this flag when the key is absent.
            var authenticationMechanismSelectionEnabled = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanismselectionenabled", (v) => (bool?)bool.Parse(v), () => false); // bool?
            var serviceBasePath = this.GetSettingsValue(stagingConfigFileReader, "web.service.basepath", (v) => v, () => null); // string

            // The log-off redirect URL is passed before the authentication-failure URL, which is
            // the reverse of the order in which they are read.
            var webClientFeatureConfigurationModel = new WebClientFeatureConfiguration(
                longPollingSessionTimeoutSeconds,
                serviceSecurityDisabled,
                servicePort,
                serviceCertificateCriteria,
                sessionInactivityTimeoutSeconds,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                httpHeaderAuthenticationHeaderName,
                certificateAuthenticationCriteria,
                logOffRedirectUrl,
                authenticationRedirectUrl,
                authenticationMechanismSelectionEnabled,
                serviceBasePath);

            return webClientFeatureConfigurationModel;
        }

        #endregion
        #region Private fields

        /// <summary>
        /// The configuration version handled by this reader.
        /// </summary>
        private const string ConfigurationVersion = "18.1";

        /// <summary>
        /// The constant concatenation produces "Read configuration v18.1". This name is used for
        /// the static ReadOperationDescription shared by every instance's rejections and results.
        /// </summary>
        private const string OperationName = "Read configuration v" + ConfigurationVersion;

        /// <summary>
        /// Defines the description for this reader's read operation in its validity state.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// The successful readable state denoting a read is possible.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState =
            new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// These readonly fields are set only in the constructor, and no other per-instance state
        /// is kept. Each CanRead and ReadAsync call works from a fresh opening of the file.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        private readonly ConfigurationReadMode configurationReadMode;
        private readonly string stagingConfigFilePath;
        #endregion
    }
}
