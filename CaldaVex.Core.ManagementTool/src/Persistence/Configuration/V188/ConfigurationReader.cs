/*
 * Reads a version 18.8 staging configuration file from an IConfigurationEnvironment into a
 * ConfigurationBundle made of seven section objects. CanRead decides whether the environment is
 * readable: the file must exist and, outside Default mode, the factory must open it and its
 * reported version must equal "18.8". IsReadableAsync only reports that status, while ReadAsync
 * refuses to go on without it, then opens the file, gets an IStagingConfigFileReader from the
 * factory and runs the section loaders. Each loader pulls keys one at a time through
 * GetSettingsValue, which converts the raw string and decides between a per-key default and a
 * failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V188.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V188
{
    /// <summary>
    /// Keeps no per-read state: the factory, the read mode and the file path are fixed at
    /// construction, so one instance can check and read any number of environments. Both public
    /// methods do their work synchronously and return tasks that have already completed.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// The version text here matches the literal "18.8" used for the log lines, the version
        /// comparison and ToString, but those places repeat the literal rather than reading this
        /// constant.
        /// </summary>
        private const string OperationName = "Read configuration v18.8";
        /// <summary>
        /// One description is shared by every status, rejection and result this reader creates, so
        /// callers see the same operation name for readability checks and for reads.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// A single shared success status is returned for every readable environment. Rejections
        /// are built new on each call because their messages include the path or the version that
        /// was found.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an opened stream into an IStagingConfigFileReader. It is called once in CanRead
        /// outside Default mode and once more in every ReadAsync.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Controls two behaviours. CanRead skips the open and version checks in Default mode, and
        /// GetSettingsValue allows missing-key defaults only outside Default mode, so Default mode
        /// makes every key mandatory.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// The path is passed as given to FileExists and OpenFileForReading. The log line in
        /// ReadAsync resolves it with Path.GetFullPath against the process working directory, and
        /// the rejection messages resolve it through PathResolver.TryGetAbsolutePath.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Stores the three arguments as given and performs no checks on them.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath
        )
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Chains to the main constructor with the relative file name staging.config.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode
        )
            : this(configFileReaderFactory, configurationReadMode, "staging.config") { }

        /// <summary>
        /// Runs the same CanRead check as ReadAsync and wraps the result in a completed task. The
        /// method is not async, so an exception that CanRead does not turn into a rejection is
        /// thrown directly to the caller rather than stored in the task. Examples are an exception
        /// from FileExists, or any exception other than a DataReadException from opening the file.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            ReadableStatus readableStatus = CanRead(environment);
            return Task.FromResult(readableStatus);
        }

        /// <summary>
        /// Checks readability again itself, so callers need not call IsReadableAsync first. Outside
        /// Default mode the file is opened twice per read: once inside CanRead for the version
        /// check and again below to load the settings.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            ReadableStatus readableStatus = CanRead(environment);
            // A rejected environment counts as a caller error, not a data error. The
            // ArgumentException is thrown before the try block, so the catch-all below never wraps
            // it as a DataReadException.
            if (!readableStatus.IsReadable)
            {
                // String.Join calls ToString on each rejection and puts commas between them. With
                // the single rejection CanRead produces, no comma appears.
                string message = $"The environment cannot be read by this reader due to '{String.Join<IReadOperationRejection>(",", readableStatus.RejectedOperations)}'";
                throw new ArgumentException(message);
            }

            // Everything from the log line to building the bundle sits inside this try, so any
            // failure here leaves the method as a DataReadException.
            try
            {
                // Path.GetFullPath is used only to build the message. An exception it throws for
                // an unusable path is still caught by the catch-all below and reported as
                // BadFormat.
                Logger.Verbose(
                    "Reading version '{0}' configuration from file at '{1}'.",
                    "18.8",
                    Path.GetFullPath(stagingConfigFilePath)
                );

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns. Every later
                // GetSettingValue call on the reader therefore runs after the source stream has
                // been closed.
                using (Stream stagingFile = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingFile);
                }

                // Sections load one after another, and each loader stops at its first failing key.
                // A bad value in the general section therefore stops the other six sections from
                // being read. This load order differs from the constructor's argument order below;
                // it only decides which failure is reported first and the order of the log lines.
                GeneralConfiguration generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                FoundationApiFeatureConfiguration foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                UcmaAdaptorConfiguration ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                MobileChatFeatureConfiguration mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                WebClientFeatureConfiguration webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                AddInsConfiguration addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);
                CallRoutingConfiguration callRoutingConfiguration = LoadCallRoutingConfiguration(stagingConfigFileReader);

                // Arguments are positional, so they follow the constructor's parameter order,
                // which starts with the foundation API section, not the load order above.
                var configurationBundle = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration,
                    callRoutingConfiguration
                );

                // Task.FromResult means the read has already finished by the time the caller
                // receives the task.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configurationBundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures that already carry a reason pass through unchanged, so that reason
                // survives. Examples are a MissingData error in Default mode or a BadFormat error
                // from GetSettingsValue. Without this clause the catch-all below would wrap them
                // again as BadFormat and hide the original reason.
                throw;
            }
            catch (Exception exception)
            {
                // Every other exception becomes BadFormat, with the original kept as the inner
                // exception. Examples are an I/O error from OpenFileForReading, an error from the
                // factory, or an exception from a section constructor.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Names only the supported version; the path and the read mode do not appear.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='18.8']";
        }

        /// <summary>
        /// Runs up to three checks in order and returns at the first that fails: the file exists;
        /// outside Default mode, the factory can open it; and its version is exactly 18.8. Each
        /// failure returns a rejection status instead of throwing. Only a DataReadException from
        /// opening is converted, so other exceptions leave the method.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Check that the configuration file exists
            if (!environment.FileExists(stagingConfigFilePath))
            {
                // A missing file gives a plain rejection that carries no inner exception, unlike
                // the open failure further down.
                string rejectionReasonMessage = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReasonMessage));
            }

            // This test comes after the existence check, so even Default mode rejects an
            // environment without the file. It returns before the file is opened, though: a file
            // the factory cannot parse still passes here and fails only later in ReadAsync, and a
            // file of another version is read as if it were 18.8.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                // If in default mode then ignore the actual version of the file and just assume that it is valid.
                // The assumption in default mode is that the latest known format supports a full read of the configuration on this installation
                return SuccessfulReadableState;
            }

            // Check that the environment can be opened as a valid configuration file
            IStagingConfigFileReader stagingConfigFileReader;
            // Only the factory's DataReadException becomes a rejection. An exception of any other
            // type from OpenFileForReading or the factory leaves CanRead uncaught, and with it
            // IsReadableAsync or ReadAsync.
            try
            {
                // As in ReadAsync, the stream is closed right after the factory call. After that,
                // GetVersion is the only call made on the reader.
                using (Stream stagingFile = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingFile);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                string rejectionReasonMessage = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}' cannot be opened.";
                // Unlike the other two rejections, this one keeps the exception, so callers can
                // see why the file could not be opened.
                var rejection = new ReadOperationRejectionWithError(ReadOperationDescription, rejectionReasonMessage, exception);
                return new ReadableStatus(rejection);
            }

            // Check that the configuration version matches
            string environmentVersion = stagingConfigFileReader.GetVersion();
            // The comparison is ordinal and exact: "18.8" passes, while "18.08", "18.8.0" and "
            // 18.8" with a leading space are all rejected. A null version simply compares as
            // unequal instead of throwing.
            bool isCorrectVersion = String.Equals(environmentVersion, "18.8", StringComparison.Ordinal);
            if (!isCorrectVersion)
            {
                // Null and empty versions both print as <empty>, so the message cannot tell them
                // apart. A file that reports 18.7, for example, yields a rejection whose message
                // quotes '18.7' next to '18.8'.
                string rejectionReasonMessage = $"Determined that environment cannot be read as the staging file configuration version '{(String.IsNullOrEmpty(environmentVersion) ? "<empty>" : environmentVersion)}' does not match '18.8'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReasonMessage));
            }
            else
            {
                // Only a successful version match writes a log line. The Default-mode shortcut
                // above returns without logging.
                Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "18.8");
            }

            // Reached only after a version match, and it returns the same shared object as the
            // Default-mode shortcut.
            return SuccessfulReadableState;
        }

        /// <summary>
        ///     Gets the value from the settings. The conversionFunc argument
        ///     is used to convert the value from a string to the correct type.
        ///     If the read configuration mode is not default and the value is not found/present in the settings
        ///     the default value function is called to provide the default value.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader" />.</param>
        /// <param name="settingsKey">The settings key.</param>
        /// <param name="conversionFunc">The conversion function.</param>
        /// <param name="defaultFunc">The default function.</param>
        /// <returns>The value for the key</returns>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // Two separate try blocks keep the cases apart. Failures while fetching the key are
            // filtered by failure reason and read mode, while failures during conversion always
            // become BadFormat. A present but malformed value therefore never falls back to the
            // default, in any mode.
            string settingsValue;
            try
            {
                // Only a DataReadException thrown by this call can lead to the default. A null
                // returned here is not treated as missing and goes on to conversionFunc;
                // int.Parse(null), for example, throws and becomes BadFormat.
                settingsValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // Rethrow unless the value is missing and defaults may be used.
                bool rethrow = configurationReadMode == ConfigurationReadMode.Default || exception.FailureReason != ReadConfigurationFailureReason.MissingData;
                // In Default mode every reason is rethrown, MissingData included. In any other
                // mode every reason except MissingData is rethrown. For example, outside Default
                // mode a missing global.setuserphoto.enabled returns false, while in Default mode
                // the same file fails the whole read with MissingData.
                if (rethrow) throw;
                // defaultFunc runs only on this path, so it is never called for keys that are
                // present.
                T defaultValue = defaultFunc();

                // Logged at Error level even though the read carries on. The default is formatted
                // with ToString, and a null default is shown as <null>.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // conversionFunc runs inside this try, so any exception it raises is caught below.
                // That covers FormatException or OverflowException from parsing, ArgumentException
                // from Enum.Parse, and exceptions raised while a ToList inside the function
                // enumerates parsed items.
                T convertedValue = conversionFunc(settingsValue);
                // Only the key is logged, so values such as the license token and the encryption
                // key stay out of the log.
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
                return convertedValue;
            }
            catch (Exception exception)
            {
                // The message quotes the raw value and the key, for example value 'abc' for key
                // 'mobile.apns.port'. The exception type matches ReadAsync's pass-through clause,
                // so the caller receives this BadFormat failure unchanged.
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads seven foundation API keys. Every one falls back to null, so outside Default mode a
        /// missing key leaves that property null instead of failing the read.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // v => v passes the string through untouched, so a string key can fail only when it is
            // missing, never during conversion.
            string foundationApiSuperUser = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => default(string)
            );

            // Enum.Parse with ignoreCase true accepts member names in any letter case. It also
            // accepts numeric text, even when no member has that value. An unknown name throws
            // ArgumentException, which becomes BadFormat.
            FoundationApiAuthenticationMethod? authenticationMethod = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => default(FoundationApiAuthenticationMethod?)
            );

            // int.Parse uses the current culture and throws for empty text, for non-digits and for
            // values outside Int32; '3000000000', for example, overflows. No range check is made
            // here, so any Int32, including 0 or 70000, is passed on as the port.
            int? port = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => int.Parse(v),
                () => default(int?)
            );

            // Parsed the same way as the port; a negative value such as '-5' parses and is passed
            // on.
            int? searchChannelsTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.searchchannels.timeoutseconds",
                v => int.Parse(v),
                () => default(int?)
            );

            // Only the thumbprint comes from the file. The find type, the LocalMachine location
            // and the My store are fixed in code, and every certificate key in this reader uses
            // the same pattern.
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            // bool.Parse accepts only true or false, in any letter case and ignoring surrounding
            // whitespace. Text such as '1', 'yes' or an empty value throws FormatException, which
            // becomes BadFormat.
            bool? securityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // Taken as raw text, like the super user name; nothing is decoded or checked here.
            string encryptionKey = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                v => v,
                () => default(string)
            );

            // Positional arguments: searchChannelsTimeoutSeconds, read second of the numbers, is
            // passed last, after encryptionKey.
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                foundationApiSuperUser,
                authenticationMethod,
                port,
                certificateSearchCriteria,
                securityDisabled,
                encryptionKey,
                searchChannelsTimeoutSeconds
            );

            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Reads seventeen general keys. Only global.setuserphoto.enabled falls back to a non-null
        /// value, false, when it is missing outside Default mode.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string logFileLocation = GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => default(string)
            );

            LoggingLevel? loggingLevel = GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true),
                () => default(LoggingLevel?)
            );

            int? serviceInfoPort = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => int.Parse(v),
                () => default(int?)
            );

            // ParseAsCollection turns the raw value into items, and each item is parsed as an enum
            // without regard to letter case. ToList runs every parse inside conversionFunc, so one
            // bad item makes the whole key a BadFormat failure here rather than failing later when
            // a caller walks the list.
            var enabledModalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.optionalmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (UserConfigurableModalitiesIdentifier)Enum.Parse(typeof(UserConfigurableModalitiesIdentifier), p, true)).ToList(),
                () => default(List<UserConfigurableModalitiesIdentifier>)
            );

            // Same pattern as the optional modalities but with a different enum type. The two
            // lists are read separately and not compared with each other here.
            var supportedModalities = GetSettingsValue(
                stagingConfigFileReader,
                "global.supportedmodalities",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AdminConfigurableModalitiesIdentifier)Enum.Parse(typeof(AdminConfigurableModalitiesIdentifier), p, true)).ToList(),
                () => default(List<AdminConfigurableModalitiesIdentifier>)
            );

            bool? enableTyping = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            int? maxConcurrentDownloads = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => int.Parse(v),
                () => default(int?)
            );

            int? maxConcurrentUploads = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => int.Parse(v),
                () => default(int?)
            );

            int? messageMaxLength = GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => int.Parse(v),
                () => default(int?)
            );

            int? storyMaxLength = GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => int.Parse(v),
                () => default(int?)
            );

            // The key name gives the unit, kilobytes, and the number is passed on without scaling.
            int? uploadMaxSize = GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => int.Parse(v),
                () => default(int?)
            );

            string licenseToken = GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                () => default(string)
            );

            bool? httpProxyEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? httpProxyUseSystemDefault = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.usesystemdefault",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string httpProxyProxyAddress = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.proxyaddress",
                v => v,
                () => default(string)
            );

            // The method group is passed directly, with no ToList inside conversionFunc. The
            // result is turned into a list only when the general configuration is built below.
            IEnumerable<string> httpProxyBypassList = GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => default(IEnumerable<string>)
            );

            // Unlike the neighbouring keys, a missing value here becomes false rather than null
            // outside Default mode.
            bool? enableSetUserPhoto = GetSettingsValue(
                stagingConfigFileReader,
                "global.setuserphoto.enabled",
                v => bool.Parse(v),
                () => new bool?(false)
            );

            // The ?.ToList() on the bypass list keeps a null default as null instead of throwing,
            // and otherwise hands the constructor a List.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                logFileLocation,
                serviceInfoPort,
                maxConcurrentDownloads,
                maxConcurrentUploads,
                uploadMaxSize,
                supportedModalities,
                enabledModalities,
                enableTyping,
                messageMaxLength,
                storyMaxLength,
                licenseToken,
                httpProxyEnabled,
                httpProxyUseSystemDefault,
                httpProxyProxyAddress,
                httpProxyBypassList?.ToList(),
                enableSetUserPhoto
            );

            return generalConfiguration;
        }

        /// <summary>
        /// Reads thirty-eight connector keys. All of them fall back to null except
        /// activedirectory.defaultdomain, which falls back to an empty string.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? connectorAutoProvisioningEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // The application id stays as text. It is not parsed as a Guid here, so a malformed id
            // passes this reader.
            string connectorAutoProvisioningApplicationGuid = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => default(string)
            );

            // Parsed into UcmaServerVersion without regard to letter case; as with every
            // Enum.Parse here, numeric text is accepted too.
            UcmaServerVersion? serverVersion = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => default(UcmaServerVersion?)
            );

            string serverName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => default(string)
            );

            int? serverPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => int.Parse(v),
                () => default(int?)
            );

            int? listenPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => int.Parse(v),
                () => default(int?)
            );

            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            bool? groupChatAutoProvision = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string groupChatLookupServer = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => default(string)
            );

            bool? activeDirectoryAutoDiscover = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string activeDirectoryForestName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => default(string)
            );

            string activeDirectoryServerName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => default(string)
            );

            // The use-default-port flag and the explicit port below are read separately. This
            // reader does not reconcile them and passes both on as found.
            bool? activeDirectoryUseDefaultPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => bool.Parse(v),
                () => default(bool?)
            );

            int? activeDirectoryPort = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => int.Parse(v),
                () => default(int?)
            );

            int? activeDirectoryTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.timeoutseconds",
                v => int.Parse(v),
                () => default(int?)
            );

            bool? activeDirectoryUseDefaultNamingContext = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string activeDirectoryNamingContext = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => default(string)
            );

            string activeDirectoryUserSearchFilter = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => default(string)
            );

            // The only key in this reader whose missing-key fallback is string.Empty rather than
            // null.
            string activeDirectoryDefaultDomain = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => string.Empty
            );

            var localPreferencesRepository = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => default(string)
            );

            var localServerHostName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                () => default(string)
            );

            bool? logGroupChatToFile = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? platformUseUntrustedConnection = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.useuntrustedconnection",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? securityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // The object returned by Enum.Parse is cast straight to the nullable enum, which
            // unboxes the same way a cast to the plain enum would.
            SipAuthenticationProtocol? sipAuthenticationProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.platform.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => default(SipAuthenticationProtocol?)
            );

            bool? groupMembershipEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string groupMembershipName = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                () => default(string)
            );

            bool? conversationHistorySavingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.savingenabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? conversationHistoryLoadingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.loadingenabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            var customPreferencesRepository = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.custompreferencesrepository",
                v => v,
                () => default(string)
            );

            bool? enableAutoDiscovery = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? autoDiscoveryUseDefaultUrls = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.usedefaulturls",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // As with the proxy bypass list, the parser's result stays an IEnumerable. Here it
            // goes to the constructor without any ToList.
            IEnumerable<string> autoDiscoveryUrLs = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.autodiscovery.urls",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => default(IEnumerable<string>)
            );

            string exchangeEwsUrl = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.exchange.ewsurl",
                v => v,
                () => default(string)
            );

            string privateFileTransferCache = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.privatefiletransfercache",
                v => v,
                () => default(string)
            );

            // The key names idletimeout and awaytimeout carry no unit. The variable names treat
            // the values as seconds, and the values are passed on unconverted.
            int? dialogInIdleTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.idletimeout",
                v => int.Parse(v),
                () => default(int?)
            );

            int? dialogInAwayTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.awaytimeout",
                v => int.Parse(v),
                () => default(int?)
            );

            bool? dialogInDeclineIncomingWhenAway = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.declineincomingconversationswhileaway",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // Arguments are positional and follow the constructor's order, which differs from the
            // read order above; for example, group membership comes before the local preferences
            // repository. Many neighbours share a type, so reordering either list can swap values
            // without a compile error.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                connectorAutoProvisioningEnabled,
                connectorAutoProvisioningApplicationGuid,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateSearchCriteria,
                groupChatAutoProvision,
                groupChatLookupServer,
                activeDirectoryAutoDiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryTimeoutSeconds,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectoryUserSearchFilter,
                activeDirectoryDefaultDomain,
                groupMembershipEnabled,
                groupMembershipName,
                localPreferencesRepository,
                localServerHostName,
                platformUseUntrustedConnection,
                securityDisabled,
                sipAuthenticationProtocol,
                logGroupChatToFile,
                conversationHistorySavingEnabled,
                conversationHistoryLoadingEnabled,
                customPreferencesRepository,
                enableAutoDiscovery,
                autoDiscoveryUseDefaultUrls,
                autoDiscoveryUrLs,
                exchangeEwsUrl,
                privateFileTransferCache,
                dialogInIdleTimeoutSeconds,
                dialogInAwayTimeoutSeconds,
                dialogInDeclineIncomingWhenAway
            );

            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Reads twenty-nine mobile keys. Three policy flags fall back to true outside Default
        /// mode; every other key falls back to null.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // This section reads five certificate keys, all with the same fixed store and find
            // type. This first one comes from mobile.authentication.certificatethumbprint.
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            string mobileHostName = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => default(string)
            );

            bool? socketServerSecurityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? identificationServiceSecurityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? sessionServiceSecurityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            var socketServerCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            var identificationServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            var sessionServiceCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            bool? sessionServiceOverrideConfiguration = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => bool.Parse(v),
                () => default(bool?)
            );

            bool? sessionServiceLongPollingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.longpollingenabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            int? socketServerPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => int.Parse(v),
                () => default(int?)
            );

            string proxyExternalFileDownloadServiceUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl",
                v => v,
                () => default(string)
            );

            var proxySessionServiceUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.sessionservicebaseurl",
                v => v,
                () => default(string)
            );

            int? identificationServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => int.Parse(v),
                () => default(int?)
            );

            int? sessionServicePort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => int.Parse(v),
                () => default(int?)
            );

            // Each platform name is parsed without regard to letter case, and ToList forces every
            // parse inside conversionFunc. One unknown name therefore fails the whole key as
            // BadFormat.
            var mobilePlatforms = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(),
                () => default(List<MobileChatPlatformIdentifier>)
            );

            bool? apnsCertificateRevocationCheckDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            var apnsCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            string apnsHostname = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => default(string)
            );

            int? apnsPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => int.Parse(v),
                () => default(int?)
            );

            bool? apnsDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            string fcmUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fcm.url",
                v => v,
                () => default(string)
            );

            bool? poolingEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // The connection string is taken as given; nothing inside it is parsed or checked
            // here.
            string poolingConnectionString = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => default(string)
            );

            bool? sessionExpirationEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            int? sessionExpirationIntervalSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => int.Parse(v),
                () => default(int?)
            );

            // A missing key here, and for the two notification policy keys below, yields true
            // outside Default mode instead of null.
            bool? copyPasteDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => bool.Parse(v),
                () => new bool?(true)
            );

            bool? policiesNotificationConversationInfoDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => bool.Parse(v),
                () => new bool?(true)
            );

            bool? policiesNotificationMessagePreviewDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => bool.Parse(v),
                () => new bool?(true)
            );

            // The two notification policies are passed with message preview first and conversation
            // information second, the reverse of the order they are read in. Both are bool?, so
            // swapping them would still compile.
            MobileChatFeatureConfiguration mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                mobileHostName,
                socketServerPort,
                proxyExternalFileDownloadServiceUrl,
                proxySessionServiceUrl,
                identificationServicePort,
                sessionServicePort,
                socketServerSecurityDisabled,
                socketServerCertificateSearchCriteria,
                identificationServiceSecurityDisabled,
                identificationServiceCertificateSearchCriteria,
                sessionServiceOverrideConfiguration,
                sessionServiceSecurityDisabled,
                sessionServiceCertificateSearchCriteria,
                certificateSearchCriteria,
                mobilePlatforms,
                apnsCertificateSearchCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                apnsDisabled,
                sessionServiceLongPollingEnabled,
                fcmUrl,
                poolingEnabled,
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationIntervalSeconds,
                copyPasteDisabled,
                policiesNotificationMessagePreviewDisabled,
                policiesNotificationConversationInfoDisabled
            );

            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads two keys. The URL rewrite rules come from ParseAsDictionary, and a missing key
        /// outside Default mode yields null rather than an empty dictionary.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? addInsEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            // The method group is passed directly, so any exception ParseAsDictionary throws for
            // the raw text is wrapped as BadFormat together with the key name.
            IDictionary<string, string> urlRewriteRules = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => default(IDictionary<string, string>)
            );

            return new AddInsConfiguration(addInsEnabled, urlRewriteRules);
        }

        /// <summary>
        /// Reads thirteen web client keys. Only mechanismselectionenabled has a non-null fallback,
        /// false.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            int? longPollingSessionTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.longpolling.sessiontimeoutseconds",
                v => int.Parse(v),
                () => default(int?)
            );

            bool? securityDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.security.disabled",
                v => bool.Parse(v),
                () => default(bool?)
            );

            int? servicePort = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.port",
                v => int.Parse(v),
                () => default(int?)
            );

            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            int? sessionInactivityTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds",
                v => int.Parse(v),
                () => default(int?)
            );

            // Same list pattern as the modalities: every mechanism is parsed without regard to
            // letter case, and ToList forces the parses to happen inside the error handling.
            var authMechanisms = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(),
                () => default(List<AuthenticationMechanism>)
            );

            WindowsAuthenticationProtocol? windowsAuthenticationProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => default(WindowsAuthenticationProtocol?)
            );

            string httpHeaderName = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                v => v,
                () => default(string)
            );

            // A second certificate key in this section, separate from the service certificate
            // above. Both use the same fixed store and find type.
            var certificateAuthenticationSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => default(CertificateSearchCriteria)
            );

            string authenticationFailureUrl = GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                v => v,
                () => default(string)
            );

            string logoffUrl = GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.logoff",
                v => v,
                () => default(string)
            );

            bool? authenticationMechanismSelectionEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled",
                v => bool.Parse(v),
                () => new bool?(false)
            );

            string serviceBasePath = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.basepath",
                v => v,
                () => default(string)
            );

            // Positional arguments: logoffUrl is passed before authenticationFailureUrl, the
            // reverse of the read order. Both are strings, so swapping them would still compile.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                longPollingSessionTimeoutSeconds,
                securityDisabled,
                servicePort,
                certificateSearchCriteria,
                sessionInactivityTimeoutSeconds,
                authMechanisms,
                windowsAuthenticationProtocol,
                httpHeaderName,
                certificateAuthenticationSearchCriteria,
                logoffUrl,
                authenticationFailureUrl,
                authenticationMechanismSelectionEnabled,
                serviceBasePath
            );

            return webClientFeatureConfiguration;
        }

        /// <summary>
        /// Reads a single key. A missing value outside Default mode produces a call routing
        /// configuration built from null.
        /// </summary>
        private CallRoutingConfiguration LoadCallRoutingConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // ParseAsTupleCollection is asked for three parts per entry. Each part array is mapped
            // to an IceServerConfiguration by position: parts 0, 1 and 2 become the constructor's
            // three arguments in that order. Any exception raised while parsing becomes BadFormat
            // with this key in the message.
            IEnumerable<IceServerConfiguration> iceServerConfigurations = GetSettingsValue(
                stagingConfigFileReader,
                "global.service.iceservers",
                value => StagingConfigurationValueParserSerializer.ParseAsTupleCollection(
                    value,
                    3,
                    tuple => new IceServerConfiguration(tuple[0], tuple[1], tuple[2])
                ),
                () => default(IEnumerable<IceServerConfiguration>)
            );

            // The enumerable is passed on exactly as the parser returned it, without ToList.
            return new CallRoutingConfiguration(iceServerConfigurations);
        }
    }
}
