/*
 * Turns a staging configuration file in the 18.7 format into a ConfigurationBundle made of seven
 * sections. CanRead decides whether an environment is readable: the file must exist, and unless
 * the read mode is Default, the file must also open through the factory and report version 18.7.
 * IsReadableAsync returns that verdict, and ReadAsync repeats the check before reading. ReadAsync
 * opens the file once and asks the factory for a staging reader. Each Load method then pulls its
 * keys through GetSettingsValue, which converts the raw text, redacts listed keys in the log and,
 * outside Default mode, substitutes a default for a missing key. Read failures leave as
 * DataReadException, and unexpected exceptions are marked BadFormat.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V187
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V187.Model;

    /// <summary>
    /// A reader for the <c>18.7</c> configuration.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, V187.Model.ConfigurationBundle>
    {
        /// <summary>
        /// The operation name.
        /// </summary>
        private const string OperationName = "Read configuration v18.7";

        /// <summary>
        /// The read operation description.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// The settings keys whose values must not be written to the log.
        /// </summary>
        private static readonly ISet<string> SensitiveSettingsKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "mobile.pooling.connectionstring"
        };

        /// <summary>
        /// The configuration factory.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// The configuration read mode.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// The staging config path.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// The successful readable state.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// The configuration reader factory.
        /// </param>
        /// <param name="configurationReadMode">
        /// The configuration read mode.
        /// </param>
        /// <param name="stagingConfigFilePath">
        /// The path to the staging configuration file.
        /// </param>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            // No argument is checked here, so a bad factory or path only shows up when CanRead or
            // ReadAsync first uses it.
            this.configFileReaderFactory = configFileReaderFactory;
            // The read mode is fixed for the life of the instance and steers two places. In
            // Default mode, CanRead skips the open and the version check. GetSettingsValue falls
            // back to a default for a missing key only when the mode is not Default.
            this.configurationReadMode = configurationReadMode;
            // The path is handed unchanged to the environment for the existence check and for
            // opening. A relative path such as the default staging.config is therefore resolved by
            // the environment, and the log lines resolve it separately for display only.
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// The configuration reader factory.
        /// </param>
        /// <param name="configurationReadMode">The configuration read mode.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc cref="IReader{TEnvironment, TReadType}.IsReadableAsync(TEnvironment)"/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously before Task.FromResult is reached. Any exception it lets
            // through, such as a non-DataReadException raised while opening the file, is thrown
            // from this call directly instead of being stored in a faulted task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc cref="IReader{TEnvironment, TReadType}.ReadAsync(TEnvironment)"/>
        public Task<ReadResult<V187.Model.ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here rather than trusting an earlier IsReadableAsync
            // call, because the file may have changed or vanished since. In non-Default modes this
            // means the file is opened and parsed once for the check and once more below for the
            // actual read.
            ReadableStatus readCheckResult = this.CanRead(environment);

            // A rejected environment is treated as a caller error, so it becomes an
            // ArgumentException rather than a DataReadException. The method is not async, so the
            // exception is thrown at call time, before any task exists.
            if (!readCheckResult.IsReadable)
            {
                // The message lists each rejected operation's string form, separated by commas. A
                // missing file in any mode or a wrong version in non-Default modes therefore
                // appears here with its reason text.
                var errorMessage =
                    $"The environment cannot be read by this reader due to '{string.Join(",", readCheckResult.RejectedOperations)}'";
                throw new ArgumentException(errorMessage);
            }

            // Everything from opening the stream to building the bundle sits inside one try. A
            // failure in any section aborts the whole read, and no partially filled bundle is ever
            // returned.
            try
            {
                // Path.GetFullPath resolves against the process's current directory and is used
                // only for this log line. The actual open below goes through the environment with
                // the unresolved path.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.",
                    "18.7",
                    Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns. The reader it produces
                // must therefore already hold everything the later lookups need, because every
                // GetSettingValue call below runs after the stream is closed.
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }

                // Sections are loaded strictly in this order: general, Foundation API, UCMA,
                // mobile, web, add-ins, then call routing. Each section stops at its first failing
                // key, so in a file with several bad keys the exception names the first one met in
                // this sequence.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);

                var foundationApiFeatureConfiguration =
                    this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);

                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);

                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);

                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);

                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                var callRoutingConfiguration = this.LoadCallRoutingConfiguration(stagingConfigFileReader);

                // The bundle constructor takes the Foundation API section before the general one,
                // the reverse of the load order above. The arguments are positional, so any change
                // here must follow the constructor's parameter list rather than the order of the
                // loads.
                var config = new V187.Model.ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration,
                    callRoutingConfiguration);

                // The result carries the same shared operation description that rejections use, so
                // callers see one operation name whether reading succeeds or is refused.
                return Task.FromResult(new ReadResult<V187.Model.ConfigurationBundle>(config, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures that already carry a reason are rethrown untouched so their
                // classification survives. This covers MissingData or BadFormat from
                // GetSettingsValue, and whatever the factory raised.
                throw;
            }
            catch (Exception exception)
            {
                // Any other exception is wrapped and labelled BadFormat, even when it is not a
                // format problem. Examples are an error from the environment while opening the
                // stream or one thrown by a model constructor. Callers therefore only handle one
                // exception type for read failures, with the cause kept as inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc cref="object.ToString"/>
        public override string ToString()
        {
            // The version text here is the same literal that CanRead compares the file's version
            // against and that ReadAsync logs.
            return "[Configuration Reader: Version='18.7']";
        }

        /// <summary>
        /// The can read.
        /// </summary>
        /// <param name="environment">
        /// The environment.
        /// </param>
        /// <returns>
        /// The readable status.
        /// </returns>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Check staging file exists.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // A missing file is a plain rejection, not an error. It is checked first in every
                // mode, so even Default mode never accepts an environment that lacks the staging
                // file.
                var reason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(
                    new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Default mode accepts on file existence alone: the file is not opened and its version
            // is not read. Problems with permissions, format or version then surface only later,
            // when ReadAsync opens and parses the file.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // The shared static status is returned rather than a new one. It is built from the
                // operation description alone, with no rejection attached.
                return SuccessfulReadableState;
            }

            // Check can open file for reading with configuration factory, which means:
            //  - permissions are present to read the file
            //  - configuration file is well-formed
            IStagingConfigFileReader configReader;
            // Only a DataReadException from the open-and-parse step becomes a rejection. An
            // exception of any other type propagates out of CanRead, and so out of IsReadableAsync
            // or ReadAsync, unchanged.
            try
            {
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    // Creating the reader here proves the file can be opened and is well formed.
                    // The resulting reader is used only for the version check and then dropped;
                    // ReadAsync builds its own.
                    configReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // The rejection carries the caught exception alongside the reason text, so the
                // cause of the open failure stays available to the caller.
                var reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(
                    new ReadOperationRejectionWithError(
                        ReadOperationDescription,
                        reason,
                        exception));
            }

            // The version comes from the parsed file contents, not from the file name or the read
            // mode, so a renamed or copied file is judged by what it declares.
            var stagingConfigVersion = configReader.GetVersion();
            // Ordinal comparison means only the exact text 18.7 matches. Values such as 18.7.0 or
            // 18.70, or 18.7 with surrounding spaces as returned by the reader, are all rejected.
            if (!string.Equals(stagingConfigVersion, "18.7", StringComparison.Ordinal))
            {
                // Null and empty versions both print as <empty>, so the message never shows an
                // unexplained blank between the quotes.
                var reason = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(stagingConfigVersion) ? "<empty>" : stagingConfigVersion)}' does not match '18.7'.";
                return new ReadableStatus(
                    new ReadOperationRejection(ReadOperationDescription, reason));
            }

            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
                "18.7");

            // Reaching this point means three things held: the file exists, it opened through the
            // factory, and it declares exactly 18.7.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Fetches one key and converts it. Every Load method reads all of its keys through here,
        /// so the handling of missing, sensitive and malformed values lives in this single place. T
        /// is inferred from both lambdas, so a default such as () =&gt; true still yields bool?
        /// when the conversion returns bool?. The default delegate runs only on the missing-key
        /// path.
        /// </summary>
        private T GetSettingsValue<T>(
            IStagingConfigFileReader stagingConfigFileReader,
            string settingsKey,
            Func<string, T> conversionFunc,
            Func<T> defaultFunc)
        {
            string settingsValue;

            // Only lookup failures are caught in this first try. Conversion failures get different
            // treatment in the second try below, so the two must stay separate.
            try
            {
                settingsValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // For defaulting reading we don't want a configuration read to fail.
                // Furthermore, we want to set a default configuration
                if (this.configurationReadMode == ConfigurationReadMode.Default
                    || exception.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    // The lookup failure is fatal when the mode is Default or when its reason is
                    // anything other than MissingData. As a result, in Default mode every missing
                    // key aborts the read. In other modes only a missing key is forgiven, and a
                    // failure with any other reason still propagates.
                    throw;
                }

                // Each call site supplies its own fallback through this delegate. Most return
                // null, but some Load methods use false, true or an empty string instead.
                var defaultConfigValue = defaultFunc();
                // The fallback is logged at error level even though reading continues. The value
                // is printed as is; for the three sensitive keys the default is null, so it
                // appears as <null>.
                Logger.Error(
                    "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey,
                    defaultConfigValue == null ? "<null>" : defaultConfigValue.ToString());

                // The default is returned as it stands without passing through conversionFunc, so
                // each default lambda must already produce the target type.
                return defaultConfigValue;
            }

            try
            {
                // Example: for foundationapi.service.port with raw text 8443, int.Parse yields
                // 8443 as int?. With raw text abc it throws FormatException, which the catch below
                // turns into BadFormat.
                var stagingValue = conversionFunc(settingsValue);
                // The set compares keys with OrdinalIgnoreCase, so a sensitive key is redacted no
                // matter how its casing is written at the call site.
                var isSensitive = SensitiveSettingsKeys.Contains(settingsKey);
                // For sensitive keys both the raw text and the parsed value are replaced by
                // <redacted>. The cast to object gives both branches of the second conditional a
                // common type, since stagingValue is of type T.
                Logger.Verbose(
                    "Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.",
                    settingsKey,
                    isSensitive ? "<redacted>" : settingsValue,
                    isSensitive ? (object)"<redacted>" : stagingValue);

                return stagingValue;
            }
            catch (Exception exception)
            {
                // Every conversion failure, whatever its exception type, is reported as BadFormat,
                // with the original exception kept as inner exception. The message names both the
                // key and the raw text that failed.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Load the Foundation API feature configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration file reader.
        /// </param>
        /// <returns>
        /// The <see cref="FoundationApiFeatureConfiguration"/>.
        /// </returns>
        private V187.Model.FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Allow this to be null if it comes in
            var foundationApiSuperUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => (string)null);

            // Enum.Parse is called with ignoreCase set to true, so member names may use any casing
            // in the file. As Enum.Parse allows, a numeric string also parses even when it matches
            // no defined member.
            var foundationApiAuthenticationMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => (FoundationApiAuthenticationMethod?)null);

            // int.Parse uses the current culture and rejects empty text, decimals and values
            // outside the Int32 range, all of which end as BadFormat. No port-range check is made
            // here, so a value such as 0 or 99999 passes.
            var foundationApiPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => (int?)int.Parse(v),
                () => (int?)null);

            var searchChannelTimeoutInSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.searchchannels.timeoutseconds",
                v => (int?)int.Parse(v),
                () => (int?)null);

            // The thumbprint text is only wrapped by this conversion, not parsed further here. It
            // becomes search criteria that match by thumbprint in the local machine's personal
            // (My) store.
            var foundationApiCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);

            // bool.Parse accepts true or false in any casing, with surrounding whitespace allowed.
            // Other spellings such as 1, yes or on throw, and GetSettingsValue reports them as
            // BadFormat.
            var foundationApiSecurityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            // This key is listed in SensitiveSettingsKeys, so neither its raw nor its parsed value
            // reaches the verbose log.
            var foundationApiEncryptionKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                () => (string)null);

            // The arguments are positional: the search channel timeout, read fourth above, is
            // passed last here, after the encryption key.
            var config = new V187.Model.FoundationApiFeatureConfiguration(
                foundationApiSuperUser,
                foundationApiAuthenticationMode,
                foundationApiPort,
                foundationApiCertificateThumbprint,
                foundationApiSecurityDisabled,
                foundationApiEncryptionKey,
                searchChannelTimeoutInSeconds);

            return config;
        }

        /// <summary>
        /// Load the general configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration reader.
        /// </param>
        /// <returns>
        /// The <see cref="GeneralConfiguration"/>.
        /// </returns>
        private V187.Model.GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Keys read with the identity conversion v => v cannot fail to convert. They can fail
            // only at lookup, which means either a missing key or a failure with some other
            // reason.
            var loggingFileLocation = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => (string)null);

            var loggingMinimumLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (V187.Model.LoggingLevel?)Enum.Parse(typeof(V187.Model.LoggingLevel), v, true),
                () => (V187.Model.LoggingLevel?)null);

            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => (int?)int.Parse(v),
                () => (int?)null);

            // Every item the collection parser yields must name a SupportedModalitiesIdentifier
            // member. A single unknown item fails the whole key as BadFormat rather than being
            // skipped. ToList forces the parse to run inside GetSettingsValue's try, so the
            // failure is caught and labelled there instead of surfacing later during enumeration.
            var preferredModalities = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.optionalmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, true))
                    .ToList(),
                () => (List<SupportedModalitiesIdentifier>)null);

            // This key is parsed exactly like the optional modalities above. The two lists are
            // read independently, and nothing here checks that one is contained in the other.
            var supportedModalities = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.supportedmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p => (SupportedModalitiesIdentifier)Enum.Parse(typeof(SupportedModalitiesIdentifier), p, true))
                    .ToList(),
                () => (List<SupportedModalitiesIdentifier>)null);

            var trackComposingState = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var maximumConcurrentFileDownloads =
                this.GetSettingsValue(
                stagingConfigFileReader,
                    "global.filetransfer.download.maxconcurrent",
                v => (int?)int.Parse(v),
                    () => (int?)null);

            var maximumConcurrentFileUploads =
                this.GetSettingsValue(
                stagingConfigFileReader,
                    "global.filetransfer.upload.maxconcurrent",
                v => (int?)int.Parse(v),
                    () => (int?)null);

            var maximumMessageSize = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => (int?)int.Parse(v),
                () => (int?)null);

            var maximumStoryItemSize = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => (int?)int.Parse(v),
                () => (int?)null);

            // The integer is kept exactly as read from the file; no unit conversion or upper limit
            // is applied in this method.
            var maximumUploadedFileSize = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => (int?)int.Parse(v),
                () => (int?)null);

            // This key is sensitive, so its value is redacted in the verbose log.
            var licenseToken = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                () => (string)null);

            // The proxy flags, address and bypass list are read independently. Nothing here
            // requires an address when the proxy is enabled, or checks that the flags agree with
            // each other.
            var useHttpProxy = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var useSystemProxy = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.usesystemdefault",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var proxyAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.proxyaddress",
                v => v,
                () => (string)null);
            // The parser's method group is passed directly as the conversion, so its result type
            // is kept as is. The result is turned into a list only when it is handed to the
            // constructor below.
            var bypassList = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => (IEnumerable<string>)null);

            // Unlike its neighbours, this key falls back to false rather than null when it is
            // missing and the mode is not Default.
            var updateUserPhoto = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.setuserphoto.enabled", v => (bool?)bool.Parse(v), () => (bool?)false);

            // The logging level is passed before the file location, the reverse of the read order.
            // bypassList?.ToList() builds a new list from the parsed sequence and leaves a null
            // result as null.
            var config = new V187.Model.GeneralConfiguration(
                loggingMinimumLevel,
                loggingFileLocation,
                serverPort,
                maximumConcurrentFileDownloads,
                maximumConcurrentFileUploads,
                maximumUploadedFileSize,
                supportedModalities,
                preferredModalities,
                trackComposingState,
                maximumMessageSize,
                maximumStoryItemSize,
                licenseToken,
                useHttpProxy,
                useSystemProxy,
                proxyAddress,
                bypassList?.ToList(),
                updateUserPhoto);
            return config;
        }

        /// <summary>
        /// Load the UCMA adaptor configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration file reader.
        /// </param>
        /// <returns>
        /// The <see cref="UcmaAdaptorConfiguration"/>.
        /// </returns>
        private V187.Model.UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Reads every UCMA connector key in turn. Outside Default mode, a missing key becomes
            // null, except the default domain, whose fallback is an empty string.
            var autoProvisionAsUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var autoProvisionApplicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => (string)null);
            // The default lambda has no cast, so T is fixed by the conversion lambda's
            // UcmaServerVersion? type and the lambda returns a null of that type.
            var ucmaServerVersion = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => null);
            var ucmaServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => (string)null);
            var ucmaServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var ucmaListenPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => (int?)int.Parse(v),
                () => (int?)null);
            // As with the other thumbprint keys, the text becomes search criteria that look for a
            // thumbprint match in the local machine's personal store.
            var ucmaCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var ucmaGroupChatAutoProvision = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var ucmaGroupChatLookupServerAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => (string)null);
            var activeDirectoryAutodiscover = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var activeDirectoryForestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => (string)null);
            var activeDirectoryServerName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => (string)null);
            var activeDirectoryUseDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var activeDirectoryPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var activeDirectoryTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.timeoutseconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var activeDirectoryNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => (string)null);
            var activeDirectorySearchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => (string)null);
            // A missing default domain yields string.Empty rather than null, so whenever this
            // fallback applies the section receives a non-null value.
            var activeDirectoryDefaultDomain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => string.Empty);

            var localPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => (string)null);
            var localServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                () => (string)null);

            var loggingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var useUntrustedConnection = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.useuntrustedconnection",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var securityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            // The protocol name is matched case-insensitively against the
            // SipAuthenticationProtocol members, and an unknown name fails the whole read as
            // BadFormat.
            var sipAuthenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => (SipAuthenticationProtocol?)null);

            var activeDirectoryGroupMembershipResolutionEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var activeDirectoryGroupName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                () => (string)null);

            var storeLocalConversationHistory = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.savingenabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var retrieveInitialConversationHistory = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.loadingenabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var customPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.custompreferencesrepository",
                v => v,
                () => (string)null);

            var exchangeAutoDiscoveryEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var exchangeAutoDiscoveryUsesDefaultUrls = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.usedefaulturls",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            // The URL list is passed on as whatever ParseAsCollection returns, without the ToList
            // copy that the bypass list in the general section receives.
            var exchangeAutoDiscoveryUrls = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.urls",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => (IEnumerable<string>)null);

            var exchangeEwsUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.ewsurl",
                v => v,
                () => (string)null);

            var privateFileTransferCache = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.privatefiletransfercache",
                v => v,
                () => (string)null);

            // The argument order differs from the read order. For example, the group membership
            // pair and both local settings come before the logging flag. When adding a key, follow
            // the constructor's parameter list, not the sequence of reads above.
            var config = new V187.Model.UcmaAdaptorConfiguration(
                autoProvisionAsUser,
                autoProvisionApplicationId,
                ucmaServerVersion,
                ucmaServerHostname,
                ucmaServerPort,
                ucmaListenPort,
                ucmaCertificateThumbprint,
                ucmaGroupChatAutoProvision,
                ucmaGroupChatLookupServerAddress,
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
                activeDirectoryGroupMembershipResolutionEnabled,
                activeDirectoryGroupName,
                localPreferencesRepository,
                localServerHostname,
                useUntrustedConnection,
                securityDisabled,
                sipAuthenticationProtocol,
                loggingEnabled,
                storeLocalConversationHistory,
                retrieveInitialConversationHistory,
                customPreferencesRepository,
                exchangeAutoDiscoveryEnabled,
                exchangeAutoDiscoveryUsesDefaultUrls,
                exchangeAutoDiscoveryUrls,
                exchangeEwsUrl,
                privateFileTransferCache);

            return config;
        }

        /// <summary>
        /// Load the mobile chat client configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration file reader.
        /// </param>
        /// <returns>
        /// The <see cref="MobileChatFeatureConfiguration"/>.
        /// </returns>
        private V187.Model.MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Each certificate key in this section, five in all, becomes its own search criteria.
            // None is shared with another or compared against another.
            var authenticationCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var hostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => (string)null);
            var socketServerSecurityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var identificationServiceSecurityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var sessionServiceSecurityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var socketServerCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var identificationServiceCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var sessionServiceCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var sessionServiceOverrideConfiguration = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var sessionServiceLongPollingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.longpollingenabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var socketServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var externalFileDownloadServiceBaseUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl",
                v => v,
                () => (string)null);
            var sessionServiceBaseUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.sessionservicebaseurl",
                v => v,
                () => (string)null);
            var identificationServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var sessionServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            // Platform names are parsed item by item against MobileChatPlatformIdentifier,
            // ignoring case. ToList keeps any parse failure inside GetSettingsValue, so one
            // unknown platform fails the key as BadFormat.
            var platforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p =>
                        (MobileChatPlatformIdentifier)Enum.Parse(
                            typeof(MobileChatPlatformIdentifier),
                            p,
                            true))
                    .ToList(),
                () => (List<MobileChatPlatformIdentifier>)null);
            var apnsCertificateRevocationCheckDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var apnsCertificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var apnsHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => (string)null);
            var apnsPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var apnsDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var fcmUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fcm.url",
                v => v,
                () => (string)null);
            var poolingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            // The connection string is a sensitive key, so it is redacted in the verbose log and
            // its missing-key default is null.
            var poolingConnectionString = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => (string)null);
            var sessionExpirationEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var sessionTimeoutIntervalSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            // The three policy flags fall back to true rather than null. Outside Default mode, an
            // absent policy key therefore produces true.
            var copyPasteDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => (bool?)bool.Parse(v),
                () => true);
            var notificationConversationInformationDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => (bool?)bool.Parse(v),
                () => true);
            var notificationMessagePreviewDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)true);

            // notificationMessagePreviewDisabled is passed before
            // notificationConversationInformationDisabled, the reverse of the read order. Because
            // the arguments are positional, new flags must line up with the constructor's
            // parameters.
            var config = new V187.Model.MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                externalFileDownloadServiceBaseUrl,
                sessionServiceBaseUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificateThumbprint,
                identificationServiceSecurityDisabled,
                identificationServiceCertificateThumbprint,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificateThumbprint,
                authenticationCertificateThumbprint,
                platforms,
                apnsCertificateThumbprint,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                apnsDisabled,
                sessionServiceLongPollingEnabled,
                fcmUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionTimeoutIntervalSeconds,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);
            return config;
        }

        /// <summary>
        /// Reads the add-ins switch and the URL rewrite rules. ParseAsDictionary turns the rules
        /// text into a dictionary, and any exception it raises becomes BadFormat. A missing key
        /// outside Default mode yields null, not an empty dictionary.
        /// </summary>
        private V187.Model.AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);

            var urlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => (IDictionary<string, string>)null);

            return new AddInsConfiguration(addInsEnabled, urlRewriteRules);
        }

        /// <summary>
        /// Load the web client feature configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration file reader.
        /// </param>
        /// <returns>
        /// The <see cref="WebClientFeatureConfiguration"/>.
        /// </returns>
        private V187.Model.WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The timeout values in this section are plain Int32 counts read with int.Parse. No
            // minimum, maximum or consistency check between the session and inactivity timeouts is
            // made here.
            var sessionTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.longpolling.sessiontimeoutseconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var securityDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.security.disabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)null);
            var port = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.port",
                v => (int?)int.Parse(v),
                () => (int?)null);
            var certificateThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var inactivityTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds",
                v => (int?)int.Parse(v),
                () => (int?)null);
            // Mechanism names are parsed against AuthenticationMechanism, ignoring case. ToList
            // makes an unknown name fail inside GetSettingsValue as BadFormat instead of during
            // later enumeration.
            var authenticationMechanisms = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select(p =>
                        (AuthenticationMechanism)Enum.Parse(
                            typeof(AuthenticationMechanism),
                            p,
                            true))
                    .ToList(),
                () => (List<AuthenticationMechanism>)null);
            var windowsProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => (WindowsAuthenticationProtocol?)null);
            var httpHeaderName = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                v => v,
                () => (string)null);
            // This certificate is separate from the service certificate read above, and each key
            // builds its own local machine search criteria.
            var certificateAuthenticationThumbprint = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(
                    v,
                    X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine,
                    StoreName.My),
                () => null);
            var authenticationFailureRedirectUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                v => v,
                () => (string)null);
            var logoutRedirectUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.logoff",
                v => v,
                () => (string)null);
            // Unlike most web keys, a missing selection flag falls back to false rather than null.
            var selectionEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled",
                v => (bool?)bool.Parse(v),
                () => (bool?)false);

            var basePath = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.service.basepath",
                v => v,
                () => (string)null);

            // The logout URL is passed before the authentication failure URL, the reverse of the
            // read order. The constructor's parameter order decides which value lands where.
            var config = new V187.Model.WebClientFeatureConfiguration(
                sessionTimeout,
                securityDisabled,
                port,
                certificateThumbprint,
                inactivityTimeout,
                authenticationMechanisms,
                windowsProtocol,
                httpHeaderName,
                certificateAuthenticationThumbprint,
                logoutRedirectUrl,
                authenticationFailureRedirectUrl,
                selectionEnabled,
                basePath);
            return config;
        }

        /// <summary>
        /// Builds the call routing section from a single key, the ICE server list.
        /// </summary>
        private CallRoutingConfiguration LoadCallRoutingConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var iceServers = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.iceservers",
                value =>
                {
                    // ParseAsTupleCollection is asked for tuples of three parts, and each tuple's
                    // parts go by position into the IceServerConfiguration constructor. The parser
                    // decides how the text splits into tuples and what happens when the part count
                    // differs. Any exception it raises is reported as BadFormat by
                    // GetSettingsValue.
                    return StagingConfigurationValueParserSerializer
                        .ParseAsTupleCollection(value, 3, tuple => new IceServerConfiguration(tuple[0], tuple[1], tuple[2]));
                },
                () => (IEnumerable<IceServerConfiguration>)null);

            // Outside Default mode, a missing ICE server key reaches the section as null, not as
            // an empty collection.
            return new CallRoutingConfiguration(iceServers);
        }
    }
}
