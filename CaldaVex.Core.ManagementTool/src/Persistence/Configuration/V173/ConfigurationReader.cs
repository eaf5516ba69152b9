namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V173
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using Common.Data;
    using Common.Logging;
    using Model;

    /// <summary>
    /// Represents a reader that is capable of loading a <see cref="ConfigurationBundle"/> for configuration version 17.3.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        private const string OperationName = "Read configuration v17.3";

        /// <summary>
        /// One shared description and one shared success status serve every reader instance and
        /// every call, so neither may hold per-read state.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// The settings keys whose values must not be written to the log.
        /// </summary>
        private static readonly HashSet<string> SensitiveSettingsKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "mobile.pooling.connectionstring",
        };

        /// <summary>
        /// Gets the object that should be used for creating configuration file readers.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// Gets the mode in which the configuration reader should read configuration.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Gets the path to the staging configuration file.
        /// </summary>
        private readonly string stagingConfigFilePath;
        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The object that should be used for creating configuration file readers.</param>
        /// <param name="configurationReadMode">The mode in which the configuration reader should read configuration. If <see cref="ConfigurationReadMode.Default"/> mode
        /// is selected, all values must be present in the staging configuration file and be valid.</param>
        /// <param name="stagingConfigFilePath">The path to the staging configuration file.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            // No argument is checked here. A null factory or path fails only when a read is
            // attempted.
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The object that should be used for creating configuration file readers.</param>
        /// <param name="configurationReadMode">The mode in which the configuration reader should read configuration. If <see cref="ConfigurationReadMode.Default"/> mode
        /// is selected, all values must be present in the staging configuration file and be valid.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc cref="IReader{TEnvironment,TData}.IsReadableAsync(TEnvironment)"/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // The check runs synchronously on the caller's thread. In lenient mode that includes
            // opening and parsing the file.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc cref="IReader{TEnvironment,TData}.ReadAsync(TEnvironment)"/>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // CanRead is evaluated again here rather than trusting an earlier IsReadableAsync
            // result, because the file may have changed in between. In strict mode this only
            // checks that the file exists.
            var readable = this.CanRead(environment);
            if (!readable.IsReadable)
            {
                var message = $"The environment cannot be read by this reader due to '{string.Join(",", readable.RejectedOperations)}'";
                // The rejection reasons are joined with a bare comma and no space.
                throw new ArgumentException(message);
            }

            try
            {
                // The full path is resolved against the process's current directory, which can
                // differ from how the environment resolves the same relative path.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "17.3", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns. This relies on the
                // factory reading everything it needs while the stream is still open; the reader
                // is used only after disposal.
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }

                // Sections load in this order and stop at the first failure, so one bad key aborts
                // the whole bundle. The order here differs from the constructor's parameter order
                // below; match arguments by name, not position.
                var general = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeature = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptor = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeature = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var webClientFeature = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addIns = this.LoadAddInsConfiguration(stagingConfigFileReader);

                var data = new ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor, mobileChatFeature, webClientFeature, addIns);
                return Task.FromResult(new ReadResult<ConfigurationBundle>(data, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, including IO errors opening the file, is reported as
                // BadFormat with the original as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc cref="Object.ToString()"/>
        public override string ToString()
        {
            // The version text is hard-coded here and in CanRead, so the two must change together
            // with the namespace.
            return "[Configuration Reader: Version='17.3']";
        }

        /// <summary>
        /// Queries the environment for whether it and the configuration file (if one exists) can be read to deliver a supported version.
        /// </summary>
        /// <param name="environment">The environment reading is to be performed on.</param>
        /// <returns>An enumeration that indicates whether a configuration file can be read as a supported version.</returns>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            IStagingConfigFileReader stagingConfigFileReader;

            // The file must exist in both modes. Only lenient mode goes on to open the file and
            // compare its version string.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var reason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            else if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            try
            {
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> readException)
            {
                var reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, readException));
            }

            var versionString = stagingConfigFileReader.GetVersion();
            // The version is compared ordinally and must equal "17.3" exactly. Extra whitespace,
            // "17.3.0" or a null version all fail. An empty or null version shows as "<empty>" in
            // the message.
            if (!string.Equals(versionString, "17.3", StringComparison.Ordinal))
            {
                var reason = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(versionString) ? "<empty>" : versionString)}' does not match '17.3'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "17.3");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Gets a setting from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the settings.</param>
        /// <param name="settingsKey">The key for the value in the settings.</param>
        /// <param name="conversionFunc">The function with which to convert the value read from settings.</param>
        /// <param name="defaultFunc">The function with which to create the default value of the setting in the event the setting is not available.</param>
        /// <typeparam name="T">The type of the value to load from settings.</typeparam>
        /// <returns>If the value is itemized and delimited by another value, the <paramref name="conversionFunc"/> should be defined to return a collection.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value is missing and the configuration reader is in
        /// <see cref="ConfigurationReadMode.Default"/> settings read mode.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // Once the file is open, every value comes through here. Strict mode throws on any
            // missing key. Lenient mode swaps only a missing key for defaultFunc(); other read
            // failures are rethrown in both modes.
            string settingsValue;
            try
            {
                settingsValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // MissingData falls back to the default only when the mode is not Default. Any
                // other failure reason, or any failure in Default mode, is rethrown unchanged so
                // ReadAsync can pass it straight on.
                if (this.configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                // The default comes from a factory, so each call gets a fresh value. Most defaults
                // here are null; a few give false, true or string.Empty. The log line prints
                // "<null>" so a null default still shows up.
                var defaultValue = defaultFunc();
                // The fallback is logged at Error level even in lenient mode, so every defaulted
                // key is visible. This line writes the default value, not anything read from the
                // file.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            // Conversion runs after the read's try block. That way a parse failure is never taken
            // for a missing key and never falls back to a default: it always throws, in both
            // modes.
            try
            {
                var settingsObject = conversionFunc(settingsValue);
                // The set ignores case, so a key passed in any casing is still hidden from the
                // verbose log.
                var isSensitive = SensitiveSettingsKeys.Contains(settingsKey);
                // For sensitive keys both the raw text and the parsed object are replaced with
                // "<hidden>". The cast to object lets both branches of the conditional share one
                // type.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : settingsValue, isSensitive ? (object)"<hidden>" : settingsObject);
                return settingsObject;
            }
            catch (Exception e)
            {
                // Every conversion failure is wrapped as BadFormat with the key and raw value,
                // whatever the thrown type (FormatException, OverflowException, ArgumentException
                // from Enum.Parse). This message includes the raw value even for keys in
                // SensitiveSettingsKeys.
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="FoundationApiFeatureConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the feature settings.</param>
        /// <returns>An instance of <see cref="FoundationApiFeatureConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a required configuration value is missing.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // When the value is present it is passed through as raw text; nothing here splits the
            // names.
            var superUserUserNames = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum.Parse ignores case here, and it also accepts numeric strings, including values
            // that are not defined members of the enum.
            var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => (FoundationApiAuthenticationMethod?)null);
            // int.Parse rejects anything outside the Int32 range and anything with spaces that the
            // current culture cannot parse. Any of these becomes BadFormat rather than a default.
            // The range of valid port numbers is not checked.
            var listenPort = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?)int.Parse(v), () => (int?)null);
            // The thumbprint text is not checked here. It only builds criteria for a
            // LocalMachine/My lookup by thumbprint, so an empty or invalid thumbprint parses
            // without error.
            var httpsCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var httpsEnabled = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?)bool.Parse(v), () => (bool?)null);
            // This key is in SensitiveSettingsKeys, so its value is hidden from the verbose log
            // when read successfully.
            var apiEncryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                superUserUserNames,
                authenticationMethod,
                listenPort,
                httpsCertificateSearchCriteria,
                httpsEnabled,
                apiEncryptionKey);

            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Creates an instance of <see cref="GeneralConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the general settings.</param>
        /// <returns>An instance of <see cref="GeneralConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a required configuration value is missing.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loggingLevel = this.GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => (LoggingLevel?)null);
            var loggingFileLocation = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            var servicePublicListenPort = this.GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?)int.Parse(v), () => (int?)null);
            var downloadMaxConcurrent = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?)int.Parse(v), () => (int?)null);
            var uploadMaxConcurrent = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?)int.Parse(v), () => (int?)null);
            var uploadMaxSize = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?)int.Parse(v), () => (int?)null);
            // This key is in SensitiveSettingsKeys, so its value is hidden from the verbose log
            // when read successfully.
            var licenseToken = this.GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);

            // The list is split by the shared collection parser, and each item is parsed as an
            // enum ignoring case. One unknown item fails the whole key with BadFormat.
            var supportedModalities = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.supportedmodalities",
                v =>
                (List<SupportedModalitiesIdentifier>)StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, true)).ToList(),
                () => null);
            var composingStateEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var messageMaxLength = this.GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?)int.Parse(v), () => (int?)null);
            var storyMaxLength = this.GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?)int.Parse(v), () => (int?)null);

            var httpProxyEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var httpProxyUseSystemDefault = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault", v => (bool?)bool.Parse(v), () => (bool?)null);
            var httpProxyAddress = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", v => v, () => null);
            // The type argument is written out so the method group converts to Func<string,
            // IEnumerable<string>>.
            var httpProxyBypassList = this.GetSettingsValue<IEnumerable<string>>(stagingConfigFileReader, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            // The bypass list is copied into a new List, so the configuration does not hold the
            // sequence the parser returned. A null list stays null.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                loggingFileLocation,
                servicePublicListenPort,
                downloadMaxConcurrent,
                uploadMaxConcurrent,
                uploadMaxSize,
                supportedModalities,
                composingStateEnabled,
                messageMaxLength,
                storyMaxLength,
                licenseToken,
                httpProxyEnabled,
                httpProxyUseSystemDefault,
                httpProxyAddress,
                httpProxyBypassList != null ? new List<string>(httpProxyBypassList) : null);

            return generalConfiguration;
        }

        /// <summary>
        /// Creates an instance of <see cref="UcmaAdaptorConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the adaptor settings.</param>
        /// <returns>An instance of <see cref="UcmaAdaptorConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a required configuration value is missing.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var autoProvisioningApplicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            var serverVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => (UcmaServerVersion?)null);           
            var serverHostname = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            var serverPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?)int.Parse(v), () => (int?)null);
            var listenPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?)int.Parse(v), () => (int?)null);
            var sslCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            // This is a debug key, read among the regular keys, and it is missing from staging
            // files as often as any other.
            var sslSipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => (SipAuthenticationProtocol?)null);
            var groupChatNodeEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?)bool.Parse(v), () => (bool?)null);
            var groupChatNodeLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);
            var localServerHostname = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", v => v, () => null);

            var activeDirectoryAutodiscover = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?)bool.Parse(v), () => (bool?)null);
            var activeDirectoryForestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            var activeDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var activeDirectoryUseDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?)bool.Parse(v), () => (bool?)null);
            var activeDirectoryPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?)int.Parse(v), () => (int?)null);
            var activeDirectoryTimeout = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.timeoutseconds", v => (int?)int.Parse(v), () => (int?)null);
            var activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?)bool.Parse(v), () => (bool?)null);
            var activeDirectoryNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            var activeDirectorySearchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // This is the only string setting here whose lenient default is string.Empty rather
            // than null, so a missing default domain reaches the model as an empty string.
            var activeDirectoryDefaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
            var activeDirectoryGroupMembershipEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var activeDirectoryGroupMembershipName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => null);

            var localPreferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);

            var groupChatLoggingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);

            // Ucma Adaptor debug settings
            var debugUcmaAdaptorEnabled = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);

            // NOTE: The setting 'security.disabled' must be inverted to 'security.enabled'. If the setting has no corresponding value, null should be read.
            bool? debugSslEnabled = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?)bool.Parse(v), () => (bool?)null) is bool securityDisabled
                ? !securityDisabled
                : (bool?)null;

            var conversationHistorySavingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.savingenabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var conversationHistoryLoadingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.loadingenabled", v => (bool?)bool.Parse(v), () => (bool?)null);

            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersion,
                serverHostname,
                serverPort,
                listenPort,
                sslCertificateSearchCriteria,
                groupChatNodeEnabled,
                groupChatNodeLookupServerAddress,
                activeDirectoryAutodiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryTimeout,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                activeDirectoryGroupMembershipEnabled,
                activeDirectoryGroupMembershipName,
                localPreferencesRepository,
                localServerHostname,
                debugUcmaAdaptorEnabled,
                debugSslEnabled,
                sslSipAuthenticationProtocol,
                groupChatLoggingEnabled,
                conversationHistorySavingEnabled,
                conversationHistoryLoadingEnabled);

            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Creates an instance of <see cref="MobileChatFeatureConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the Mobile Chat feature settings.</param>
        /// <returns>An instance of <see cref="MobileChatFeatureConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a required configuration value is missing.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationServiceCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.authentication.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var listenHost = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            var socketServerSslEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var authenticationServiceSslEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var sessionServiceSslEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var socketServerCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var identificationServiceCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var sessionServiceCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var sessionServiceOverrideConfiguration = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => (bool?)bool.Parse(v), () => (bool?)null);
            var sessionServiceLongPollingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var socketServerListenPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", v => (int?)int.Parse(v), () => (int?)null);
            var proxyExternalFileDownloadServiceBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.externalfiledownloadservicebaseurl", v => v, () => null);
            var proxySessionServiceBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.sessionservicebaseurl", v => v, () => null);
            var authenticationServiceListenPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port", v => (int?)int.Parse(v), () => (int?)null);
            var sessionServiceListenPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", v => (int?)int.Parse(v), () => (int?)null);

            // Each platform is parsed as an enum ignoring case. A single unrecognised entry fails
            // the whole list rather than being skipped.
            var supportedPlatforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v =>
                (List<MobileChatPlatformIdentifier>)StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(),
                () => null);

            var apnsCertificateRevocationCheckDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var apnsCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apnsPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => (int?)null);
            var fcmUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", v => v, () => null);

            var poolingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            // This key is in SensitiveSettingsKeys, so the connection string is hidden from the
            // verbose log.
            var poolingConnectionString = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);

            var sessionExpirationEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var sessionExpirationTimeoutInterval = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => (int?)int.Parse(v), () => (int?)null);

            // These three policy flags default to true (disabled) when missing in lenient mode,
            // unlike the neighbouring flags that default to null.
            var policyCopyPasteDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => (bool?)bool.Parse(v), () => (bool?)true);
            var policyNotificationConversationInformationDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled", v => (bool?)bool.Parse(v), () => (bool?)true);
            var policyNotificationMessagePreviewDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", v => (bool?)bool.Parse(v), () => (bool?)true);

            // The constructor order differs from the read order: message preview comes before
            // conversation information. Both come from bool keys, so a swap would not fail to
            // compile.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                listenHost,
                socketServerListenPort,
                proxyExternalFileDownloadServiceBaseUrl,
                proxySessionServiceBaseUrl,
                authenticationServiceListenPort,
                sessionServiceListenPort,
                socketServerSslEnabled,
                socketServerCertificateSearchCriteria,
                authenticationServiceSslEnabled,
                identificationServiceCertificateSearchCriteria,
                sessionServiceOverrideConfiguration,
                sessionServiceSslEnabled,
                sessionServiceCertificateSearchCriteria,
                authenticationServiceCertificateSearchCriteria,
                supportedPlatforms,
                apnsCertificateSearchCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                sessionServiceLongPollingEnabled,
                fcmUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutInterval,
                policyCopyPasteDisabled,
                policyNotificationMessagePreviewDisabled,
                policyNotificationConversationInformationDisabled);
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Creates an instance of <see cref="AddInsConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the add-ins settings.</param>
        /// <returns>An instance of <see cref="AddInsConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            // The dictionary parser decides the pair and separator syntax. Any exception it throws
            // becomes BadFormat.
            var urlRewriteRules = this.GetSettingsValue<IDictionary<string, string>>(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);
            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        /// <summary>
        /// Creates an instance of <see cref="WebClientFeatureConfiguration"/> by populating it from the staging configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration file from which to load the Web Client feature settings.</param>
        /// <returns>An instance of <see cref="WebClientFeatureConfiguration"/> that is populated with settings (with
        /// missing values as <c>null</c>) from the staging configuration file.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a required configuration value is missing.</exception>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">Encountered when a configuration value could not be parsed.</exception>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var longPollingSessionTimeout = this.GetSettingsValue(stagingConfigFileReader, "web.longpolling.sessiontimeoutseconds", v => (int?)int.Parse(v), () => (int?)null);
            var serviceSslEnabled = this.GetSettingsValue(stagingConfigFileReader, "web.service.security.enabled", v => (bool?)bool.Parse(v), () => (bool?)null);
            var listenPort = this.GetSettingsValue(stagingConfigFileReader, "web.service.port", v => (int?)int.Parse(v), () => (int?)null);
            var sslCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "web.service.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var sessionInactivityTimeout = this.GetSettingsValue(stagingConfigFileReader, "web.session.inactivitytimeoutseconds", v => (int?)int.Parse(v), () => (int?)null);

            // One unknown mechanism name fails the whole list. Names are matched ignoring case.
            var authenticationMechanismsSupportedByServer = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v =>
                (List<AuthenticationMechanism>)StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(),
                () => null);

            var windowsAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.windowsprotocol", v => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true), () => (WindowsAuthenticationProtocol?)null);
            var headerAuthenticationHttpHeaderName = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.httpheadername", v => v, () => null);
            var certificateAuthenticationCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var authenticationFailureRedirectUrl = this.GetSettingsValue(stagingConfigFileReader, "web.redirecturl.authenticationfailure", v => v, () => null);
            var logOffRedirectUrl = this.GetSettingsValue(stagingConfigFileReader, "web.redirecturl.logoff", v => v, () => null);
            // This is the only web flag with a non-null lenient default: false, so a missing key
            // turns mechanism selection off.
            var authenticationTypeSelectionEnabled = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanismselectionenabled", v => (bool?)bool.Parse(v), () => (bool?)false);
            var serviceBasePath = this.GetSettingsValue(stagingConfigFileReader, "web.service.basepath", v => v, () => null);

            // The constructor takes logOffRedirectUrl before authenticationFailureRedirectUrl, the
            // reverse of the read order. Both are strings, so a swap would not fail to compile.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                longPollingSessionTimeout,
                serviceSslEnabled,
                listenPort,
                sslCertificateSearchCriteria,
                sessionInactivityTimeout,
                authenticationMechanismsSupportedByServer,
                windowsAuthenticationProtocol,
                headerAuthenticationHttpHeaderName,
                certificateAuthenticationCertificateSearchCriteria,
                logOffRedirectUrl,
                authenticationFailureRedirectUrl,
                authenticationTypeSelectionEnabled,
                serviceBasePath);

            return webClientFeatureConfiguration;
        }
    }
}
