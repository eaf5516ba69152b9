/*
 * Reads a version 3.6 staging configuration file from a configuration environment and turns its
 * settings into a ConfigurationBundle of eight sections. CanRead decides whether the file can be
 * read. ReadAsync repeats that check, opens the file and has the factory build a staging file
 * reader; each Load method then pulls its keys through GetSettingsValue, which converts the raw
 * strings and logs them with sensitive values masked. The read mode is the one setting every step
 * depends on. Default skips the version check and treats a missing key as fatal; any other mode
 * requires version "3.6" exactly and lets missing keys fall back to per-key defaults.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V36
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V36.Model;

    /// <summary>
    /// Provides a method of reading staging configuration files.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// The name of the operation for reading configuration.
        /// </summary>
        private const string OperationName = "Read configuration v3.6";

        /// <summary>
        /// The description of the read operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// The readable status returned when the environment can be read.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Parts of setting keys whose values must not be written to the log.
        /// </summary>
        private static readonly string[] SensitiveKeyMarkers = { "password", "privatekey", "encryptionkey", "connectionstring" };

        /// <summary>
        /// The configuration file reader factory.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// The configuration read mode.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// The file path to the staging config file to read.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
        /// <param name="configurationReadMode">The configuration read mode.</param>
        /// <param name="stagingConfigFilePath">The file path to the staging config file to read.</param>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            // The constructor stores its arguments without checking them; they are first used when
            // CanRead or ReadAsync runs.
            this.configFileReaderFactory = configFileReaderFactory;
            // The mode decides how strictly CanRead checks the file and whether GetSettingsValue
            // may substitute a default for a missing key.
            this.configurationReadMode = configurationReadMode;
            // The path goes as given to the environment's FileExists and OpenFileForReading; the
            // shorter constructor supplies the relative name "staging.config".
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The configuration file reader factory.</param>
        /// <param name="configurationReadMode">The configuration read mode.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously and Task.FromResult only wraps its outcome. An exception
            // that CanRead does not turn into a rejection is therefore thrown directly from this
            // call rather than returned as a faulted task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc/>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is evaluated again rather than taken from an earlier IsReadableAsync
            // call. In any mode other than Default, the file is therefore opened and its version
            // read once here and again below.
            var readableStatus = this.CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // The message lists the status's rejected operations separated by commas. The
                // ArgumentException is raised before the try block, so it reaches the caller as it
                // is and is not wrapped into a DataReadException.
                var message = "The environment cannot be read by this reader due to '" +
                                   string.Join(",", readableStatus.RejectedOperations) + "'";
                throw new ArgumentException(message);
            }

            // The read either succeeds completely or throws. The first key that cannot be read or
            // parsed aborts the whole bundle, and no partial result is returned.
            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory. Because the call sits inside the try, a path it rejects ends up as a
                // BadFormat DataReadException.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.",
                    "3.6",
                    Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;

                // The stream is disposed as soon as the factory has returned the staging file
                // reader. Every later key lookup goes only through that reader.
                using (var stagingFile = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingFile);
                }

                // The sections load in this fixed order. Log lines appear in this order, and when
                // several keys are bad, the first failing key in this order is the one reported.
                // The bundle constructor below takes the sections in a different argument order,
                // with Foundation API first.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mindAlignAdaptorConfiguration = this.LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                // The result carries the same shared operation description that CanRead puts on
                // its statuses.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(
                        foundationApiFeatureConfiguration,
                        generalConfiguration,
                        ucmaAdaptorConfiguration,
                        mindAlignAdaptorConfiguration,
                        mobileChatFeatureConfiguration,
                        sharePointFeatureConfiguration,
                        webClientFeatureConfiguration,
                        addInsConfiguration),
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Errors already classified keep their original failure reason instead of being
                // relabelled. These come from the staging reader or from GetSettingsValue, for
                // example a missing key in Default mode.
                throw;
            }
            catch (Exception e)
            {
                // Every other exception is wrapped with the reason BadFormat, whatever its real
                // cause, so callers of ReadAsync handle one exception type for read failures. This
                // includes exceptions from the environment while opening the file and from
                // Path.GetFullPath.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // The text is fixed and includes neither the file path nor the read mode, so readers
            // for different files print the same label.
            return "[Configuration Reader: Version='3.6']";
        }

        /// <summary>
        /// Maps the debug flag that disables security to a transport. Null stays null so an absent
        /// setting remains distinguishable, true gives Tcp and false gives Tls. For example, a raw
        /// value "True" parses to true and yields TransportType.Tcp.
        /// </summary>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            if (!securityDisabled.HasValue)
            {
                return null;
            }

            return securityDisabled.Value ? TransportType.Tcp : TransportType.Tls;
        }

        /// <summary>
        /// Matches by case-insensitive substring, so a key containing a marker anywhere is masked.
        /// "connector.ma.sso.tokengeneratingpassword" matches "password" and
        /// "mobile.pooling.connectionstring" matches "connectionstring".
        /// "connector.ma.sso.tokengeneratingusername" matches no marker and is logged in full.
        /// </summary>
        private static bool IsSensitiveKey(string settingsKey)
        {
            return SensitiveKeyMarkers.Any(m => settingsKey.IndexOf(m, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Runs the checks from cheapest to most costly and returns at the first rejection: file
        /// existence, then read mode, then opening the file and comparing its version.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // A missing file is rejected in every mode, before the mode is looked at.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message = "Determined that environment cannot be read as no staging configuration file exists at '" +
                                   PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(
                    new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Default mode accepts any existing file without opening it. A file that cannot be
            // opened or has another version is only discovered when ReadAsync parses it.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader stagingConfigFileReader;
            // Only DataReadException is turned into a rejection here. Any other exception from the
            // environment or the factory escapes CanRead and reaches the caller of IsReadableAsync
            // or ReadAsync unconverted.
            try
            {
                using (var stagingFile = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory
                        .GetStagingConfigFileReader(stagingFile);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // The rejection keeps the caught exception, so the caller can see why the file
                // could not be opened.
                var message = "Determined that environment cannot be read as the configuration file at '" +
                                   PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(
                    new ReadOperationRejectionWithError(ReadOperationDescription, message, e));
            }

            // The reader built here is used only to get the version; ReadAsync builds its own
            // reader.
            var version = stagingConfigFileReader.GetVersion();
            // The comparison is ordinal and exact. "3.6" passes, while "3.60", "3.6.0" or "3.6 "
            // with a trailing space are rejected; a null or empty version is shown as "<empty>" in
            // the message.
            if (!string.Equals(version, "3.6", StringComparison.Ordinal))
            {
                var message = "Determined that environment cannot be read as the staging file configuration " +
                                   "version '" + (string.IsNullOrEmpty(version) ? "<empty>" : version) + "' does not match '" +
                                   "3.6" + "'.";
                return new ReadableStatus(
                    new ReadOperationRejection(ReadOperationDescription, message));
            }

            // This verbose line is written only on the version-checked path; Default mode accepts
            // the file without logging.
            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' " +
                "matches as the correct version.",
                "3.6");

            // Default mode and a matching version return the same static success status, so the
            // status does not show which path accepted the file.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one key and converts it. conversionFunc turns the raw string into T, and
        /// defaultFunc supplies the fallback for a missing key that the mode tolerates. The
        /// fallback is built only when it is needed, so the normal path creates no default.
        /// </summary>
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc)
        {
            string rawValue;
            try
            {
                // Only DataReadException from the lookup is handled below. Any other exception
                // propagates to ReadAsync, which wraps it as BadFormat.
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // A missing key is tolerated only when the mode is not Default and the reason is
                // MissingData. In Default mode every failure is rethrown with its original reason,
                // and in other modes so is every reason other than MissingData.
                if (this.configurationReadMode == ConfigurationReadMode.Default
                    || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                // The default does not pass through conversionFunc, so it can hold a value the
                // parser would never produce, such as string.Empty for the default domain.
                var loadedDefaultValue = defaultFunc.Invoke();
                // Logged at error level even though the read continues. The default is printed
                // through ToString, so an empty nullable default shows as "<null>" and the push
                // mode defaults show as "Bes". This line applies no masking; the defaults for the
                // sensitive keys in this class are all null.
                Logger.Error(
                    "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey,
                    loadedDefaultValue == null ? "<null>" : loadedDefaultValue.ToString());

                // The default is returned as is, without conversion or any further check.
                return loadedDefaultValue;
            }

            try
            {
                // A null raw value reaches conversionFunc unchanged. Identity conversions return
                // it as null, while int.Parse, bool.Parse and Enum.Parse throw
                // ArgumentNullException, which is wrapped as BadFormat below.
                var parsedValue = conversionFunc.Invoke(rawValue);
                // Masking depends only on the key, so both the raw and the parsed form are
                // replaced by "<hidden>" in the verbose log.
                var isSensitive = IsSensitiveKey(settingsKey);
                Logger.Verbose(
                    "Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.",
                    settingsKey,
                    isSensitive ? "<hidden>" : rawValue,
                    isSensitive ? (object)"<hidden>" : parsedValue);
                return parsedValue;
            }
            catch (Exception e)
            {
                // Every conversion exception is wrapped, so the caller sees BadFormat for any
                // cause. Examples are a FormatException such as "abc" for an int key, an
                // OverflowException such as "3000000000" beyond the int range, or an enum name
                // that does not exist.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Loads the MindAlign adaptor section. Every key here falls back to null when a missing
        /// key is tolerated, and string values are taken verbatim, without trimming or checking.
        /// </summary>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var loginServerHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.loginserverhost",
                v => v,
                () => default(string));

            // Ports are parsed with int.Parse and not range-checked here, so "70000" or "-1" is
            // accepted as it is.
            var loginServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.loginserverport",
                v => (int?)int.Parse(v),
                () => default(int?));

            var serverHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.serverhost",
                v => v,
                () => default(string));

            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.serverport",
                v => (int?)int.Parse(v),
                () => default(int?));

            var tomcatHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcathost",
                v => v,
                () => default(string));

            var tomcatPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcatport",
                v => (int?)int.Parse(v),
                () => default(int?));

            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. "yes", "1" or an empty string fail and are reported as BadFormat.
            var tomcatUseHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcatusehttps",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var useWebService = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.usewebservice",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var domain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.domain",
                v => v,
                () => default(string));

            // The lifetime is kept as the plain integer from the file; no unit conversion happens
            // here.
            var tokenLifetimeMinutes = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tokenlifetime.minutes",
                v => (int?)int.Parse(v),
                () => default(int?));

            var tokenGeneratingUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.tokengeneratingusername",
                v => v,
                () => default(string));

            // The password, private key and connection string keys in this section each contain a
            // sensitive marker, so their values never appear in the verbose log.
            var tokenGeneratingPassword = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.tokengeneratingpassword",
                v => v,
                () => default(string));

            var issuer = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.issuer",
                v => v,
                () => default(string));

            var serverPrivateKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.serverprivatekey",
                v => v,
                () => default(string));

            var customPreferencesDatabaseConnectionString = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.custompreferencesdatabaseconnectionstring",
                v => v,
                () => default(string));

            // Arguments are positional, and many neighbours share a type (strings, nullable ints),
            // so this order must match the constructor's parameter order. A swapped pair would
            // still compile.
            var maConfig = new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                serverHost,
                serverPort,
                tomcatHost,
                tomcatPort,
                tomcatUseHttps,
                useWebService,
                domain,
                tokenLifetimeMinutes,
                tokenGeneratingUsername,
                tokenGeneratingPassword,
                issuer,
                serverPrivateKey,
                customPreferencesDatabaseConnectionString);

            return maConfig;
        }

        /// <summary>
        /// Loads the Foundation API section; its keys follow the same missing-key and parsing rules
        /// as the others.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            // The super user name is a plain string and is logged in full, since its key contains
            // no marker.
            var superUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => default(string));

            // Enum.Parse is told to ignore case, so a member name matches in any letter case. It
            // also accepts a numeric string even when no member has that value.
            var authenticationMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => default(FoundationApiAuthenticationMethod?));

            var portNumber = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            // Only the thumbprint comes from the file; the search always uses FindByThumbprint in
            // the local machine's My store. The raw value is passed on as it is, so its spacing
            // and letter case are not normalised here.
            var certSearch = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(
                         v,
                         X509FindType.FindByThumbprint,
                         StoreLocation.LocalMachine,
                         StoreName.My),
                () => default(CertificateSearchCriteria));

            // Port, certificate and HTTPS flag are read as separate keys and are combined only
            // inside the configuration object.
            var https = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // The key contains "encryptionkey", so the value is masked in the log.
            var encryptionKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                () => default(string));

            var foundationApiFeatureConfig = new FoundationApiFeatureConfiguration(
                superUser,
                authenticationMode,
                portNumber,
                certSearch,
                https,
                encryptionKey);

            return foundationApiFeatureConfig;
        }

        /// <summary>
        /// Loads logging and global service settings.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var fileLocation = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => default(string));

            // Logging level and connector type names are matched ignoring case.
            var loggingLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true),
                () => default(LoggingLevel?));

            var adaptorType = this.GetSettingsValue(stagingConfigFileReader,
                "global.service.connectortype",
                v => (AdaptorType?)Enum.Parse(typeof(AdaptorType), v, true),
                () => default(AdaptorType?));

            var staticPort = this.GetSettingsValue(stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            // In a tolerant mode a missing flag is passed on as null rather than false.
            var composingStateEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var disableInstantMessaging = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.disableim",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var maxConcurrentFilesDownload = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => (int?)int.Parse(v),
                () => default(int?));

            var maxConcurrentFilesUpload = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => (int?)int.Parse(v),
                () => default(int?));

            var messageMaxLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => (int?)int.Parse(v),
                () => default(int?));

            var storyMaxLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => (int?)int.Parse(v),
                () => default(int?));

            // The upload size is parsed as an int. A kilobyte count above int.MaxValue overflows
            // and is reported as BadFormat.
            var maximumUploadFileSizeKb = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => (int?)int.Parse(v),
                () => default(int?));

            // GeneralConfiguration takes the logging level before the file location, the reverse
            // of the read order above. Its nullable ints and bools are passed by position, so a
            // reordering would still compile.
            var generalConfig = new GeneralConfiguration(
                loggingLevel,
                fileLocation,
                adaptorType,
                staticPort,
                maxConcurrentFilesDownload,
                maxConcurrentFilesUpload,
                maximumUploadFileSizeKb,
                disableInstantMessaging,
                composingStateEnabled,
                messageMaxLength,
                storyMaxLength);

            return generalConfig;
        }

        /// <summary>
        /// Loads the UCMA adaptor section, including Active Directory, group chat and debug
        /// settings.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Each boolean here stays null when a missing key is tolerated, so "not set" reaches
            // the configuration as null rather than false.
            var autoProvisioningEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var applicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => default(string));

            var serverVersion = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => default(UcmaServerVersion?));

            var serverName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => default(string));

            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => (int?)int.Parse(v),
                () => default(int?));

            var listenPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => (int?)int.Parse(v),
                () => default(int?));

            // The certificate search uses the same fixed find type and store as the other
            // thumbprint keys.
            var certificateSearch = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => default(CertificateSearchCriteria));

            var autoProvision = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var lookupServerAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => default(string));

            var activeDirectoryAutoDiscover = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var forestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => default(string));

            var activeDirectoryServerName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => default(string));

            var activeDirectoryUseDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // The port is read whatever value the use-default-port flag has; the two keys are
            // independent here.
            var activeDirectoryPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            var activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var activeDirectoryNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => default(string));

            var useMultipleForests = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usemultipleforests",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var activeDirectorySearchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => default(string));

            // This is the only key in the section whose tolerated fallback is string.Empty instead
            // of null, so the configuration receives an empty domain when the key is missing.
            var activeDirectoryDefaultDomain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => string.Empty);

            var localPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => default(string));

            var logGroupChatSignalPostings = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // Debug keys are read like all the others, so in Default mode the file must still
            // contain them.
            var exposeUcmaNetAndSipStackMessageLogging = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // The nullable bool is read first and then mapped by GetTransportType. A missing key
            // in a tolerant mode therefore yields a null transport rather than Tcp or Tls.
            var debugTransportType = GetTransportType(this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.security.disabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?)));

            var debugSipAuthenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => default(SipAuthenticationProtocol?));

            // The constructor receives 24 values by position. logGroupChatSignalPostings is read
            // before the debug keys but passed last, after them.
            var ucmaConfig = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                applicationId,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateSearch,
                autoProvision,
                lookupServerAddress,
                activeDirectoryAutoDiscover,
                forestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                useMultipleForests,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                localPreferencesRepository,
                exposeUcmaNetAndSipStackMessageLogging,
                debugTransportType,
                debugSipAuthenticationProtocol,
                logGroupChatSignalPostings);

            return ucmaConfig;
        }

        /// <summary>
        /// Loads the mobile chat section.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var hostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => default(string));

            // Like every port in this class, the value is parsed without a range check.
            var socketServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserverport",
                v => (int?)int.Parse(v),
                () => default(int?));

            var proxyChallengeResponseUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.challengeresponseurl",
                v => v,
                () => default(string));

            var proxyFileServerBaseUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.fileserverbaseurl",
                v => v,
                () => default(string));

            var webServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.webservice.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            var fileServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fileserver.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            var securityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.security.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var certificateSearch = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.security.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria));

            var bbmdsUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb.mdsurl",
                v => v,
                () => default(string));

            var bbPushPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb.pushport",
                v => (int?)int.Parse(v),
                () => default(int?));

            var bb10MdsUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb10.mdsurl",
                v => v,
                () => default(string));

            // Unlike mobile.bb.pushport, this value stays the raw string, so no numeric parsing
            // happens for it here.
            var bb10PushPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb10.pushport",
                v => v,
                () => default(string));

            var ldapPath = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.ldappath",
                v => v,
                () => default(string));

            // ParseAsCollection splits the list, and each entry is parsed as a platform name
            // ignoring case; one unknown entry fails the whole key with BadFormat. ToList makes
            // the parsing run at once inside GetSettingsValue's try rather than later, outside it.
            var mobilePlatforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                         .Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true))
                         .ToList(),
                () => default(List<MobileChatPlatformIdentifier>));

            var apnsCert = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria));

            var apnsHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => default(string));

            var apnsPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            // Both push modes are non-nullable. A missing key, when tolerated, falls back to Bes
            // rather than null, while a value that is present must still parse.
            var bbPushMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb.pushmode",
                v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true),
                () => BlackBerryPushConnectionType.Bes);

            var bb10PushMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.bb10.pushmode",
                v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true),
                () => BlackBerryPushConnectionType.Bes);

            var gcmUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.gcm.url",
                v => v,
                () => default(string));

            var poolingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // The key contains "connectionstring", so the value is masked in the log.
            var poolingConnectionString = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => default(string));

            // Arguments follow the read order above.
            var mobileConfig = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                proxyChallengeResponseUrl,
                proxyFileServerBaseUrl,
                webServicePort,
                fileServerPort,
                securityEnabled,
                certificateSearch,
                bbmdsUrl,
                bbPushPort,
                bb10MdsUrl,
                bb10PushPort,
                ldapPath,
                mobilePlatforms,
                apnsCert,
                apnsHostname,
                apnsPort,
                bbPushMode,
                bb10PushMode,
                gcmUrl,
                poolingEnabled,
                poolingConnectionString);

            return mobileConfig;
        }

        /// <summary>
        /// Loads the SharePoint API section.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var sharepointApiPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            var sharepointApiCertSearch = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria));

            // ParseAsCollection is passed as a method group and its result is kept as returned. A
            // missing key, when tolerated, yields null, not an empty collection.
            var authorizedHosts = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.authentication.authorizedhosts",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => default(IEnumerable<string>));

            var sharepointConfig = new SharePointFeatureConfiguration(
                sharepointApiPort,
                sharepointApiCertSearch,
                authorizedHosts);

            return sharepointConfig;
        }

        /// <summary>
        /// Loads the add-in switch and its URL rewrite rules.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // Rules come from ParseAsDictionary. A missing key, when tolerated, yields a null
            // dictionary, not an empty one.
            var urlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => default(IDictionary<string, string>));

            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        /// <summary>
        /// Loads the web client section; the long-poll, session timeout and private API keys come
        /// from the global namespace but feed this section.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.authenticationmethod",
                v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true),
                () => default(WebAuthenticationMethod?));

            var groupSizePresenceThreshold = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.groupsizepresencethreshhold",
                v => (int?)int.Parse(v),
                () => default(int?));

            var exampleUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.exampleusername",
                v => v,
                () => default(string));

            var savePreferencesInterval = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.saveprefsinterval.seconds",
                v => (int?)int.Parse(v),
                () => default(int?));

            var longPoll = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.longpoll.seconds",
                v => (int?)int.Parse(v),
                () => default(int?));

            var defaultUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.defaultusername",
                v => v,
                () => default(string));

            var useSso = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.usesso",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var helpUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.helpurl",
                v => v,
                () => default(string));

            var homeUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.homeurl",
                v => v,
                () => default(string));

            var productName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.productname",
                v => v,
                () => default(string));

            var platformName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.platformname",
                v => v,
                () => default(string));

            var privateHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.https",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var privatePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.port",
                v => (int?)int.Parse(v),
                () => default(int?));

            var privateCertSearch = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria));

            var enableThreading = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enablethreading",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var enableProfilPictures = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableprofilepictures",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var enableVersionSwitching = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableversionswitching",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            var timeoutSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.timeout.seconds",
                v => (int?)int.Parse(v),
                () => default(int?));

            var welcomeMessageText = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagetext",
                v => v,
                () => default(string));

            var welcomeMessageLink = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagelink",
                v => v,
                () => default(string));

            // Theme and view are parsed case-sensitively, unlike the other enums in this class, so
            // a value that differs only in letter case fails with BadFormat.
            var theme = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.theme",
                v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false),
                () => default(WebClientTheme?));

            var view = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.view",
                v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false),
                () => default(WebClientView?));

            var logoutWhenIdle = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.logoutwhenidle",
                v => (bool?)bool.Parse(v),
                () => default(bool?));

            // The idle timeout is kept as the plain integer from the file; no unit conversion
            // happens here.
            var idleTimeoutMinutes = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.idletimeout",
                v => (int?)int.Parse(v),
                () => default(int?));

            // The constructor receives 24 values by position, in the same order as the reads
            // above.
            var gcwaConfig = new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshold,
                exampleUsername,
                savePreferencesInterval,
                longPoll,
                defaultUsername,
                useSso,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                privateHttps,
                privatePort,
                privateCertSearch,
                enableThreading,
                enableProfilPictures,
                enableVersionSwitching,
                timeoutSeconds,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                logoutWhenIdle,
                idleTimeoutMinutes);

            return gcwaConfig;
        }
    }
}
