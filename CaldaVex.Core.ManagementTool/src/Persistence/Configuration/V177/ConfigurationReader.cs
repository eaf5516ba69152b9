/*
 * Reads a version 17.7 staging configuration file from an environment and turns it into a
 * ConfigurationBundle made of six sections. CanRead decides whether the environment is readable.
 * It always checks that the file exists, and outside Default mode it also opens the file and
 * compares its version with "17.7". ReadAsync repeats that check, opens the file once, gets a
 * staging reader from the factory and passes it to six Load methods. Each Load method fetches its
 * keys through GetSettingsValue. The read mode also decides whether a missing key stops the read
 * or is replaced by that key's default value.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V177.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V177
{
    /// <summary>
    /// Reads configuration from version 17.7 file storage to a <see cref="ConfigurationBundle"/>.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Only used to build the shared operation description below, so it is the name every
        /// status, rejection and result from this reader reports.
        /// </summary>
        private const string OperationName = "Read configuration v17.7";

        /// <summary>
        /// One static description shared by all instances; it goes into every ReadableStatus,
        /// rejection and ReadResult this class creates.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// A single success status reused for both positive outcomes of CanRead: Default mode with
        /// the file present, and a matching version in any other mode.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an opened file stream into an IStagingConfigFileReader; CanRead and ReadAsync each
        /// open their own stream and call it separately.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// Controls two behaviours: whether CanRead parses the file to compare its version, and
        /// whether GetSettingsValue replaces a missing key with its default instead of failing.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Passed as given to the environment for existence checks and opening; the two-argument
        /// constructor sets it to "staging.config", a relative path.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// The config file reader factory.
        /// </param>
        /// <param name="configurationReadMode">
        /// A value that indicates how the configuration should be read.
        /// </param>
        /// <param name="stagingConfigFilePath">
        /// The path to the staging configuration file.
        /// </param>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            // No argument is validated here; each value is stored as passed and first used when
            // IsReadableAsync or ReadAsync runs.
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// The config file reader factory.
        /// </param>
        /// <param name="configurationReadMode">
        /// A value that indicates how the configuration should be read.
        /// </param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc />
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously, so an exception it does not turn into a rejection is
            // thrown straight to the caller rather than stored in the returned task.
            var readableStatus = this.CanRead(environment);

            // The status is wrapped in an already completed task; no asynchronous work takes
            // place.
            return Task.FromResult(readableStatus);
        }

        /// <inheritdoc />
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The check is repeated so ReadAsync refuses anything IsReadableAsync would reject;
            // outside Default mode this opens and parses the file here and again below.
            var readableStatus = this.CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // The rejected operations are joined with commas, so a single rejection produces
                // just its own text inside the quotes.
                var message = $"The environment cannot be read by this reader due to '{string.Join(",", readableStatus.RejectedOperations)}'";
                // This throw comes before the try block, so callers get an ArgumentException
                // rather than a DataReadException for an unreadable environment.
                throw new ArgumentException(message);
            }

            try
            {
                // GetFullPath resolves a relative path against the process working directory, for
                // the log only; this call is inside the try, so if it fails the failure is
                // reported as BadFormat.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "17.7", System.IO.Path.GetFullPath(this.stagingConfigFilePath));

                // The staging reader is declared outside the using block because it is queried
                // after the stream is disposed; the factory therefore has to read everything it
                // needs before it returns.
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is opened and disposed within this block, so the file is held open
                // only while the factory consumes it.
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }

                // Sections are read one after another in this order, and each section reads its
                // keys in sequence; the first exception that escapes GetSettingsValue ends the
                // whole read and later sections are not read.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                // The constructor takes the sections in a different order from the loads above,
                // foundation API first and then general, so arguments must be matched by position
                // when a section is added.
                var configurationBundle = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);

                // The bundle is returned in an already completed task tagged with the shared
                // description, since all file access above is synchronous.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configurationBundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrowing as is keeps the original failure reason, such as MissingData from
                // GetSettingsValue in Default mode, which the general catch below would otherwise
                // relabel as BadFormat.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception, for example from opening the stream or from the factory, is
                // wrapped with the BadFormat reason and kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A fixed label; it shows neither the file path nor the read mode.
            return "[Configuration Reader: Version='17.7']";
        }

        /// <summary>
        /// Returns a rejection rather than throwing for a missing file, a DataReadException while
        /// opening, or a version mismatch; other exceptions from opening the file or from
        /// GetVersion are not caught here.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // The existence check runs in every mode and comes first, so a missing file is
            // rejected without any attempt to open it.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // The path in the message goes through PathResolver, whereas the ReadAsync log
                // uses Path.GetFullPath directly.
                var reason =
                    $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                // A plain rejection carries no exception, unlike the open failure below.
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            else if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // When we don't especially need to attempt to parse the raw configuration yet, avoid doing so.
                return SuccessfulReadableState;
            }

            // Reached only when the mode is not Default, because the branch above returns early in
            // Default mode.
            IStagingConfigFileReader stagingConfigFileReader;
            // Only DataReadException with this failure-reason type becomes a rejection; any other
            // exception escapes CanRead and so also escapes IsReadableAsync and ReadAsync
            // unwrapped.
            try
            {
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                var reason =
                    $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                // This rejection type also carries the caught exception, so the cause is not lost
                // when the status is reported.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, exception));
            }

            // Give a sensible error message if the version doesn't exist or doesn't match from configuration.
            var version = stagingConfigFileReader.GetVersion();
            // The comparison is ordinal and exact, so "17.7 " or "17.70" is rejected; a null or
            // empty version fails too and appears as "<empty>" in the message below.
            if (!string.Equals(version, "17.7", StringComparison.Ordinal))
            {
                var reason =
                    $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match '17.7'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // The constant is logged rather than the value read, which is the same text once the
            // comparison above has passed.
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "17.7");

            // Returns the shared success instance instead of creating a new status.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// <para>
        /// Executes a read operation on the specified <see cref="IStagingConfigFileReader"/> for the specified settings key.
        /// </para>
        /// <para>
        /// If the configuration is being partially loaded, wrap the following exceptions with a default value:
        /// <see cref="DataReadException{TReadFailureReason}" /> containing a <see cref="ReadConfigurationFailureReason.MissingData" /> failure reason (source of error).
        /// </para>
        /// </summary>
        /// <typeparam name="T">The type of data to be returned.</typeparam>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader" /> instance.</param>
        /// <param name="settingsKey">The application configuration key.</param>
        /// <param name="conversionFunc">Transforms the parsed configuration value for the specified key to the required <typeparamref name="T" /> value.</param>
        /// <param name="defaultFunc">Returns the default value, used in the event that the source <see cref="ConfigurationReadMode" /> is not <see cref="ConfigurationReadMode.Default" /> and the setting is missing.</param>
        /// <returns><typeparamref name="T" /> - The parsed value or default value if missing from the <param name="stagingConfigFileReader" /> whilst the <see cref="ConfigurationReadMode" /> is not <see cref="ConfigurationReadMode.Default" />.</returns>
        /// <exception cref="DataReadException{TReadFailureReason}" />
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc)
        {
            // Reading and converting happen in separate try blocks, so only a failure to read the
            // key can fall back to a default; a value that is present but cannot be parsed always
            // fails, whatever the mode.
            string rawValue;
            try
            {
                // Any exception other than DataReadException with this reason type passes through
                // unchanged and reaches ReadAsync's general catch, where it becomes BadFormat.
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // In Default mode every read failure is rethrown; in other modes only MissingData
                // is absorbed. For example, a non-Default read of a missing key continues, while a
                // BadFormat failure from the reader still propagates.
                if (this.configurationReadMode == ConfigurationReadMode.Default
                    || exception.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    // A plain rethrow keeps the reader's exception and its failure reason intact
                    // for ReadAsync to pass on.
                    throw;
                }

                // defaultFunc is called only on this path, so it costs nothing when the key is
                // present.
                var defaultValue = defaultFunc();

                // Logged at Error level even though the read continues; a null default is shown as
                // "<null>", and an empty string default shows as nothing between the quotes.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());

                // The default skips conversionFunc entirely, which is why every caller's default
                // is already of the converted type.
                return defaultValue;
            }

            try
            {
                // A parse error such as int.Parse("abc") throwing FormatException, or an
                // out-of-range number throwing OverflowException, is caught below and wrapped.
                var value = conversionFunc(rawValue);

                // The success log names the key but not the value.
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);

                return value;
            }
            catch (Exception exception)
            {
                // The raw value and key go into the message with the BadFormat reason; because
                // this is a DataReadException, ReadAsync rethrows it unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads the foundation API keys; each missing key in non-Default mode becomes null, so the
        /// configuration can hold any mix of present and absent values.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The identity conversion stores the raw string unchanged; no trimming or validation
            // takes place here.
            var foundationApiSuperUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                defaultFunc: () => null);

            // Enum.Parse ignores case and also accepts a numeric string, so "2" parses to the
            // underlying value 2 even if no name has that value.
            var authenticationMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, ignoreCase: true),
                defaultFunc: () => (FoundationApiAuthenticationMethod?)null);

            // int.Parse uses the current culture and no range check is made here, so "0" or
            // "70000" is accepted; "99999999999" overflows and becomes BadFormat.
            var port = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // The thumbprint string becomes criteria for finding a certificate by thumbprint in
            // the local machine's personal store; the thumbprint itself is not checked at this
            // point.
            var certificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            // bool.Parse accepts only "true" or "false", ignoring case and surrounding whitespace;
            // "1" or "yes" throws and is reported as BadFormat.
            var useHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            // Stored as the raw string, like the superuser value.
            var encryptionKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                defaultFunc: () => (string)null);

            // The arguments are positional and follow the same order as the reads above.
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                foundationApiSuperUser,
                authenticationMode,
                port,
                certificateSearchCriteria,
                useHttps,
                encryptionKey);

            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Reads the general section's keys, covering logging, service port, messaging, file
        /// transfer limits, license and HTTP proxy; the order of the reads differs from the
        /// constructor's argument order below.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Read first here but passed second to the constructor, after the logging level.
            var loggingFilePath = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                defaultFunc: () => (string)null);

            // Parsed case-insensitively against LoggingLevel, with numeric strings also accepted
            // by Enum.Parse.
            var loggingLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, ignoreCase: true),
                defaultFunc: () => (LoggingLevel?)null);

            var serviceHostApiPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var composingStateEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            // The ToList inside the conversion forces each element to be parsed while still inside
            // GetSettingsValue's try block; with deferred evaluation, a bad element would throw
            // later and would not be reported as BadFormat for this key.
            var supportedModalitiesEnum = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.supportedmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, ignoreCase: true)).ToList(),
                defaultFunc: () => (List<SupportedModalitiesIdentifier>)null);

            // Same parsing as the supported list; a single unknown name such as "Foo" makes the
            // whole key fail rather than being skipped.
            var optionalModalitiesEnumValues = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.optionalmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, ignoreCase: true)).ToList(),
                defaultFunc: () => (List<SupportedModalitiesIdentifier>)null);

            var maxConcurrentDownloads = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var maxConcurrentUploads = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var maxMessageLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var maxStoryLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // The number is passed on as read; no conversion from kilobytes happens here.
            var filetransferUploadMaxsizeKb = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // Kept as the raw string; its content is not checked here.
            var licenseToken = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                defaultFunc: () => (string)null);

            var proxyConfigurationEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var useSystemProxySettings = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.usesystemdefault",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var proxyAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.proxyaddress",
                v => v,
                defaultFunc: () => (string)null);

            // The parser is passed as a method group; in non-Default mode a missing key gives
            // null, which the null-conditional ToList below turns into a null list.
            var bypassList = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                defaultFunc: () => (IEnumerable<string>)null);

            // The order differs from the reads: level before file path, and the file transfer and
            // modality values are grouped differently, so insertions must follow this argument
            // list.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                loggingFilePath,
                serviceHostApiPort,
                maxConcurrentDownloads,
                maxConcurrentUploads,
                filetransferUploadMaxsizeKb,
                supportedModalitiesEnum,
                optionalModalitiesEnumValues,
                composingStateEnabled,
                maxMessageLength,
                maxStoryLength,
                licenseToken,
                proxyConfigurationEnabled,
                useSystemProxySettings,
                proxyAddress,
                bypassList?.ToList());

            return generalConfiguration;
        }

        /// <summary>
        /// Reads the UCMA connector keys, including Active Directory, group chat, Exchange and
        /// debug switches, one key at a time through GetSettingsValue.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var autoProvisioningEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var autoProvisioningApplicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                defaultFunc: () => (string)null);

            // The value may be a case-insensitive name or a number string, since Enum.Parse
            // accepts both forms.
            var serverVersionNumeric = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, ignoreCase: true),
                defaultFunc: () => (UcmaServerVersion?)null);

            var serverName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                defaultFunc: () => (string)null);

            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var applicationListenPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // Uses the same local machine personal store thumbprint lookup as the other
            // certificate keys in this file.
            var certificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var groupChatAutoProvision = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var groupChatLookupServer = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                defaultFunc: () => (string)null);

            var activeDirectoryAutoDiscover = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var autoDiscoverForestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                defaultFunc: () => (string)null);

            var ldapServer = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                defaultFunc: () => (string)null);

            var ldapUseDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var ldapPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var ldapTimeoutSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.timeoutseconds",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var ldapUseDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var ldapNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                defaultFunc: () => (string)null);

            var ldapSearchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                defaultFunc: () => (string)null);

            // Unlike the other string keys, the default is an empty string, so a missing key in
            // non-Default mode gives "" instead of null.
            var ldapDefaultDomain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                defaultFunc: () => string.Empty);

            var localPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                defaultFunc: () => (string)null);

            var localServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                defaultFunc: () => (string)null);

            var groupChatLoggingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var enabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            // The key names a "disabled" flag while the variable holds it as read; the inversion
            // happens on the next line.
            var securityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.security.disabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);
            // Inverts the flag while keeping null: "true" in the file gives false, "false" gives
            // true, and a missing key in non-Default mode stays null instead of becoming true.
            bool? switchSecurityEnabled = securityEnabled is null ? null : (bool?)!securityEnabled.GetValueOrDefault();

            var switchSipAuthProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, ignoreCase: true),
                defaultFunc: () => (SipAuthenticationProtocol?)null);

            var enableAdGroupMembershipFiltering = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var adGroupMembershipFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                defaultFunc: () => (string)null);

            var historySaveEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.savingenabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var historyLoadEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.loadingenabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var customPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.custompreferencesrepository",
                v => v,
                defaultFunc: () => (string)null);

            var useWebServiceAutodiscover = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var exchangeAutodiscoverDefaultUrls = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.usedefaulturls",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            // Unlike the proxy bypass list, this parsed collection is passed to the constructor
            // without ToList.
            var exchangeAutodiscoverUrls = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.urls",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                defaultFunc: () => (IEnumerable<string>)null);

            var exchangeUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.ewsurl",
                v => v,
                defaultFunc: () => (string)null);

            // The constructor order differs from the read order; for example the group membership
            // values come before the preferences repository and hostname, so arguments must be
            // matched by position.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                serverVersionNumeric,
                serverName,
                serverPort,
                applicationListenPort,
                certificateSearchCriteria,
                groupChatAutoProvision,
                groupChatLookupServer,
                activeDirectoryAutoDiscover,
                autoDiscoverForestName,
                ldapServer,
                ldapUseDefaultPort,
                ldapPort,
                ldapTimeoutSeconds,
                ldapUseDefaultNamingContext,
                ldapNamingContext,
                ldapSearchFilter,
                ldapDefaultDomain,
                enableAdGroupMembershipFiltering,
                adGroupMembershipFilter,
                localPreferencesRepository,
                localServerHostname,
                enabled,
                switchSecurityEnabled,
                switchSipAuthProtocol,
                groupChatLoggingEnabled,
                historySaveEnabled,
                historyLoadEnabled,
                customPreferencesRepository,
                useWebServiceAutodiscover,
                exchangeAutodiscoverDefaultUrls,
                exchangeAutodiscoverUrls,
                exchangeUrl);

            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Reads the mobile chat keys: certificates, service ports and security flags, proxy URLs,
        /// platforms, push settings, pooling, session expiry and policies.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // This is the mobile authentication certificate; the constructor takes it after the
            // three service certificates.
            var certificateSearchCritera = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var hostName = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                defaultFunc: () => (string)null);

            var socketServerSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var identificationServiceSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var sessionServiceSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var socketServerCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var identificationServiceCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var sessionServiceCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var sessionConfigurationOverrideEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var sessionServiceLongPollingFlag = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.longpollingenabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var socketServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var externalFileDownloadProxyUri = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl",
                v => v,
                defaultFunc: () => (string)null);

            var sessionServiceProxyUri = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.sessionservicebaseurl",
                v => v,
                defaultFunc: () => (string)null);

            var identificationServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var sessionServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // Uses the same pattern as the modality lists, with ToList inside the conversion so a
            // bad platform name fails within GetSettingsValue.
            var supportedPlatforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, ignoreCase: true)).ToList(),
                defaultFunc: () => (List<MobileChatPlatformIdentifier>)null);

            // The parsed flag is passed on unchanged.
            var apnsCertificateRevocationCheck = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var apnsCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var apnsHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                defaultFunc: () => (string)null);

            var apnsPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var apnsEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var fcmProxyUri = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fcm.url",
                v => v,
                defaultFunc: () => (string)null);

            var databaseConnectionPoolingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var databaseConnectionPoolingConnectionString = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                defaultFunc: () => (string)null);

            // Together with the timeout key below, these two values are read independently; no
            // check here ties the timeout to the enabled flag.
            var mobileSessionExpirationEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var mobileSessionExpirationTimeoutIntervalSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // In non-Default mode a missing policy key defaults to true rather than null, so the
            // policy counts as disabled; the lambda's bool converts to the bool? type inferred
            // from the conversion.
            var mobilePolicyCopyPasteDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => true);

            // Defaults to true when the key is missing in non-Default mode, like the other policy
            // keys.
            var mobilePolicyNotificationConversationInformationDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => true);

            // Also defaults to true; it is read after the conversation-information policy but
            // passed before it to the constructor.
            var mobilePolicyNotificationMessagePreviewDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => true);

            // The order differs from the reads: the hostname comes first, the authentication
            // certificate comes after the service certificates, and the last two policies are
            // swapped.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                hostName,
                socketServerPort,
                externalFileDownloadProxyUri,
                sessionServiceProxyUri,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityEnabled,
                socketServerCertificateSearchCriteria,
                identificationServiceSecurityEnabled,
                identificationServiceCertificateSearchCriteria,
                sessionConfigurationOverrideEnabled,
                sessionServiceSecurityEnabled,
                sessionServiceCertificateSearchCriteria,
                certificateSearchCritera,
                supportedPlatforms,
                apnsCertificateSearchCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheck,
                apnsEnabled,
                sessionServiceLongPollingFlag,
                fcmProxyUri,
                databaseConnectionPoolingEnabled,
                databaseConnectionPoolingConnectionString,
                mobileSessionExpirationEnabled,
                mobileSessionExpirationTimeoutIntervalSeconds,
                mobilePolicyCopyPasteDisabled,
                mobilePolicyNotificationMessagePreviewDisabled,
                mobilePolicyNotificationConversationInformationDisabled);

            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads the add-ins keys: an enabled flag and URL rewrite rules.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            // The dictionary parser is passed as a method group; in non-Default mode a missing key
            // yields a null dictionary.
            var urlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                defaultFunc: () => (IDictionary<string, string>)null);

            return new AddInsConfiguration(
                addInsEnabled,
                urlRewriteRules);
        }

        /// <summary>
        /// Reads the web client keys; ReadAsync calls this before the add-ins load even though
        /// add-ins is defined above it.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The key's seconds value is passed on as read; no conversion to another unit happens
            // here.
            var longPollingSessionAbsoluteTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.longpolling.sessiontimeoutseconds",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var serviceSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.security.enabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)null);

            var servicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.port",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            var serviceCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            // The inactivity timeout key is read into this variable and passed as the fifth
            // constructor argument.
            var sessionAbsoluteTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds",
                v => (int?)int.Parse(v),
                defaultFunc: () => (int?)null);

            // Same case-insensitive list parsing as the other enum lists, materialised inside the
            // conversion.
            var authenticationMechanisms = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, ignoreCase: true)).ToList(),
                defaultFunc: () => (List<AuthenticationMechanism>)null);

            var windowsAuthenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, ignoreCase: true),
                defaultFunc: () => (WindowsAuthenticationProtocol?)null);

            var proxyHttpHeaderName = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                v => v,
                defaultFunc: () => (string)null);

            var authenticationCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                defaultFunc: () => (CertificateSearchCriteria)null);

            var onAuthenticationFailureRedirectUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                v => v,
                defaultFunc: () => (string)null);

            var onLogOffRedirectUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.logoff",
                v => v,
                defaultFunc: () => (string)null);

            // Unlike most keys, a missing value in non-Default mode defaults to false instead of
            // null.
            var authenticationMechanismSelectionEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled",
                v => (bool?)bool.Parse(v),
                defaultFunc: () => (bool?)false);

            var webClientBaseUrlPath = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.basepath",
                v => v,
                defaultFunc: () => (string)null);

            // The log-off URL is passed before the authentication-failure URL, the reverse of the
            // read order above.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                longPollingSessionAbsoluteTimeout,
                serviceSecurityEnabled,
                servicePort,
                serviceCertificateSearchCriteria,
                sessionAbsoluteTimeout,
                authenticationMechanisms,
                windowsAuthenticationProtocol,
                proxyHttpHeaderName,
                authenticationCertificateSearchCriteria,
                onLogOffRedirectUrl,
                onAuthenticationFailureRedirectUrl,
                authenticationMechanismSelectionEnabled,
                webClientBaseUrlPath);

            return webClientFeatureConfiguration;
        }
    }
}
