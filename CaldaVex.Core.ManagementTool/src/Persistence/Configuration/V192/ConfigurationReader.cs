namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V192
{
    #region Using..

    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V192.Model;

    #endregion

    /// <summary>
    /// Reads a version 19.2 staging configuration file into a ConfigurationBundle. Every section
    /// loader goes through GetSettingsValue, so the read mode decides whether a missing key is
    /// fatal or falls back to its default.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        #region Private Definitions..

        private const string OperationName = "Read configuration v19.2";

        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription(OperationName);

        /// <summary>
        /// One shared status instance serves every successful readability check.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        #endregion

        #region Ctor..

        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses "staging.config", a relative path, so the file is looked up relative to whatever
        /// the environment resolves, which may be the working directory.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        #endregion

        #region Members..

        private readonly IConfigFileReaderFactory configFileReaderFactory;
        private readonly ConfigurationReadMode configurationReadMode;
        private readonly string stagingConfigFilePath;

        #endregion

        #region Methods..

        /// <inheritdoc />
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // The check runs synchronously; the Task only fits the interface.
            return Task.FromResult(CanRead(environment));
        }

        /// <inheritdoc />
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The readability check runs again here even when IsReadableAsync was called first, so
            // the file may be opened twice in non-Default modes. An unreadable environment is a
            // caller error and raises ArgumentException rather than a DataReadException.
            var readableStatus = CanRead(environment);

            if (!readableStatus.IsReadable)
            {
                string exceptionMessage = "The environment cannot be read by this reader due to '" +
                                          string.Join(",", readableStatus.RejectedOperations) + "'";

                throw new ArgumentException(exceptionMessage);
            }

            try
            {
                // Verbose
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.",
                    "19.2", Path.GetFullPath(this.stagingConfigFilePath));

                // Load the config file
                IStagingConfigFileReader stagingConfigFileReader;

                // As in CanRead, the stream is disposed before any setting is read, so every later
                // GetSettingValue call relies on the staging reader holding its own data.
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);

                // Load the different bits of configuration
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                // If any section throws, the sections after it are not read. The first bad or
                // missing key stops the whole read.
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);
                var callRoutingConfiguration = LoadCallRoutingConfiguration(stagingConfigFileReader);
                var groupAliasesConfiguration = LoadGroupAliasesConfiguration(stagingConfigFileReader);

                // Success!
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(foundationApiFeatureConfiguration, generalConfiguration, ucmaAdaptorConfiguration,
                        mobileChatFeatureConfiguration, webClientFeatureConfiguration, addInsConfiguration, callRoutingConfiguration, groupAliasesConfiguration),
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // DataReadExceptions thrown by GetSettingsValue already carry a failure reason
                // such as MissingData, so they pass through unchanged and the catch-all below does
                // not turn them into BadFormat.
                throw;
            }
            catch (Exception exc)
            {
                // Who knows what kind of format-based exception we may see in the Configuration file, let's just wrap it with a specific exception so it can be handled
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.", exc,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "[Configuration Reader: Version='19.2']";
        }

        /// <summary>
        /// Decides whether this reader can handle the environment. The file must exist in every
        /// mode. In Default mode that is the only check and the version is never inspected; in any
        /// other mode the file must also open and report exactly "19.2". A failure to open is
        /// returned as a rejection carrying the error instead of being thrown.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message =
                    $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Default mode skips the open and version checks, so a file of any version passes here
            // and any mismatch shows up only later while ReadAsync parses the keys.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
                return SuccessfulReadableState;

            // Check we can open the file and read it
            IStagingConfigFileReader stagingReader;

            try
            {
                // The staging reader is created inside the using block, so it must not depend on
                // the stream once the stream has been disposed; GetVersion is called after
                // disposal.
                using (var fileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                    stagingReader = this.configFileReaderFactory.GetStagingConfigFileReader(fileStream);
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                var message =
                    $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message,
                    dataReadException));
            }

            // Check the Version of the configuration file matches that of this object
            var configurationVersion = stagingReader.GetVersion();

            // The comparison is ordinal and exact, so "19.2.0" or "19.20" are rejected, and so is
            // a null version.
            if (!string.Equals(configurationVersion, "19.2", StringComparison.Ordinal))
            {
                var message =
                    $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(configurationVersion) ? "<empty>" : configurationVersion)}' does not match '19.2'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            Logger.Verbose(
                "Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", 
                "19.2");

            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one setting and converts it with conversionFunc. A missing key falls back to
        /// defaultFunc only when the read mode is not Default; in Default mode a missing key is
        /// rethrown unchanged. Any exception from the conversion is wrapped as a BadFormat
        /// DataReadException, so callers see a single exception type for both missing and malformed
        /// values.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey,
            Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string settingsValue;

            try
            {
                settingsValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                // If the key is missing and we have a default value, return it
                if (this.configurationReadMode != ConfigurationReadMode.Default &&
                    dataReadException.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    // The default is logged at Error level even though reading carries on, so
                    // every key that is absent in a non-Default mode leaves a trace in the log.
                    var value = defaultFunc();

                    // Error log
                    Logger.Error(
                        "Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                        settingsKey, (value == null ? "<null>" : value.ToString()));

                    return value;
                }

                // Otherwise rethrow
                throw;
            }

            // Parse
            try
            {
                // The converters used in this class are mostly int.Parse, bool.Parse and
                // case-insensitive Enum.Parse, so a value such as "yes" for a bool key or "1.5"
                // for an int key ends up here as BadFormat rather than falling back to the
                // default.
                var value = conversionFunc(settingsValue);

                // Verbose log
                Logger.Verbose(
                    "Loaded configuration key '{0}' from settings.", 
                    settingsKey);

                return value;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            // The Super User login username
            var foundationApiSuperUsername = GetSettingsValue(stagingConfigFileReader,
                "foundationapi.superuser", (v) => v, () => null);

            // The Authentication method to use
            var foundationApiAuthenticationMethod = GetSettingsValue(stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                (v) => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                () => (FoundationApiAuthenticationMethod?)null);

            // The port that the endpoint listens on
            var foundationApiPort = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port",
                (v) => (int?)int.Parse(v), () => (int?)null);

            // The number of seconds to give to the API to resolve search channels
            var foundationApiResolveSearchChannelsTimeout = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.searchchannels.timeoutseconds",
                (v) => (int?)int.Parse(v), () => (int?)null);

            // The certificate thumbprint and search criteria details
            var foundationApiSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // Whether API security operations are disabled
            var foundationApiWsSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.security.disabled", (v) => (bool?)bool.Parse(v), () => (bool?)null);

            // The symmetric encryption key to use for the username token
            var foundationApiSymmetricEncryptionKey = GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                (v) => v,
                () => null);

            // Return the object
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                foundationApiSuperUsername, foundationApiAuthenticationMethod,
                foundationApiPort, foundationApiSearchCriteria, foundationApiWsSecurityDisabled,
                foundationApiSymmetricEncryptionKey, foundationApiResolveSearchChannelsTimeout);
            return foundationApiFeatureConfiguration;
        }

        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The location that the log file should be written to
            var loggingFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", (v) => v, () => null);

            // The minimum log level to write
            var loggingLevel =
                GetSettingsValue(stagingConfigFileReader, "logging.level", (v) => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => null);

            // The port to use for the service info endpoint
            var svcInfoHttpPort =
                GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", (v) => (int?)int.Parse(v), () => null);

            // The configurable modalities to display to users
            var userConfigurableModalities = GetSettingsValue(stagingConfigFileReader, "global.optionalmodalities",
                (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select((p) => (UserConfigurableModalitiesIdentifier)Enum.Parse(typeof(UserConfigurableModalitiesIdentifier), p, true))
                    .ToList(),
                () => null);

            // The configurable modalities that are available to users
            var adminConfigurableModalities = GetSettingsValue(stagingConfigFileReader, "global.supportedmodalities",
                (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select((p) => (AdminConfigurableModalitiesIdentifier)Enum.Parse(typeof(AdminConfigurableModalitiesIdentifier), p, true))
                    .ToList(),
                () => null);

            // Whether composing state messages are enabled
            var composingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled",
                (v) => (bool?)bool.Parse(v), () => null);

            // The maximum number of file downloads to perform at one time
            var maxConcurrentFileDownloads =
                GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent",
                    (v) => (int?)int.Parse(v), () => null);

            // The maximum number of file uploads to perform at one time
            var maxConcurrentFileUploads =
                GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent",
                    (v) => (int?)int.Parse(v), () => null);

            // The maximum number of characters to use in a chat message
            var maximumMessageLength =
                GetSettingsValue(stagingConfigFileReader, "global.message.maxlength",
                    (v) => (int?)int.Parse(v), () => null);

            // The maximum number of characters to use in a story
            var maximumStoryLength =
                GetSettingsValue(stagingConfigFileReader, "global.story.maxlength",
                    (v) => (int?)int.Parse(v), () => null);

            // The maximum number of kilobytes that can be sent via file upload
            var maximumUploadFileSize =
                GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb",
                    (v) => (int?)int.Parse(v), () => null);

            // The licence token to check
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token",
                (v) => v, () => null);

            // Whether the HTTP proxy is enabled
            var proxyEnabled = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled",
                (v) => (bool?)bool.Parse(v), () => null);

            // Whether the system default proxy should be used
            var proxyUseSystemDefault = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault",
                (v) => (bool?)bool.Parse(v), () => null);

            // The address of the proxy
            var proxyAddress = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress",
                (v) => v, () => null);

            // The IP addresses which should not use the proxy
            var proxyBypassList = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist",
                (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v),
                () => null);

            // Whether the SetUserPhoto endpoint is enabled
            var setUserPhotoEnabled = GetSettingsValue(stagingConfigFileReader, "global.setuserphoto.enabled",
                (v) => (bool?)bool.Parse(v), () => false);

            // Setup the configuration object
            var generalConfiguration = new GeneralConfiguration(loggingLevel, loggingFileLocation, svcInfoHttpPort,
                maxConcurrentFileDownloads, maxConcurrentFileUploads, maximumUploadFileSize, adminConfigurableModalities,
                userConfigurableModalities, composingStateEnabled, maximumMessageLength, maximumStoryLength,
                licenseToken, proxyEnabled, proxyUseSystemDefault, proxyAddress, proxyBypassList?.ToList(), setUserPhotoEnabled);

            return generalConfiguration;
        }

        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Whether automatic provisioning should be supported
            var autoProvisionEnabled = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The application ID to use for auto provisioning
            var autoProvisionApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", (v) => v, () => null);

            // The version of Lync server
            var serverVersion = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                (v) => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true),
                () => null);

            // The name of the server
            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", (v) => v, () => null);

            // The port to connect to
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", (v) => (int?)int.Parse(v), () => null);

            // The port to listen on
            var listenOnPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", (v) => (int?)int.Parse(v), () => null);

            // The certificate thumbprint details
            var certificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // Whether the connector should automatically provision link states
            var enableAutoProvisioning = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The address of a LookupServer
            var lookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", (v) => v, () => null);

            // Whether AD details should be autodiscovered
            var autodiscoverLdap = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", (v) => (bool?)bool.Parse(v),
                () => null);

            // The LDAP server forest name
            var serverForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", (v) => v, () => null);

            // The LDAP server name
            var ldapServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", (v) => v, () => null);

            // Whether LDAP should be used on the default port
            var ldapUseDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", (v) => (bool?)bool.Parse(v),
                () => null);

            // The port to use for LDAP
            var ldapPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", (v) => (int?)int.Parse(v), () => null);

            // The number of seconds to wait for a query result from AD
            var ldapTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.timeoutseconds", (v) => (int?)int.Parse(v),
                () => null);

            // Whether to use the default naming context
            var ldapUseDefaultNamingContext = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The naming context to use when querying AD
            var ldapNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", (v) => v, () => null);

            // The search filter to use when querying AD
            var ldapSearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", (v) => v, () => null);

            // The domain to look up users in Active Directory
            var ldapDefaultDomain = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.defaultdomain",
                (v) => v,
                () => string.Empty);

            // The path to the local preferences repository
            var localPreferencesRepositoryPath = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                (v) => v,
                () => null);

            // The name of the local server if it differs from the FQDN of the machine CaldaVex.Core.Connector.UCMA is running on
            var localServerHostName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", (v) => v, () => null);

            // Whether to enable logging of messages in chat rooms
            var enableChatRoomMessageLogging = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled",
                (v) => (bool?)bool.Parse(v), () => null);

            // Whether to use an untrusted connection
            var useUntrustedConnection = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.platform.useuntrustedconnection",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // Whether platform security operations are disabled
            var platformSecurityDisabled = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.platform.security.disabled",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The authentication protocol to use
            var sipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader,
                "connector.ucma.platform.sipauthenticationprotocol",
                (v) => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true),
                () => null);

            // Whether membership should be bound to groups in AD
            var enableGroupMembership = GetSettingsValue(stagingConfigFileReader, 
                "connector.ucma.activedirectory.groupmembership.enabled",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The group that users must be a member of
            var membershipGroup = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", (v) => v, () => null);

            // Whether to enable logging of conversations
            var enableConversationHistorySaving = GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.savingenabled",
                (v) => (bool?)bool.Parse(v), () => null);

            // Whether to enable the loading of conversations
            var enableConversationHistoryLoading = GetSettingsValue(stagingConfigFileReader, "connector.ucma.conversationhistory.loadingenabled",
                (v) => (bool?)bool.Parse(v), () => null);

            // The path to the custom preferences repository
            var customPreferencesRepositoryPath = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.custompreferencesrepository",
                (v) => v,
                () => null);

            // Whether to use Exchange Web Services Autodiscovery
            var enableExchangeAutodiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.enabled", (v) => (bool?)bool.Parse(v),
                () => null);

            // Whether to automatically use the default Exchange Web Services URLs
            var useDefaultExchangeUrls = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.usedefaulturls",
                (v) => (bool?)bool.Parse(v), () => null);

            // The Exchange Web Services URLs to use if Exchange Autodiscovery is enabled and we can't automatically determine them
            var exchangeAutodiscoverUrls = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.autodiscovery.urls",
                (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v), () => null);

            // The Exchange Web Services URL to use if Exchange Autodiscovery isn't used
            var exchangeServicesUrl = GetSettingsValue(stagingConfigFileReader, "connector.ucma.exchange.ewsurl", (v) => v, () => null);

            // The path to the private file transfer cache
            var privateFileTransferCachePath = GetSettingsValue(stagingConfigFileReader, "connector.ucma.privatefiletransfercache",
                (v) => v, () => null);

            // The session idle timeout
            var sessionIdleTimeout = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.idletimeout",
                (v) => (int?)int.Parse(v),
                () => null);

            // The away status timeout
            var sessionAwayTimeout = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.awaytimeout",
                (v) => (int?)int.Parse(v),
                () => null);

            // Whether to decline incoming conversations while the user is away
            var declineIncomingWhenUserAway = GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.session.declineincomingconversationswhileaway",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // Setup the configuration object
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(autoProvisionEnabled, autoProvisionApplicationId,
                serverVersion, serverName, serverPort, listenOnPort, certificateSearchCriteria,
                enableAutoProvisioning,
                lookupServerAddress, autodiscoverLdap, serverForestName, ldapServerName,
                ldapUseDefaultPort, ldapPort, ldapTimeoutSeconds, ldapUseDefaultNamingContext, ldapNamingContext,
                ldapSearchFilter, ldapDefaultDomain, enableGroupMembership, membershipGroup,
                localPreferencesRepositoryPath, localServerHostName, useUntrustedConnection, platformSecurityDisabled, sipAuthenticationProtocol,
                enableChatRoomMessageLogging, enableConversationHistorySaving, enableConversationHistoryLoading, customPreferencesRepositoryPath,
                enableExchangeAutodiscover, useDefaultExchangeUrls, exchangeAutodiscoverUrls, exchangeServicesUrl,
                privateFileTransferCachePath, sessionIdleTimeout, sessionAwayTimeout, declineIncomingWhenUserAway);
            return ucmaAdaptorConfiguration;
        }

        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            // The certificate thumbprint details
            var authCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.authentication.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The hostname passed back to the client application for socket communication
            var socketServerHostName = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", (v) => v, () => null);

            // Whether socket server API security operations are disabled
            var socketWsSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.disabled", (v) => (bool?)bool.Parse(v), () => null);

            // Whether Identification API security operations are disabled
            var identificationWsSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.disabled", 
                (v) => (bool?)bool.Parse(v), () => null);

            // Whether Session API security operations are disabled
            var sessionWsSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.disabled", 
                (v) => (bool?)bool.Parse(v), () => null);

            // The certificate thumbprint and search criteria for the socket server
            var socketServerSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserver.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The certificate thumbprint and search criteria for the identification service
            var identificationServiceSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The certificate thumbprint and search criteria for the session service
            var sessionServiceSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // Whether the session service should registered itself to override the default settings
            var overrideSessionServiceSettings = GetSettingsValue(stagingConfigFileReader,
                "mobile.sessionservice.overrideconfiguration", (v) => (bool?)bool.Parse(v), () => null);

            // Whether to use long polling for the mobile API
            var longPollingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", (v) => (bool?)bool.Parse(v),
                () => null);

            // The port to use for the TCP server
            var socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", (v) => (int?)int.Parse(v), () => null);

            // The service URL for the external file download service
            var externalFileDownloadServiceUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.externalfiledownloadservicebaseurl",
                (v) => v,
                () => null);

            // The service URL for the session management service
            var sessionManagementServiceUrl = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.sessionservicebaseurl",
                (v) => v,
                () => null);

            // The port for the identification service
            var identificationServerPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.identificationservice.port",
                (v) => (int?)int.Parse(v),
                () => null);

            // The port to use for the session server
            var sessionServerPort = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.sessionservice.port",
                (v) => (int?)int.Parse(v),
                () => null);

            // The list of mobile chat platforms to respond with
            var platforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select((p) => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true))
                    .ToList(),
                () => null);

            // Whether the certificate revocation check for connecting to APNS is disabled
            var APNSCertificateRevocationCheckDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificaterevocationcheckdisabled",
                (v) => (bool?)bool.Parse(v),
                () => null);

            // The certificate thumbprint and search criteria for the APNS client certificate
            var APNSCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The hostname for APNS
            var APNSServerHostName = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", (v) => v, () => null);

            // The port for APNS
            var APNSPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", (v) => (int?)int.Parse(v), () => null);

            // Whether APNS is disabled
            var APNSDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.apns.disabled", (v) => (bool?)bool.Parse(v), () => null);

            // FCM url
            var FCMUrl = GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", (v) => v, () => null);
            
            // Whether to use SQL session state pooling for the mobile service
            var poolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", (v) => (bool?)bool.Parse(v),
                () => null);

            // The connection string to use for SQL session state
            var sqlConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", (v) => v, () => null);

            // Whether to allow sessions to expire
            var sessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", (v) => (bool?)bool.Parse(v),
                () => null);

            // The number of seconds to expire inactive sessions
            var sessionTimeoutIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds",
                (v) => (int?)int.Parse(v), () => null);

            // PolicyCopyPasteDisabled
            var policyCopyPasteDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.copypastedisabled",
                (v) => (bool?)bool.Parse(v),
                () => true);

            // PolicyNotificationConversationInformationDisabled
            var policyNotificationConversationInformationDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationconversationinformationdisabled",
                (v) => (bool?)bool.Parse(v),
                () => true);

            // PolicyNotificationMessagePreviewDisabled
            var policyNotificationMessagePreviewDisabled = GetSettingsValue(
                stagingConfigFileReader,
                "mobile.policies.notificationmessagepreviewdisabled",
                (v) => (bool?)bool.Parse(v),
                () => true);

            // Setup the configuration object
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(socketServerHostName,
                socketServerPort, externalFileDownloadServiceUrl, sessionManagementServiceUrl, identificationServerPort, sessionServerPort,
                socketWsSecurityDisabled, socketServerSearchCriteria, identificationWsSecurityDisabled,
                identificationServiceSearchCriteria, overrideSessionServiceSettings, sessionWsSecurityDisabled, sessionServiceSearchCriteria,
                authCertificateSearchCriteria,
                platforms, APNSCertificateSearchCriteria, APNSServerHostName, APNSPort, APNSCertificateRevocationCheckDisabled,
                APNSDisabled, longPollingEnabled, FCMUrl,
                poolingEnabled, sqlConnectionString, sessionExpirationEnabled, sessionTimeoutIntervalSeconds,
                policyCopyPasteDisabled, policyNotificationMessagePreviewDisabled,
                policyNotificationConversationInformationDisabled);

            return mobileChatFeatureConfiguration;
        }

        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Whether the add-in feature is enabled
            var enabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", (v) => (bool?)bool.Parse(v), () => null);

            // The URL rewrite rules to use to correct URIs in add-in configuration files
            var urlRewriteRules = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(
            IStagingConfigFileReader stagingConfigFileReader)
        {
            // Long polling
            var longPollingSessionTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.longpolling.sessiontimeoutseconds",
                (v) => (int?)int.Parse(v),
                () => null);

            // Whether API security operations are disabled
            var wsSecurityDisabled = GetSettingsValue(stagingConfigFileReader, "web.service.security.disabled", (v) => (bool?)bool.Parse(v), () => null);

            // The port that the endpoint listens on
            var webClientServicePort = GetSettingsValue(stagingConfigFileReader, "web.service.port", (v) => (int?)int.Parse(v), () => null);

            // The certificate thumbprint and search criteria details
            var webClientServiceSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.service.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The inactivity session timeout (seconds)
            var webClientServiceInactivityTimeoutSeconds = GetSettingsValue(
                stagingConfigFileReader,
                "web.session.inactivitytimeoutseconds",
                (v) => (int?)int.Parse(v),
                () => null);

            // The mechanisms which the user is able to authenticate with
            var webClientServiceAuthenticationMechanisms = GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanisms",
                (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                    .Select((p) => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true))
                    .ToList(),
                () => null);

            // The Windows authentication protocol to use
            var webClientServiceAuthenticationWindowsProtocol = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.windowsprotocol",
                (v) => (WindowsAuthenticationProtocol?)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true),
                () => null);

            // The name of the header being sent to the HTTP Header authentication mechanism
            var webClientServiceAuthenticationHttpHeaderName = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.httpheadername",
                (v) => v,
                () => null);

            // The certificate thumbprint and search criteria used if the certificate authentication mechanism is enabled
            var webClientServiceAuthenticationCertificateSearchCriteria = GetSettingsValue(
                stagingConfigFileReader,
                "web.authentication.certificatethumbprint",
                (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint,
                    StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The URL to redirect to when authentication failure occurs
            var webClientServiceAuthenticationFailureRedirectUrl = GetSettingsValue(
                stagingConfigFileReader,
                "web.redirecturl.authenticationfailure",
                (v) => v,
                () => null);

            // The URL to redirect to when the user clicks logoff from the client
            var webClientServiceLogoffRedirectUrl = GetSettingsValue(stagingConfigFileReader, "web.redirecturl.logoff", (v) => v, () => null);

            // Whether the authentication mechanism selection is enabled
            var webClientServiceAuthenticationMechanismSelectionEnabled = GetSettingsValue(stagingConfigFileReader,
                "web.authentication.mechanismselectionenabled", (v) => (bool?)bool.Parse(v), () => false);

            // The path to use for the web client services to await client requests
            var basePath = GetSettingsValue(stagingConfigFileReader, "web.service.basepath", (v) => v, () => null);

            // The logoff URL is passed before the authentication-failure URL, which is the reverse
            // of the order they are read in.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(longPollingSessionTimeoutSeconds,
                wsSecurityDisabled, webClientServicePort, webClientServiceSearchCriteria,
                webClientServiceInactivityTimeoutSeconds, webClientServiceAuthenticationMechanisms, webClientServiceAuthenticationWindowsProtocol,
                webClientServiceAuthenticationHttpHeaderName, webClientServiceAuthenticationCertificateSearchCriteria,
                webClientServiceLogoffRedirectUrl, webClientServiceAuthenticationFailureRedirectUrl, webClientServiceAuthenticationMechanismSelectionEnabled, basePath);

            return webClientFeatureConfiguration;
        }

        private CallRoutingConfiguration LoadCallRoutingConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The Ice server configuration
            var iceServerConfiguration = GetSettingsValue(stagingConfigFileReader, "global.service.iceservers",
                value => StagingConfigurationValueParserSerializer.ParseAsTupleCollection(value, 3,
                        (tuple) => new IceServerConfiguration(tuple[0], tuple[1], tuple[2])),
                () => null);
            
            return new CallRoutingConfiguration(iceServerConfiguration);
        }

        private GroupAliasesConfiguration LoadGroupAliasesConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Enabled
            var enabled = GetSettingsValue(stagingConfigFileReader, "connector.groupaliases.enabled", (v) => (bool?)bool.Parse(v), () => null);

            // Connection string
            var connectionString = GetSettingsValue(stagingConfigFileReader, "connector.groupaliases.connectionstring", (v) => v, () => null);
            
            return new GroupAliasesConfiguration(enabled, connectionString);
        }
        #endregion
    }
}
