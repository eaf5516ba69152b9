/*
 * Reads a version 19.4 staging configuration file from a configuration environment and turns it
 * into a ConfigurationBundle made of eight section objects. CanRead decides whether the file can
 * be read: the file must exist and, unless the read mode is Default, it is opened through the
 * factory and its version must equal "19.4" exactly. ReadAsync runs that check again and throws
 * ArgumentException on rejection, then opens the file, gets a staging config file reader and runs
 * the section loaders one after another, each pulling its keys through GetSettingsValue. The read
 * mode also governs missing keys: outside Default mode a missing key gets a per-key default, while
 * a value that fails to parse always becomes a BadFormat read error.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
    /// <summary>
    /// Loads a staging configuration from a staging configuration file.
    /// </summary>
    /// <remarks>Version <c>19.4</c>.</remarks>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Used both in the operation description and as the label reported in rejections, so every
        /// status and result from this reader carries the same name.
        /// </summary>
        private const string OperationName = "Read configuration v19.4";

        /// <summary>
        /// One description is shared by every instance. It is attached to successful statuses, to
        /// rejections and to the ReadResult, so callers can tell which reader produced each of
        /// them.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription(OperationName);

        /// <summary>
        /// Cached success status, returned from both success paths of CanRead, so a readable
        /// environment never causes a new status to be allocated.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState =
            new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an open stream into an IStagingConfigFileReader. It is called once per readability
        /// check in non-Default mode and once per ReadAsync, so in non-Default mode the file is
        /// parsed twice for one read.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Controls two things: whether CanRead inspects the file's version, and whether
        /// GetSettingsValue may replace a missing key with a default. In Default mode neither
        /// happens.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Path handed to the environment for the existence check and for opening the file. It is
        /// passed through unchanged; only log and rejection messages turn it into an absolute path.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Nothing is validated here. A null factory or path shows up only when CanRead or
        /// ReadAsync first uses it.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses the relative file name "staging.config". How it resolves depends on the
        /// environment's FileExists and OpenFileForReading; the log line in ReadAsync resolves it
        /// against the process's current directory.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <summary>
        /// All the work is synchronous, so the status is wrapped in an already completed task and
        /// the method never yields.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// Rejection is reported by exception here rather than by status, so callers are expected
        /// to check IsReadableAsync first if they do not want to catch ArgumentException.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again instead of trusting an earlier IsReadableAsync call,
            // because the file may have changed or been deleted between the two calls.
            var readableState = CanRead(environment);
            if (!readableState.IsReadable)
            {
                // Joins the rejected operations with commas. With one rejection the message holds
                // that single entry inside quotes; the text depends on how each rejection formats
                // itself.
                var message = "The environment cannot be read by this reader due to '" +
                              string.Join(",", readableState.RejectedOperations) +
                              "'";
                // This throw comes before the try block, so it escapes as ArgumentException and is
                // never wrapped into a BadFormat DataReadException.
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves a relative path against the current working directory,
                // so the logged path may differ from what the environment actually opens if the
                // environment maps paths another way.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "19.4",
                    Path.GetFullPath(stagingConfigFilePath));
                IStagingConfigFileReader stagingConfigReader;
                // The stream is disposed as soon as the factory returns, and the reader is then
                // used for every key. The factory must therefore take everything it needs from the
                // stream during GetStagingConfigFileReader.
                using (var stream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigReader = configFileReaderFactory.GetStagingConfigFileReader(stream);
                }

                // The sections load one after another, and the first exception stops the whole
                // read with no partial bundle. The load order does not match the constructor order
                // below, which starts with the Foundation API section.
                var general = LoadGeneralConfiguration(stagingConfigReader);
                var foundationApiFeature = LoadFoundationApiFeatureConfiguration(stagingConfigReader);
                var ucmaAdaptor = LoadUcmaAdaptorConfiguration(stagingConfigReader);
                var mobileFeature = LoadMobileChatFeatureConfiguration(stagingConfigReader);
                var webFeature = LoadWebClientFeatureConfiguration(stagingConfigReader);
                var addIns = LoadAddInsConfiguration(stagingConfigReader);
                var callRouting = LoadCallRoutingConfiguration(stagingConfigReader);
                var groupAlias = LoadGroupAliasesConfiguration(stagingConfigReader);

                // The bundle's constructor is positional: foundation API first, then general. Keep
                // the arguments matched to its parameter list when adding a section.
                var bundle = new ConfigurationBundle(foundationApiFeature, general, ucmaAdaptor, mobileFeature,
                    webFeature, addIns, callRouting, groupAlias);
                // The result carries the same static description as the readable status, tying it
                // to this reader.
                return
                    Task.FromResult(new ReadResult<ConfigurationBundle>(bundle,
                        ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Read errors that already carry a reason, such as MissingData from a key in
                // Default mode or BadFormat from a parse, are rethrown unchanged so their
                // FailureReason survives.
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is reported as BadFormat with the original exception as inner
                // exception. This covers an I/O error while opening the file, a fault in the
                // factory or an exception from GetAdvancedSettings.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        public override string ToString()
        {
            // Fixed text; it names only the version and not the instance's path or read mode.
            return "[Configuration Reader: Version='19.4']";
        }

        /// <summary>
        /// Returns a status rather than throwing for the expected rejections. Exceptions other than
        /// DataReadException, such as an I/O failure while opening, still propagate to the caller.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Existence is checked first in every mode, so a missing file is rejected without the
            // factory ever being called.
            if (!environment.FileExists(stagingConfigFilePath))
            {
                // TryGetAbsolutePath is used only for the message text. The existence check itself
                // used the raw path.
                var reason = "Determined that environment cannot be read as no staging configuration file exists" +
                             " at '" + PathResolver.TryGetAbsolutePath(stagingConfigFilePath) +
                             "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // In Default mode the file is not opened here, so a wrong version or an unparsable
            // file is found only later by ReadAsync, and surfaces as an exception there.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader reader;
            try
            {
                // Opens and parses the file only to read its version. The reader built here is
                // thrown away, and ReadAsync builds its own.
                using (var stream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    // Only DataReadException from the factory becomes a rejection. It is caught
                    // whatever its FailureReason is.
                    reader = configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                var reason = "Determined that environment cannot be read as the configuration file" +
                             " at '" + PathResolver.TryGetAbsolutePath(stagingConfigFilePath) +
                             "' cannot be opened.";
                // Unlike the plain rejections, this one keeps the factory's exception, so callers
                // can see why the file could not be opened.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, ex));
            }

            // The version string comes from the parsed file. The checks below treat null and empty
            // the same way in the message.
            var encounteredVersion = reader.GetVersion();
            // The message is built before the comparison, including when the version matches and
            // the message goes unused. Null or empty prints as "<empty>", so a file with no
            // version reads "version '<empty>' does not match '19.4'".
            var rejectionMessage = "Determined that environment cannot be read as the staging file configuration" +
                                   " version '" + (string.IsNullOrEmpty(encounteredVersion) ? "<empty>" : encounteredVersion) +
                                   "' does not match '19.4'.";
            // Ordinal, exact comparison: "19.4" passes, while "19.40", " 19.4" or "19.4.0" are all
            // rejected. Null never equals "19.4".
            if (!string.Equals(encounteredVersion, "19.4", StringComparison.Ordinal))
            {
                // A version mismatch is a plain rejection with no inner exception, since nothing
                // failed while reading.
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    rejectionMessage));
            }

            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration" +
                " version '{0}' matches as the correct version.",
                "19.4");
            // Same cached instance as the Default-mode path, so callers cannot tell from the
            // status whether the version was actually checked.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Loads the corresponding configuration value from the <paramref name="settingsKey"/> into type <typeparamref name="T"/>.
        /// Uses the supplied <paramref name="conversionFunc"/> and <paramref name="defaultFunc"/> to convert the data to the specified
        /// type and obtain a default value respectively.
        /// </summary>
        /// <typeparam name="T">The target type to convert the configuration value into.</typeparam>
        /// <param name="stagingConfigFileReader">The configuration file reader to use to obtain the data.</param>
        /// <param name="settingsKey">The configuration key to load the configuration value from.</param>
        /// <param name="conversionFunc">
        /// A function to use to convert the configuration data into the specified type <typeparamref name="T"/>.
        /// </param>
        /// <param name="defaultFunc">
        /// A function to use to obtain the default value to use if the configuration data is missing and the <see cref="configurationReadMode"/>
        /// is not <see cref="ConfigurationReadMode.Default"/>.
        /// </param>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader,
                                      string settingsKey,
                                      Func<string, T> conversionFunc,
                                      Func<T> defaultFunc)
        {
            // Two separate try blocks keep the two failure kinds apart: lookup failures may fall
            // back to a default, but conversion failures never do.
            string data;
            try
            {
                // The reader reports a missing key by throwing a DataReadException with
                // MissingData, not by returning a sentinel value.
                data = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // The default is used only when both conditions hold: the mode is not Default and
                // the reason is MissingData. In Default mode a missing "logging.level" rethrows.
                // In any other mode it returns null. Any other reason is rethrown in every mode.
                if (configurationReadMode == ConfigurationReadMode.Default ||
                    ex.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    // Rethrows with the original stack and reason. ReadAsync then passes the
                    // exception on unchanged, because it is already a DataReadException.
                    throw;
                }

                // The default is produced on demand, so a default function runs only for keys that
                // are actually missing.
                var defaultValue = defaultFunc();
                // Logged at error level even though reading goes on. The default value's ToString
                // is shown, null as "<null>", and string.Empty appears as ''.
                Logger.Error(
                    "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey, (defaultValue == null) ? "<null>" : defaultValue.ToString());
                // The default skips conversionFunc entirely, so the default must already be of
                // type T and is never parsed.
                return defaultValue;
            }

            try
            {
                // Conversion runs on the raw string. Any exception it throws, such as
                // FormatException or OverflowException from int.Parse or ArgumentException from
                // Enum.Parse, is caught below.
                var result = conversionFunc(data);
                // Only the key is logged, never the value.
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
                return result;
            }
            catch (Exception ex)
            {
                // The message includes the raw value. For example, "foundationapi.service.port"
                // set to "80a" fails int.Parse and gives "Failed to parse value '80a' for
                // configuration key 'foundationapi.service.port'…" with reason BadFormat.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + data +
                                                                            "' for configuration key '" + settingsKey +
                                                                            "' from settings. See inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads the Foundation API feature configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read settings.</returns>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // An identity conversion never throws, so this key can fail only in the lookup step.
            // In non-Default mode a missing key becomes null.
            var foundationApiSuperuser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum.Parse ignores case here, so "windows" matches a member spelled "Windows". It
            // also accepts numeric strings, so "1" parses even if no member has that value.
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?) Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => null);
            // The cast to int? lets null serve as the default, so a missing port is null rather
            // than 0. "65536" still parses, since int.Parse enforces only the Int32 range.
            var port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?) int.Parse(v),
                () => null);
            var searchChannelsTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.searchchannels.timeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            // Only wraps the thumbprint string with fixed search options: find by thumbprint in
            // the local machine's personal (My) store. No certificate is looked up here.
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            // bool.Parse accepts "true" or "false" in any case, with surrounding whitespace.
            // Values such as "1" or "yes" throw and become BadFormat. The value goes to the
            // constructor in the fifth position.
            var securityEnabled = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.security.disabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // Read with an identity conversion and a null default, like the superuser key.
            var encryptionKey =GetSettingsValue(stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey", v => v, () => null);

            // The constructor is positional, and searchChannelsTimeoutSeconds goes last even
            // though it is read fourth. Several arguments share the types int? and string, so a
            // misordered argument still compiles.
            var configuration = new FoundationApiFeatureConfiguration(
                foundationApiSuperuser,
                authenticationMethod,
                port,
                certificateSearchCriteria,
                securityEnabled,
                encryptionKey,
                searchChannelsTimeoutSeconds);

            return configuration;
        }

        /// <summary>
        /// Reads the global configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read configuration settings.</returns>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Declared as string rather than var, which makes T in GetSettingsValue string.
            string logFileLocation =
                GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v,
                    () => null);
            // The level is parsed from its name ignoring case. A misspelled level makes the whole
            // read fail as BadFormat, in every mode.
            var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level",
                v => (LoggingLevel?) Enum.Parse(typeof(LoggingLevel), v, true),
                () => null);
            // A missing value becomes null in non-Default mode, like every key in this section
            // except setUserPhotoEnabled.
            var serviceInfoPort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port",
                v => (int?) int.Parse(v),
                () => null);

            // The value is split into items, and each item is parsed as an enum ignoring case. One
            // bad item fails the whole key with BadFormat; no partial list is kept. The result is
            // passed as the constructor's "normalModalities" argument.
            var normalModalities = GetSettingsValue(stagingConfigFileReader,
                "global.optionalmodalities",
                v =>
                    StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                        .Select(p => (UserConfigurableModalitiesIdentifier) Enum.Parse(
                            typeof(UserConfigurableModalitiesIdentifier),
                            p, true)).ToList(),
                () => null);

            // Same parsing as the optional modalities but with a different enum. The constructor
            // takes supported modalities before the optional ones.
            var supportedModalities = GetSettingsValue(stagingConfigFileReader,
                "global.supportedmodalities",
                v =>
                    StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                        .Select(p => (AdminConfigurableModalitiesIdentifier) Enum.Parse(
                            typeof(AdminConfigurableModalitiesIdentifier),
                            p, true)).ToList(),
                () => null);

            // Parsed as a nullable bool, so a missing key in non-Default mode leaves the setting
            // unset instead of false.
            var messageComposingNotificationEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled",
                v => (bool?) bool.Parse(v),
                () => null);

            // The download and upload limits are separate keys, and each may be missing on its
            // own.
            var downloadMaxConcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?) int.Parse(v),
                () => null);
            var uploadMaxConcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?) int.Parse(v),
                () => null);

            // Maximum lengths are parsed as plain Int32 values. Zero or negative numbers pass
            // unchanged.
            var messageMaxLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?) int.Parse(v),
                () => null);

            var storyMaxLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?) int.Parse(v),
                () => null);

            // The size is read in kilobytes, as the key says. No unit conversion happens here.
            var uploadMaxSizeKb = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb",
                v => (int?) int.Parse(v),
                () => null);

            // Identity conversion, so the token is passed on exactly as read.
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);

            // The proxy settings are four independent keys. Nothing here checks that they agree,
            // for example that an address is present when the proxy is enabled.
            var httpProxyEnabled = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled",
                v => (bool?) bool.Parse(v), () => null);
            var httpProxyUseSystemDefault = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault",
                v => (bool?) bool.Parse(v), () => null);
            var httpProxyAddress = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", v => v, () => null);
            // The method group is used directly as the conversion, so its return type decides T.
            // The default is null.
            var httpProxyBypassList = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => null);

            // One of the few keys with a non-null default: a missing value in non-Default mode
            // disables setting the user photo.
            var setUserPhotoEnabled = GetSettingsValue(stagingConfigFileReader, "global.setuserphoto.enabled", v => (bool?)bool.Parse(v),
                () => (bool?)false);

            // Read straight from the reader rather than through GetSettingsValue, so no default or
            // per-key wrapping applies. Its failures reach the catch blocks in ReadAsync directly.
            var advancedSettings = stagingConfigFileReader.GetAdvancedSettings();

            // Positional arguments; note that logging level comes before file location, the
            // reverse of the read order.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                serviceInfoPort,
                downloadMaxConcurrent,
                uploadMaxConcurrent,
                uploadMaxSizeKb,
                supportedModalities,
                normalModalities,
                messageComposingNotificationEnabled,
                messageMaxLength,
                storyMaxLength,
                licenseToken,
                httpProxyEnabled,
                httpProxyUseSystemDefault,
                httpProxyAddress,
                (httpProxyBypassList ?? Enumerable.Empty<string>()).ToList(),
                setUserPhotoEnabled,
                advancedSettings);

            // The list arguments other than the bypass list may still be null when their keys were
            // missing.
            return generalConfiguration;
        }

        /// <summary>
        /// Reads the UCMA adaptor configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read configuration settings.</returns>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Every UCMA key uses a null default except the active directory default domain, which
            // defaults to an empty string.
            var autoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // Identity conversion; the application id is passed on as read.
            var autoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            // The server version is parsed as an enum name ignoring case. An unknown version fails
            // the read with BadFormat.
            var ucmaServerVersion = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?) Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => null);
            var ucmaServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v,
                () => null);
            // The server port and the listen port are separate keys, and each becomes null
            // independently when missing.
            var ucmaServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport",
                v => (int?) int.Parse(v),
                () => null);
            var ucmaListenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport",
                v => (int?) int.Parse(v),
                () => null);
            // Same fixed thumbprint search options as the other certificate keys: thumbprint match
            // in the local machine's personal store.
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);

            // The group chat settings start here; the pool settings are read at the end of this
            // method.
            var groupChatAutoProvisionEnabled = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision", v => (bool?) bool.Parse(v),
                () => null);
            var lookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress",
                v => v, () => null);

            // The active directory settings follow: discovery flag, forest and server names, port
            // options, timeout, naming context, filter and domain. No combination of them is
            // checked here.
            var activeDirectoryAutoDiscover =
                GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover",
                    v => (bool?) bool.Parse(v),
                    () => null);
            var forestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname",
                v => v,
                () => null);
            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername",
                v => v, () => null);
            // The default-port flag and the explicit port are independent keys, and both are
            // passed on even if they conflict.
            var useDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport",
                v => (bool?) bool.Parse(v), () => null);
            var port = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?) int.Parse(v),
                () => null);
            // The timeout is taken as a count of seconds, as the key says, and is not converted to
            // a TimeSpan.
            var timeoutSeconds = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.timeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            var useDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?) bool.Parse(v),
                () => null);
            var namingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v,
                () => null);
            // The filter is kept as raw text and not validated.
            var searchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v,
                () => null);
            // A missing default domain in non-Default mode gives string.Empty rather than null,
            // and the error log shows it as ''.
            var defaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v,
                () => string.Empty);

            var localPreferencesRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository",
                v => v,
                () => null);
            var localServerHostname = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.localserverhostname", v => v,
                () => null);
            // Platform connection settings follow, including the SIP authentication protocol enum.
            var platformUseUntrustedConnection = GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.useuntrustedconnection",
                v => (bool?) bool.Parse(v),
                () => null);
            var securityDisabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.security.disabled",
                v => (bool?) bool.Parse(v), () => null);
            // Enum name parsed ignoring case; an unknown protocol name fails the read with
            // BadFormat.
            var sipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader, "connector.ucma.platform.sipauthenticationprotocol", v =>
                (SipAuthenticationProtocol?) Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => null);
            // The group membership flag and the group name are independent keys.
            var activeDirectoryGroupMembershipEnabled = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled", v => (bool?) bool.Parse(v),
                () => null);
            var activeDirectoryGroupMembershipGroupName = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name", v => v,
                () => null);
            // Saving and loading of conversation history are read as separate flags.
            var conversationHistorySavingEnabled = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.conversationhistory.savingenabled", v => (bool?) bool.Parse(v),
                () => null);
            var conversationHistoryLoadingEnabled = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.conversationhistory.loadingenabled", v => (bool?) bool.Parse(v),
                () => null);
            var customPreferencesRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.custompreferencesrepository",
                v => v,
                () => null);
            // The Exchange discovery settings are a flag, a flag for default URLs and an optional
            // URL list. Nothing here requires the list when default URLs are turned off.
            var exchangeAutoDiscoveryEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var exchangeAutoDiscoveryUseDefaultUrls = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.usedefaulturls",
                v => (bool?) bool.Parse(v),
                () => null);
            // The collection is passed as returned, and stays null when missing, unlike the
            // general section's bypass list, which is replaced with an empty list.
            var exchangeAutoDiscoveryUrls = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.urls",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => null);
            var ewsUrl =
                GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.ewsurl", v => v, () => null);
            var privateFileTransferCache = GetSettingsValue(stagingConfigFileReader, "connector.ucma.privatefiletransfercache",
                v => v,
                () => null);
            // The idle and away timeouts are plain integers; no unit is applied here.
            var sessionIdleTimeout = GetSettingsValue(stagingConfigFileReader, "connector.ucma.session.idletimeout",
                v => (int?) int.Parse(v),
                () => null);
            var sessionAwayTimeout = GetSettingsValue(stagingConfigFileReader, "connector.ucma.session.awaytimeout",
                v => (int?) int.Parse(v),
                () => null);
            var declineIncomingConversationsWhileAway = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.session.declineincomingconversationswhileaway", v => (bool?) bool.Parse(v),
                () => null);
            // The multiple-pools flag and the pool address list are independent keys.
            var groupChatUseMultiplePools = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.groupchat.usemultiplepools", v => (bool?) bool.Parse(v),
                () => null);
            var groupChatPoolAddresses =
                GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.pooladdresses",
                    StagingConfigurationValueParserSerializer.ParseAsCollection,
                    () => null);

            // This constructor takes 39 positional arguments. The group membership pair comes
            // right after defaultDomain, ahead of the repository settings, which differs from the
            // read order.
            var ucmaConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
                ucmaServerName,
                ucmaServerPort,
                ucmaListenPort,
                certificateSearchCriteria,
                groupChatAutoProvisionEnabled,
                lookupServerAddress,
                activeDirectoryAutoDiscover,
                forestName,
                serverName,
                useDefaultPort,
                port,
                timeoutSeconds,
                useDefaultNamingContext,
                namingContext,
                searchFilter,
                defaultDomain,
                activeDirectoryGroupMembershipEnabled,
                activeDirectoryGroupMembershipGroupName,
                localPreferencesRepository,
                localServerHostname,
                platformUseUntrustedConnection,
                securityDisabled,
                sipAuthenticationProtocol,
                conversationHistorySavingEnabled,
                conversationHistoryLoadingEnabled,
                customPreferencesRepository,
                exchangeAutoDiscoveryEnabled,
                exchangeAutoDiscoveryUseDefaultUrls,
                exchangeAutoDiscoveryUrls,
                ewsUrl,
                privateFileTransferCache,
                sessionIdleTimeout,
                sessionAwayTimeout,
                declineIncomingConversationsWhileAway,
                groupChatUseMultiplePools,
                groupChatPoolAddresses
            );
            // Nullable fields stay null wherever keys were missing in non-Default mode.
            return ucmaConfiguration;
        }

        /// <summary>
        /// Reads the Mobile Chat feature configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read settings.</returns>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The first of several certificate keys in this section, each with the same fixed
            // thumbprint search options.
            var webServiceCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var hostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v,
                () => null);
            // Each mobile service has its own security-disabled flag and its own certificate key.
            var socketServerSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.disabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var identificationServiceSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.disabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var sessionServiceSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.disabled",
                v => (bool?) bool.Parse(v),
                () => null);
            var socketServerCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var identificationServiceCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var sessionServiceCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            // Read as a nullable bool with a null default, like most flags here.
            var overrideConfiguration = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration",
                v => (bool?) bool.Parse(v),
                () => null);
            var longPollingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // The socket server, identification service and session service ports are separate
            // keys.
            var socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", v => (int?) int.Parse(v),
                () => null);
            // The proxy URLs are kept as raw strings; nothing here parses them as URIs.
            var externalDownloadServiceBaseUrl = GetSettingsValue(stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl", v => v,
                () => null);
            var sessionServiceBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.sessionservicebaseurl",
                v => v,
                () => null);
            var identificationServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port",
                v => (int?) int.Parse(v),
                () => null);
            var sessionServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", v => (int?) int.Parse(v),
                () => null);
            // Platform names are split and parsed as enums ignoring case. One unknown name fails
            // the whole key with BadFormat.
            var platforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms",
                v =>
                    StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                        .Select(p => (MobileChatPlatformIdentifier) Enum.Parse(
                            typeof(MobileChatPlatformIdentifier),
                            p, true)).ToList(),
                () => null);
            // The APNs settings are revocation check, certificate, host, port and disabled flag,
            // each read on its own.
            var apnsCertificateRevocationCheckDisabled = GetSettingsValue(stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled", v => (bool?) bool.Parse(v),
                () => null);
            var apnsCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var apnsHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v,
                () => null);
            var apnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?) int.Parse(v),
                () => null);
            var apnsDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.apns.disabled", v => (bool?) bool.Parse(v),
                () => null);
            // Identity conversion; the URL is passed on as read.
            var fcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", v => v, () => null);
            // The pooling flag and connection string are independent keys; the connection string
            // is passed through as read.
            var poolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => (bool?) bool.Parse(v),
                () => null);
            var poolingConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v,
                () => null);
            var sessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled",
                v => (bool?) bool.Parse(v),
                () => null);
            // The timeout is an integer in seconds, as the key says.
            var sessionExpirationTimeoutIntervalSeconds = GetSettingsValue(stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds", v => (int?) int.Parse(v),
                () => null);
            // The three policy flags default to true when missing in non-Default mode, so absent
            // policies turn the restrictions on.
            var policiesCopyPasteDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => (bool?) bool.Parse(v),
                () => (bool?)true);
            var policiesNotificationConversationInformationDisabled = GetSettingsValue(stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled", v => (bool?) bool.Parse(v),
                () => (bool?)true);
            var policiesNotificationMessagePreviewDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?) bool.Parse(v),
                () => (bool?)true);
            // The two notification policies are passed with message preview before conversation
            // information, the reverse of their read order. Both are bool?, so swapping them would
            // still compile.
            var mobileChatConfiguration = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                externalDownloadServiceBaseUrl,
                sessionServiceBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificateSearchCriteria,
                identificationServiceSecurityDisabled,
                identificationServiceCertificateSearchCriteria,
                overrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificateSearchCriteria,
                webServiceCertificateSearchCriteria,
                platforms,
                apnsCertificateSearchCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                apnsDisabled,
                longPollingEnabled,
                fcmUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutIntervalSeconds,
                policiesCopyPasteDisabled,
                policiesNotificationMessagePreviewDisabled,
                policiesNotificationConversationInformationDisabled);
            // The certificate criteria arguments stay null for missing thumbprints.
            return mobileChatConfiguration;
        }

        /// <summary>
        /// Reads the add-ins feature configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read settings.</returns>
        /// <remarks>The URL rewrite rules are expected to be a dictionary encoded as a delimited string of key value pairs.</remarks>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Both add-in keys use null defaults in non-Default mode.
            var enabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?) bool.Parse(v),
                () => null);
            // Parsed as a dictionary by the shared parser; a malformed pair string fails the key
            // with BadFormat.
            var urlRewriteRules = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            // The flag and the rules are passed on without cross-checking.
            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        /// <summary>
        /// Reads the web client feature configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read settings.</returns>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The long-polling timeout is an integer in seconds, as the key says.
            var longPollingSessionTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "web.longpolling.sessiontimeoutseconds",
                v => (int?) int.Parse(v),
                () => null);
            var securityDisabled = GetSettingsValue(stagingConfigFileReader, "web.service.security.disabled",
                v => (bool?) bool.Parse(v), () => null);
            var port = GetSettingsValue(stagingConfigFileReader, "web.service.port", v => (int?) int.Parse(v),
                () => null);
            // Service certificate; the authentication certificate below uses the same fixed search
            // options.
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "web.service.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var sessionExpirationTimeoutSeconds = GetSettingsValue(stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds", v => (int?) int.Parse(v),
                () => null);
            // Mechanism names are split and parsed ignoring case. One unknown mechanism fails the
            // whole key with BadFormat.
            var authenticationMechanisms = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.mechanisms",
                v =>
                    StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                        .Select(p => (AuthenticationMechanism) Enum.Parse(
                            typeof(AuthenticationMechanism),
                            p, true)).ToList(),
                () => null);
            // A single enum value parsed ignoring case, passed as nullable.
            var windowsAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.windowsprotocol", v =>
                    (WindowsAuthenticationProtocol?) Enum.Parse(typeof(WindowsAuthenticationProtocol),
                        v, true),
                () => null);
            var authenticationHttpHeaderName = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.httpheadername", v => v,
                () => null);
            var authenticationCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.certificatethumbprint", v => new CertificateSearchCriteria(v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            // The two redirect URLs are raw strings. The constructor takes the logoff URL before
            // the authentication-failure URL.
            var redirectUrlAuthenticationFailure = GetSettingsValue(stagingConfigFileReader,
                "web.redirecturl.authenticationfailure", v => v,
                () => null);
            var redirectUrlLogoff = GetSettingsValue(stagingConfigFileReader, "web.redirecturl.logoff", v => v, () => null);
            // Defaults to false when missing in non-Default mode, so mechanism selection stays
            // off.
            var mechanismSelectionEnabled = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled", v => (bool?) bool.Parse(v),
                () => (bool?)false);
            // Identity conversion; the base path is passed on as read.
            var serviceBasePath = GetSettingsValue(stagingConfigFileReader, "web.service.basepath", v => v, () => null);

            // Positional constructor; the argument order differs from the read order for the
            // redirect URLs.
            var webClientConfiguration = new WebClientFeatureConfiguration(longPollingSessionTimeoutSeconds,
                securityDisabled,
                port,
                certificateSearchCriteria,
                sessionExpirationTimeoutSeconds,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                authenticationHttpHeaderName,
                authenticationCertificateSearchCriteria,
                redirectUrlLogoff,
                redirectUrlAuthenticationFailure,
                mechanismSelectionEnabled,
                serviceBasePath);
            return webClientConfiguration;
        }

        /// <summary>
        /// Reads the call routing configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read configuration settings.</returns>
        private CallRoutingConfiguration LoadCallRoutingConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Each entry must split into exactly three parts, which are handed in order to
            // IceServerConfiguration. An entry of the wrong shape fails the key with BadFormat.
            var iceServers = GetSettingsValue(stagingConfigFileReader, "global.service.iceservers",
                value => StagingConfigurationValueParserSerializer.ParseAsTupleCollection(value, 3,
                    tuple => new IceServerConfiguration(tuple[0], tuple[1], tuple[2])),
                () => null);
            // The ICE server collection is null when the key was missing in non-Default mode.
            return new CallRoutingConfiguration(iceServers);
        }

        /// <summary>
        /// Reads the group aliases configuration settings from the <paramref name="stagingConfigFileReader" />.
        /// </summary>
        /// <param name="stagingConfigFileReader">The staging configuration reader to read the settings from.</param>
        /// <returns>The read configuration settings.</returns>
        private GroupAliasesConfiguration LoadGroupAliasesConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The enabled flag and the connection string are independent keys, both with null
            // defaults.
            var enabled = GetSettingsValue(stagingConfigFileReader, "connector.groupaliases.enabled",
                v => (bool?) bool.Parse(v), () => null);
            var connectionString = GetSettingsValue(stagingConfigFileReader,
                "connector.groupaliases.connectionstring", v => v, () => null);
            // The connection string is passed through exactly as read.
            return new GroupAliasesConfiguration(enabled, connectionString);
        }
    }
}
