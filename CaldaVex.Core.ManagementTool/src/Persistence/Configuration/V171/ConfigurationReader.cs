/*
 * Reads the version 17.1 staging configuration file of the CaldaVex server through a configuration
 * environment and turns its string settings into a ConfigurationBundle of six typed sections.
 * IsReadableAsync and ReadAsync share the CanRead check, so the readability rules live in one
 * place. ReadAsync opens the file, gets a staging reader from the factory, and each Load method
 * then pulls its keys through GetSettingsValue, which converts the string and decides whether a
 * missing key falls back to a default. The read mode fixed at construction decides both whether
 * the file version is checked and whether missing keys are tolerated.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V171.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V171
{
    /// <summary>
    /// Reader for reading configuration version 17.1 for the CaldaVex server.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Shared text that names this read in every status, rejection and result the reader
        /// produces.
        /// </summary>
        private const string OperationName = "Read configuration v17.1";
        /// <summary>
        /// One static description object is reused by the success status, every rejection and the
        /// final ReadResult, so all of them report the same operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single shared instance is returned for every successful readability check. Callers get
        /// the same object each time, so nothing should rely on it being a fresh status.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an open file stream into an IStagingConfigFileReader. It is used both by CanRead
        /// for the version check and by ReadAsync for the actual settings.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Drives two decisions. Default skips the version check in CanRead but makes a missing key
        /// fatal in GetSettingsValue, while any other mode checks the version and lets missing keys
        /// fall back to their defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Path passed unchanged to the environment's FileExists and OpenFileForReading. It may be
        /// relative; the messages resolve it to an absolute form only for display.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Creates a new instance of the reader.
        /// </summary>
        /// <param name="configFileReaderFactory">Factory for configuration file readers.</param>
        /// <param name="configurationReadMode">Read mode to use when reading configuration.</param>
        /// <param name="stagingConfigFilePath">The full file path to the staging configuration file to read the configuration from.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            // Arguments are stored as given with no null checks. A null factory or path only fails
            // later, when CanRead or ReadAsync first uses it.
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Creates a new instance of the reader.
        /// </summary>
        /// <param name="configFileReaderFactory">Factory for configuration file readers.</param>
        /// <param name="configurationReadMode">Read mode to use when reading configuration.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously here and its status is wrapped in a completed task. An
            // exception from CanRead is therefore thrown directly to the caller instead of being
            // carried inside a faulted task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc/>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again even if the caller already asked IsReadableAsync, so
            // ReadAsync never parses a file this reader would reject. In a mode other than Default
            // this opens the file once for the version check and again below for the settings.
            ReadableStatus readableStatus = this.CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // Joins the rejection objects with commas. Each one is rendered by its own
                // ToString, so the message text depends on how those rejection types format
                // themselves.
                string msg = "The environment cannot be read by this reader due to '" + string.Join<IReadOperationRejection>(",", readableStatus.RejectedOperations) + "'";
                // Thrown before the try block, so this ArgumentException reaches the caller as it
                // is and is not turned into a DataReadException. The same holds for any exception
                // CanRead itself lets through.
                throw new ArgumentException(msg);
            }

            // Everything inside this block ends up as a DataReadException with a
            // ReadConfigurationFailureReason: reader errors pass through untouched and any other
            // exception is wrapped as BadFormat.
            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory. The resolved path is used only in this log message, while the file
                // itself is still opened with the stored path.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "17.1", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns. After that, every setting
                // below is read only through the returned staging reader and never through the
                // stream.
                using (Stream configurationFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configurationFileStream);
                }

                // The six sections are loaded in a fixed order, each one key by key. The first key
                // that is missing in Default mode or that fails to convert stops the whole read,
                // and no partial bundle is returned.
                GeneralConfiguration generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                FoundationApiFeatureConfiguration foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                UcmaAdaptorConfiguration ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                MobileChatFeatureConfiguration mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                WebClientFeatureConfiguration webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                AddInsConfiguration addInConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                // The bundle constructor takes the sections in a different order from the order
                // they are loaded in, so adding or moving a section has to follow the
                // constructor's parameter order and not the order of these locals.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(
                        foundationApiFeatureConfiguration,
                        generalConfiguration,
                        ucmaAdaptorConfiguration,
                        mobileChatFeatureConfiguration,
                        webClientFeatureConfiguration,
                        addInConfiguration),
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Errors that already carry a failure reason, such as MissingData from
                // GetSettingsValue or BadFormat from a conversion, are rethrown as they are so the
                // caller sees the original reason and stack trace.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception, for example an I/O error from opening the stream or a fault
                // inside the factory, is reported as BadFormat, and the original exception is kept
                // as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Fixed text that names the version this reader handles. It does not include the path
            // or the read mode.
            return "[Configuration Reader: Version='17.1']";
        }

        /// <summary>
        /// Builds the readability status shared by IsReadableAsync and ReadAsync. It checks that
        /// the file exists and, outside Default mode, that the file's version string is exactly
        /// "17.1".
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Existence is always checked first, in every read mode, so even Default mode rejects
            // an environment that has no staging file.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // PathResolver only makes the path readable in the message. The check itself used
                // the stored path as it is.
                string reason = @"Determined that environment cannot be read as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // If the read mode is set to default, then don't validate the configuration version.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the file is accepted without being opened, so a file with any
                // version is parsed with the 17.1 key set in ReadAsync.
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader stagingConfigFileReader;
            try
            {
                // The stream is opened only to build a reader for GetVersion and is closed right
                // after. ReadAsync opens the file again to load the settings.
                using (Stream stagingConfigFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                string reason = @"Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, ex));
            }

            // GetVersion is called outside the try block, so an exception it throws is not turned
            // into a rejection. In ReadAsync that exception also escapes without being wrapped,
            // because CanRead runs before the try.
            string stagingConfigurationVersion = stagingConfigFileReader.GetVersion();

            // Ordinal comparison means the match is exact and case-sensitive. For example, "17.1"
            // is accepted, but "17.10", " 17.1" and a null or empty version are all rejected.
            if (!string.Equals(stagingConfigurationVersion, "17.1", StringComparison.Ordinal))
            {
                // A null or empty version is shown as "<empty>" so the message never contains an
                // empty pair of quotes.
                string reason = @"Determined that environment cannot be read as the staging file configuration version '" + (string.IsNullOrEmpty(stagingConfigurationVersion) ? "<empty>" : stagingConfigurationVersion) + @"' does not match '17.1'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "17.1");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one key as a string and turns it into T with conversionFunc. Missing keys are
        /// handled by read mode: outside Default mode, defaultFunc supplies the value; in Default
        /// mode the reader's error is rethrown. A value that is present but cannot be converted
        /// fails in every mode.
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
                // The staging reader reports an absent key by throwing a DataReadException, not by
                // returning null, and this method relies on that. A value it does return, even an
                // empty string, goes straight to the conversion step.
                stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // If the key is missing and the mode is a reset or reset credentials, then use the default value.
                if (this.configurationReadMode != ConfigurationReadMode.Default
                    && ex.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    // defaultFunc is called only on this path, so a missing key is the only case
                    // where the default is used. A malformed value never falls back to it.
                    T defaultValue = defaultFunc.Invoke();
                    // The fallback is logged at Error level with the chosen value, written as
                    // "<null>" when the default is null, so each substituted key can be traced in
                    // the log.
                    Logger.Error(
                        @"Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                        settingsKey,
                        defaultValue == null ? "<null>" : defaultValue.ToString());

                    return defaultValue;
                }

                // The rethrow keeps the reader's original failure reason, and ReadAsync passes
                // that exception on unchanged.
                throw;
            }

            try
            {
                // Conversion runs only on a value that was actually read. For example, "8443" for
                // an int key gives 8443, while "abc" makes int.Parse throw a FormatException,
                // which is wrapped below as BadFormat.
                T parsedValue = conversionFunc.Invoke(stringValue);
                Logger.Verbose(
                    @"Loaded configuration key '{0}' from settings.",
                    settingsKey);

                return parsedValue;
            }
            catch (Exception ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    @"Failed to parse value '" + stringValue + @"' for configuration key '" + settingsKey + @"' from settings. See inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads the six foundationapi keys into one section. Outside Default mode, each key that
        /// is missing becomes null.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The identity function v => v keeps the string exactly as read, with no trimming and
            // no empty-to-null change. The same pattern is used for every plain text key in this
            // reader.
            string superUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                v => v,
                () => null);

            // Enum.Parse with ignoreCase true accepts any letter case of a member name, and it
            // also accepts a numeric string. An unknown name fails as BadFormat.
            FoundationApiAuthenticationMethod? authenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => default(FoundationApiAuthenticationMethod?));

            int? port = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                v => int.Parse(v),
                () => default(int?));

            // The value is not checked here. It becomes criteria for looking up a certificate by
            // thumbprint in the LocalMachine personal (My) store, and the lookup itself happens
            // wherever the criteria are used.
            CertificateSearchCriteria certificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // bool.Parse accepts only "true" or "false", ignoring letter case and surrounding
            // white space. Values such as "1" or "yes" fail as BadFormat.
            bool? useHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                v => bool.Parse(v),
                () => default(bool?));

            // The encryption key is returned exactly as stored. It is not decoded or validated
            // here.
            string encryptionKey = this.GetSettingsValue(
               stagingConfigFileReader,
               "foundationapi.authentication.encryptionkey",
               v => v,
               () => null);

            var foundationApiConfiguration = new FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                certificateCriteria,
                useHttps,
                encryptionKey);
            return foundationApiConfiguration;
        }

        /// <summary>
        /// Reads the logging, global service, messaging, file-transfer, license and HTTP proxy keys
        /// into the general section.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string loggingLocation = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                v => v,
                () => null);

            LoggingLevel? loggingLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true),
                () => default(LoggingLevel?));

            int? servicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                v => int.Parse(v),
                () => default(int?));

            bool? enableComposingState = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                v => bool.Parse(v),
                () => default(bool?));

            bool? isImDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.disableim",
                v => bool.Parse(v),
                () => default(bool?));

            int? maxDownloadsPerClient = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                v => int.Parse(v),
                () => default(int?));

            int? maxUploadsPerClient = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                v => int.Parse(v),
                () => default(int?));

            int? maxMessageLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                v => int.Parse(v),
                () => default(int?));

            int? maxStoryLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                v => int.Parse(v),
                () => default(int?));

            // As the key name shows, the value is read as a kilobyte count and is passed on
            // without any unit conversion.
            int? maxFileSize = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                v => int.Parse(v),
                () => default(int?));

            string licenseToken = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.license.token",
                v => v,
                () => null);

            bool? isHttpProxyEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            bool? useSystemDefaultProxy = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.usesystemdefault",
                v => bool.Parse(v),
                () => default(bool?));

            string proxyAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.proxyaddress",
                v => v,
                () => null);

            // The bypass list is split into items by the shared value parser. The cast on the
            // default gives the generic call the type IEnumerable<string>, since a bare null would
            // leave T unresolved.
            var proxyBypassList = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => (IEnumerable<string>)null);

            // The constructor's argument order differs from the order the keys are read in. For
            // example, loggingLevel comes before loggingLocation here, so new arguments must
            // follow the constructor's signature.
            return new GeneralConfiguration(
                loggingLevel,
                loggingLocation,
                servicePort,
                maxDownloadsPerClient,
                maxUploadsPerClient,
                maxFileSize,
                isImDisabled,
                enableComposingState,
                maxMessageLength,
                maxStoryLength,
                licenseToken,
                isHttpProxyEnabled,
                useSystemDefaultProxy,
                proxyAddress,
                proxyBypassList?.ToList());
        }

        /// <summary>
        /// Reads the connector.ucma keys, which cover provisioning, server and port, certificate,
        /// group chat, directory lookup, logging and SIP settings, and the conversation history
        /// flag, into one section.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Auto-provisioning
            bool? enableAutoProvisioning = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            string applicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                v => v,
                () => null);

            UcmaServerVersion? serverVersion = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => default(UcmaServerVersion?));

            string serverName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                v => v,
                () => null);

            int? serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                v => int.Parse(v),
                () => default(int?));

            int? adaptorListenPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                v => int.Parse(v),
                () => default(int?));

            CertificateSearchCriteria certificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            bool? groupChatAutoProvisionEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                v => bool.Parse(v),
                () => default(bool?));

            string adAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                v => v,
                () => null);

            bool? autoDiscoverAdDirectory = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                v => bool.Parse(v),
                () => default(bool?));

            string forestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                v => v,
                () => null);

            string adServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                v => v,
                () => null);

            bool? useAdDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                v => bool.Parse(v),
                () => default(bool?));

            int? adPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                v => int.Parse(v),
                () => default(int?));

            bool? useDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => bool.Parse(v),
                () => default(bool?));

            string namingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                v => v,
                () => null);

            string searchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                v => v,
                () => null);

            // This is the one text key in the connector section whose fallback is an empty string
            // instead of null, so outside Default mode a missing default domain is passed on as ""
            // and not as null.
            string defaultDomain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                v => v,
                () => string.Empty);

            string localPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                v => v,
                () => null);

            string localServerHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localserverhostname",
                v => v,
                () => null);

            bool? isGroupChatLoggingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.logging.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            bool? enableUcmaLogging = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            // This key stores the negative form of the flag. It is turned around below before
            // being passed on.
            bool? disableSipSecurity = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.security.disabled",
                v => bool.Parse(v),
                () => default(bool?));

            // The lifted ! operator keeps null as null and otherwise inverts the value. For
            // example, a stored "true" (security disabled) becomes false, and a missing key
            // outside Default mode stays null instead of turning into true.
            bool? enableSipAuthentication = !disableSipSecurity;

            SipAuthenticationProtocol? authenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => default(SipAuthenticationProtocol?));

            bool? isGroupMembershipEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            string groupMembershipName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.groupmembership.name",
                v => v,
                () => null);

            bool? isConversationHistoryEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.conversationhistory.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            // Only the inverted value, enableSipAuthentication, is passed on. The raw disable flag
            // is not part of the section.
            var ucmaAdorConfiguration = new UcmaAdaptorConfiguration(
                enableAutoProvisioning,
                applicationId,
                serverVersion,
                serverName,
                serverPort,
                adaptorListenPort,
                certificateCriteria,
                groupChatAutoProvisionEnabled,
                adAddress,
                autoDiscoverAdDirectory,
                forestName,
                adServerHostname,
                useAdDefaultPort,
                adPort,
                useDefaultNamingContext,
                namingContext,
                searchFilter,
                defaultDomain,
                isGroupMembershipEnabled,
                groupMembershipName,
                localPreferencesRepository,
                localServerHostname,
                enableUcmaLogging,
                enableSipAuthentication,
                authenticationProtocol,
                isGroupChatLoggingEnabled,
                isConversationHistoryEnabled);
            return ucmaAdorConfiguration;
        }

        /// <summary>
        /// Reads the mobile keys, covering endpoints, ports, certificates, platforms, push
        /// notification, pooling, session expiry and client policy flags, into the mobile chat
        /// section.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string hostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                v => v,
                () => null);

            bool? isSocketServerSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.security.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            bool? isRestEndpointIdentificationSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.security.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            bool? isRestEndpointSessionSecurityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.security.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            CertificateSearchCriteria socketServerCertificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            CertificateSearchCriteria identificationRestCertificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            CertificateSearchCriteria sessionRestCertificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            bool? isPushingSessionRequestConfigurationDisabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration",
                v => bool.Parse(v),
                () => default(bool?));

            bool? isLongPollingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.longpollingenabled",
                v => bool.Parse(v),
                () => default(bool?));

            int? socketServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.port",
                v => int.Parse(v),
                () => default(int?));

            string fileServerBaseUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.fileserverbaseurl",
                v => v,
                () => null);

            int? identificationRestPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                v => int.Parse(v),
                () => default(int?));

            int? sessionRestPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                v => int.Parse(v),
                () => default(int?));

            // Each item of the platform list is parsed as an enum member, ignoring letter case. A
            // single unknown platform name fails the whole key as BadFormat, and no partial list
            // is kept.
            List<MobileChatPlatformIdentifier> allowedPlatforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(),
                () => null);

            bool? disableApplePushNotificationCertificateRevocationChecks = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                v => bool.Parse(v),
                () => default(bool?));

            CertificateSearchCriteria applePushNotificationCertificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            string applePushNotificationHostname = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                v => v,
                () => null);

            int? applePushNotificationPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                v => int.Parse(v),
                () => default(int?));

            string fcmUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fcm.url",
                v => v,
                () => null);

            bool? isConnectionPoolingEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            // The pooling connection string is passed on as read. It is not parsed or checked
            // here.
            string connectionPoolingString = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.pooling.connectionstring",
                v => v,
                () => null);

            bool? sessionExpirationEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            // As the key name shows, the timeout is read in seconds and passed on without
            // conversion.
            int? sessionTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionexpiration.timeoutintervalseconds",
                v => int.Parse(v),
                () => default(int?));

            // Unlike most flags, the three policy keys fall back to true when missing outside
            // Default mode, so each restriction stays on unless the file turns it off.
            bool? disableCopyPaste = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                v => bool.Parse(v),
                () => true);

            bool? disableNotificationsConversationInformation = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                v => bool.Parse(v),
                () => true);

            bool? disableNotificationsMessagePreview = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                v => bool.Parse(v),
                () => true);

            // The two notification flags are passed in the opposite order from the order they were
            // read, message preview before conversation information, to match the constructor's
            // parameters.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                fileServerBaseUrl,
                identificationRestPort,
                sessionRestPort,
                isSocketServerSecurityEnabled,
                socketServerCertificateCriteria,
                isRestEndpointIdentificationSecurityEnabled,
                identificationRestCertificateCriteria,
                isPushingSessionRequestConfigurationDisabled,
                isRestEndpointSessionSecurityEnabled,
                sessionRestCertificateCriteria,
                allowedPlatforms,
                applePushNotificationCertificateCriteria,
                applePushNotificationHostname,
                applePushNotificationPort,
                disableApplePushNotificationCertificateRevocationChecks,
                isLongPollingEnabled,
                fcmUrl,
                isConnectionPoolingEnabled,
                connectionPoolingString,
                sessionExpirationEnabled,
                sessionTimeout,
                disableCopyPaste,
                disableNotificationsMessagePreview,
                disableNotificationsConversationInformation);
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads whether add-ins are enabled and their URL rewrite rules. It is loaded last even
        /// though its section is the last constructor argument anyway.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? isAddInsSupportEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.enabled",
                v => bool.Parse(v),
                () => default(bool?));

            // The rewrite rules are parsed from a single setting string into key and value pairs
            // by the shared value parser. A value it cannot parse fails as BadFormat, and a
            // missing key outside Default mode leaves the rules null.
            IDictionary<string, string> urlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => null);

            return new AddInsConfiguration(isAddInsSupportEnabled, urlRewriteRules);
        }

        /// <summary>
        /// Reads the web client keys, covering login, presence, UI, private API endpoint, session
        /// and idle timeouts, theme and view, and the web authentication options, into one section.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            WebAuthenticationMethod? authenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.authenticationmethod",
                v => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), v, true),
                () => default(WebAuthenticationMethod?));

            // The key name is spelled "threshhold", and it must stay exactly as it is written in
            // the staging file for the lookup to match.
            int? minimumGroupSizeForPresenceFetch = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.groupsizepresencethreshhold",
                v => int.Parse(v),
                () => default(int?));

            string exampleUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.exampleusername",
                v => v,
                () => null);

            int? settingsSaveInterval = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.saveprefsinterval.seconds",
                v => int.Parse(v),
                () => default(int?));

            // The long polling interval and the session timeout below are read from global keys,
            // not from the web client keys, and still end up in this section.
            int? longPollingInterval = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.longpoll.seconds",
                v => int.Parse(v),
                () => default(int?));

            string defaultUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.defaultusername",
                v => v,
                () => null);

            bool? useSso = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.usesso",
                v => bool.Parse(v),
                () => default(bool?));

            string helpUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.helpurl",
                v => v,
                () => null);

            string homeUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.homeurl",
                v => v,
                () => null);

            string productName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.productname",
                v => v,
                () => null);

            string platformName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.platformname",
                v => v,
                () => null);

            // HTTPS, port and certificate come from the private API keys under global.service and
            // describe the endpoint the web client is served on.
            bool? useHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.https",
                v => bool.Parse(v),
                () => default(bool?));

            int? webClientPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.port",
                v => int.Parse(v),
                () => default(int?));

            CertificateSearchCriteria certificateCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            bool? enableThreading = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enablethreading",
                v => bool.Parse(v),
                () => default(bool?));

            bool? enableProfilePictures = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableprofilepictures",
                v => bool.Parse(v),
                () => default(bool?));

            bool? enableVersionSwitching = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableversionswitching",
                v => bool.Parse(v),
                () => default(bool?));

            int? sessionTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.timeout.seconds",
                v => int.Parse(v),
                () => default(int?));

            string welcomeLinkText = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagetext",
                v => v,
                () => null);

            string welcomeLinkUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagelink",
                v => v,
                () => null);

            // Theme and view are parsed with ignoreCase false, so unlike the other enums here the
            // member name must match in letter case exactly. For example, a value that differs
            // from the member name only in capitals fails as BadFormat.
            WebClientTheme? theme = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.theme",
                v => (WebClientTheme)Enum.Parse(typeof(WebClientTheme), v, false),
                () => default(WebClientTheme?));

            WebClientView? view = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.view",
                v => (WebClientView)Enum.Parse(typeof(WebClientView), v, false),
                () => default(WebClientView?));

            bool? logoutWhenIdle = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.logoutwhenidle",
                v => bool.Parse(v),
                () => default(bool?));

            int? idleTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.idletimeout",
                v => int.Parse(v),
                () => default(int?));

            // Each mechanism in the list is parsed ignoring letter case, and any unknown entry
            // fails the whole key.
            List<AuthenticationMechanism> enabledAuthenticationMechanisms = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanisms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(),
                () => null);

            WindowsAuthenticationProtocol? authenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                v => (WindowsAuthenticationProtocol)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => default(WindowsAuthenticationProtocol?));

            string endUserHeaderName = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                v => v,
                () => null);

            CertificateSearchCriteria certificateAuthenticationCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            string authenticationFailureUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                v => v,
                () => null);

            string signOutUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.logoff",
                v => v,
                () => null);

            // The picker flag falls back to false, not null, when it is missing outside Default
            // mode, so the selection screen stays off unless the file turns it on.
            bool? showAuthenticationMechanismPicker = this.GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled",
                v => bool.Parse(v),
                () => false);

            // The two redirect URLs are passed as signOutUrl before authenticationFailureUrl, the
            // reverse of the order they were read in, to match the constructor's parameters.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                authenticationMethod,
                minimumGroupSizeForPresenceFetch,
                exampleUsername,
                settingsSaveInterval,
                longPollingInterval,
                defaultUsername,
                useSso,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                useHttps,
                webClientPort,
                certificateCriteria,
                enableThreading,
                enableProfilePictures,
                enableVersionSwitching,
                sessionTimeout,
                welcomeLinkText,
                welcomeLinkUrl,
                theme,
                view,
                logoutWhenIdle,
                idleTimeout,
                enabledAuthenticationMechanisms,
                authenticationProtocol,
                endUserHeaderName,
                certificateAuthenticationCriteria,
                signOutUrl,
                authenticationFailureUrl,
                showAuthenticationMechanismPicker);
            return webClientFeatureConfiguration;
        }
    }
}
