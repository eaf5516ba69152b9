/*
 * Reads a version 16.9 staging configuration file from an environment and turns its flat key/value
 * settings into one ConfigurationBundle made of general, Foundation API, UCMA adaptor, mobile
 * chat, web client and add-in sections. IsReadableAsync and ReadAsync both go through CanRead,
 * which requires the staging file to exist and, outside Default mode, also requires its version
 * text to equal "16.9". ReadAsync opens the file once, gets an IStagingConfigFileReader from the
 * factory, and passes that reader to each Load method in turn. Every Load method fetches its keys
 * through GetSettingsValue, which converts each string to a typed value. In Default mode a missing
 * key fails the whole read. In any other mode a missing key falls back to a per-key default.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V169
{
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V169.Model;
    using System;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;

    /// <summary>
    /// Service used to provide the functionality to read version 16.9 configuration from the different locations.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Used as the description text for every status and result this reader produces.
        /// </summary>
        private const string OperationName = "Read configuration v16.9";

        /// <summary>
        /// Used both as the exact version string the staging file must report outside Default mode
        /// and as the version shown in log messages and ToString.
        /// </summary>
        private const string ConfigurationVersionText = "16.9";

        /// <summary>
        /// Shared by every instance, so all rejections, successful statuses and read results from
        /// this reader carry the same description object.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// Reused for every successful readability check instead of allocating a new status on each
        /// call.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Turns an open staging file stream into an IStagingConfigFileReader, both in CanRead and
        /// in ReadAsync.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// Controls two behaviours: whether CanRead checks the file version, and whether a missing
        /// setting key is fatal or replaced by a default.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// May be relative. It is passed unchanged to the environment's FileExists and
        /// OpenFileForReading, and is only made absolute for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// Instance used to deserialize from the two different configuration files.
        /// </param>
        /// <param name="configurationReadMode">
        /// Value representing the mode that the configuration reader is running in.
        /// </param>
        /// <param name="stagingConfigFilePath">
        /// Path representing the location of the staging configuration file.
        /// </param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// Instance used to deserialize from the two different configuration files.
        /// </param>
        /// <param name="configurationReadMode">
        /// Value representing the mode that the configuration reader is running in.
        /// </param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config") { }

        /// <inheritdoc/>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously before the task is created. An exception it does not turn
            // into a rejection, such as one from FileExists, is thrown directly to the caller
            // rather than through the returned task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc/>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here, so a caller that skips IsReadableAsync still gets
            // an ArgumentException rather than a partial read. Outside Default mode this means the
            // file is opened twice: once in CanRead and once below.
            var canReadState = this.CanRead(environment);
            if (!canReadState.IsReadable)
            {
                // All rejection reasons are joined with commas into one message. When the staging
                // file is missing there is a single reason.
                var message = $"The environment cannot be read by this reader due to '{string.Join(",", canReadState.RejectedOperations)}'";
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory. That directory can differ from the location the environment actually
                // opens, so the logged path is informational only.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", ConfigurationVersionText, Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigReader;
                // The stream is disposed as soon as the factory returns, before any setting is
                // read. The reader must therefore hold everything it needs once
                // GetStagingConfigFileReader completes.
                using (var stagingConfigFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }

                // The sections are loaded in this fixed order, and each one reads its keys in
                // sequence. The first key that is missing (in Default mode) or fails to convert
                // stops the whole read, so this order decides which error is reported.
                var generalConfigParams = LoadGeneralConfiguration(stagingConfigReader);

                var foundationApiConfigParams = LoadFoundationApiFeatureConfiguration(stagingConfigReader);

                var ucmaAdapterConfigParams = LoadUcmaAdaptorConfiguration(stagingConfigReader);

                var mobileChatConfigParams = LoadMobileChatFeatureConfiguration(stagingConfigReader);

                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigReader);

                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigReader);

                // The bundle's constructor takes the sections in a different order from the loads
                // above: the Foundation API section comes first, then the general section.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                       new ConfigurationBundle(
                           foundationApiConfigParams,
                           generalConfigParams,
                           ucmaAdapterConfigParams,
                           mobileChatConfigParams,
                           webClientFeatureConfiguration,
                           addInsConfiguration),
                       ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Errors that already carry a failure reason are passed on unchanged. For example,
                // a MissingData error raised in Default mode keeps that reason instead of being
                // rewrapped as BadFormat below.
                throw;
            }
            catch (Exception ex)
            {
                var exceptionMessage = "Encountered an error when trying to read configuration. See the inner exception for details.";
                // Any other failure, such as an I/O error while opening the file or an exception
                // thrown by the factory, is reported as BadFormat, with the original exception
                // kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(exceptionMessage, ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return "[Configuration Reader: Version='" + ConfigurationVersionText + "']";
        }

        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // This existence check applies in every mode and is the only check made in Default
            // mode.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the file is never opened here, so a file with a wrong version or
                // unreadable content still passes as readable. Such problems only surface later,
                // inside ReadAsync.
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader stagingConfigFileReader;
            try
            {
                // Only DataReadException is turned into a rejection. Other exceptions from opening
                // or parsing the file propagate to the caller of CanRead.
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                var message = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, ex));
            }

            // In this mode the version reported by the file decides readability. Example: a file
            // reporting "16.8" is rejected with a message naming both "16.8" and "16.9".
            var stagingConfigurationVersion = stagingConfigFileReader.GetVersion();
            var version3Dp = ConfigurationVersionText;
            // The comparison is ordinal and exact, so "16.9" matches but "16.9.0" or " 16.9" do
            // not. A null or empty version also fails, and is shown as "<empty>" in the message.
            if (!string.Equals(stagingConfigurationVersion, version3Dp, StringComparison.Ordinal))
            {
                var message132 = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(stagingConfigurationVersion) ? "<empty>" : stagingConfigurationVersion)}' does not match '{version3Dp}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message132));
            }

            // Logs the expected version. It is equal to the file's version at this point, because
            // the comparison above passed.
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", version3Dp);
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one key as a string and converts it with conversionFunc. The result depends on the
        /// mode and on where a failure happens. A missing key in any mode other than Default
        /// returns defaultFunc(). A missing key in Default mode, or a read failure for any other
        /// reason, is rethrown unchanged. Any exception from the conversion itself becomes a
        /// BadFormat DataReadException.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string stringValue;
            try
            {
                stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // Only the MissingData reason is recoverable, and only outside Default mode.
                // Example: in a non-Default mode, a missing "mobile.policies.copypastedisabled"
                // yields true, while a BadFormat error on the same key is still rethrown.
                if (this.configurationReadMode == ConfigurationReadMode.Default || ex.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                var defaultValue = defaultFunc();
                // Although a default is used and the read carries on, this is logged at error
                // level, and the default value itself is written to the log.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // The conversion only runs for keys that are present. Its result is returned
                // as-is, so a null string passed to an identity conversion such as v => v stays
                // null.
                var typedValue = conversionFunc(stringValue);
                // Only the key name is logged at verbose level, so setting values such as
                // passwords and keys do not appear in verbose logs.
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
                return typedValue;
            }
            catch (Exception exception)
            {
                // This catch also covers int.Parse overflow and null input, Enum.Parse on unknown
                // names, and bool.Parse on anything other than true or false ignoring case. Each
                // of these becomes BadFormat with the original exception as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{stringValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        private static CertificateSearchCriteria CreateThumbprintCriteria(string thumbprint)
        {
            // Turns a raw thumbprint string into a search for a certificate with that thumbprint
            // in the local machine's personal store. Only the criteria are built here; no
            // certificate lookup happens.
            return new CertificateSearchCriteria(thumbprint, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My);
        }

        /// <summary>
        /// Foundation API settings. Each key defaults to null when missing, so the resulting
        /// configuration can hold nulls for every field.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var superUser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum names are matched without regard to case, so "Windows" and "windows" parse to
            // the same value.
            var authenticationMethod = this.GetSettingsValue<FoundationApiAuthenticationMethod?>(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => null);
            var port = this.GetSettingsValue<int?>(stagingConfigFileReader, "foundationapi.service.port", v => int.Parse(v), () => null);
            // The thumbprint string is converted directly into certificate search criteria, so a
            // missing key gives null criteria rather than criteria with an empty thumbprint.
            var certificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", CreateThumbprintCriteria, () => null);
            var httpsEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "foundationapi.service.https", v => bool.Parse(v), () => null);
            var encryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);
            return new FoundationApiFeatureConfiguration(
                superUser,
                authenticationMethod,
                port,
                certificateCriteria,
                httpsEnabled,
                encryptionKey);
        }

        /// <summary>
        /// General and logging settings. Every key here defaults to null when missing.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var filePath = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            var logLevel = this.GetSettingsValue<LoggingLevel?>(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => null);
            var serverPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => null);
            var composingStateEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => null);
            var disableIm = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => null);
            var maxConcurrentOutboundFileTransfers = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => null);
            var maxConcurrentInboundFileTransfers = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => null);
            var messageMaxLength = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => null);
            var storyMaxLength = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => null);
            // The name suggests the value is in kilobytes; it is stored as parsed, with no unit
            // conversion.
            var maximumFileSizeKilobytes = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => null);
            var token = this.GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);

            var isHttpProxyEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.httpproxy.enabled", v => bool.Parse(v), () => null);
            var useSystemDefaultForHttpProxy = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.httpproxy.usesystemdefault", v => bool.Parse(v), () => null);
            var httpProxyAddress = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", v => v, () => null);
            // The bypass list is parsed into a collection here and copied with ToList at
            // construction. When the key is missing and the default is used, the null-conditional
            // call leaves it null.
            var httpProxyBypassList = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            return new GeneralConfiguration(
                logLevel,
                filePath,
                serverPort,
                maxConcurrentOutboundFileTransfers,
                maxConcurrentInboundFileTransfers,
                maximumFileSizeKilobytes,
                disableIm,
                composingStateEnabled,
                messageMaxLength,
                storyMaxLength,
                token,
                isHttpProxyEnabled,
                useSystemDefaultForHttpProxy,
                httpProxyAddress,
                httpProxyBypassList?.ToList());
        }

        /// <summary>
        /// UCMA adaptor settings. Most keys default to null, except the default domain, which
        /// defaults to an empty string.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enableAutoProvisioning = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => null);
            var applicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            var serverVersion = this.GetSettingsValue<UcmaServerVersion?>(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true), () => null);
            var serverName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            var serverPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => null);
            var listenPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => null);
            var certificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", CreateThumbprintCriteria, () => null);
            var chatRoomAutoProvisioning = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => null);
            var chatRoomLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);
            var autoDiscoverActiveDirectory = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => null);
            var forestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            var domainControllerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var useDefaultDomainControllerPort = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => null);
            var domainControllerPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => null);
            var useDefaultNamingContext = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => null);
            var namingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            var searchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // This is the only key in this section whose fallback is string.Empty rather than
            // null.
            var defaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
            var localPreferencesRepositoryPath = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);
            var localServerHostname = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", v => v, () => null);
            var chatRoomLoggingEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => bool.Parse(v), () => null);
            var enableConnectorLogger = this.GetSettingsValue<bool?>(stagingConfigFileReader, "debug.connector.ucma.enabled", v => bool.Parse(v), () => null);
            var isSipSecurityDisabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => bool.Parse(v), () => null);
            // Lifted negation on bool? keeps null as null. Example: a disabled flag of true gives
            // false, false gives true, and a missing flag defaulted to null gives null. The debug
            // key therefore decides whether integrated authentication is used for reading
            // preferences.
            var useIntegratedAuthForReadPreferences = !isSipSecurityDisabled;
            var sipAuthProtocol = this.GetSettingsValue<SipAuthenticationProtocol?>(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => null);
            var isAdGroupMembershipEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => bool.Parse(v), () => null);
            var adGroupName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => null);
            var ucmaAdapterConfigParams = new UcmaAdaptorConfiguration(
                enableAutoProvisioning,
                applicationId,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificateCriteria,
                chatRoomAutoProvisioning,
                chatRoomLookupServerAddress,
                autoDiscoverActiveDirectory,
                forestName,
                domainControllerName,
                useDefaultDomainControllerPort,
                domainControllerPort,
                useDefaultNamingContext,
                namingContext,
                searchFilter,
                defaultDomain,
                isAdGroupMembershipEnabled,
                adGroupName,
                localPreferencesRepositoryPath,
                localServerHostname,
                enableConnectorLogger,
                useIntegratedAuthForReadPreferences,
                sipAuthProtocol,
                chatRoomLoggingEnabled);
            // The values read here are passed straight through into UcmaAdaptorConfiguration.
            return ucmaAdapterConfigParams;
        }

        /// <summary>
        /// Mobile chat settings. Most keys default to null when missing, but the three policy flags
        /// at the end default to true.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var hostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);

            var isSocketSecurityEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.socketserver.security.enabled", v => bool.Parse(v), () => null);
            var isIdentificationSecurityEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.identificationservice.security.enabled", v => bool.Parse(v), () => null);
            var isSessionSecurityEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.sessionservice.security.enabled", v => bool.Parse(v), () => null);
            var socketCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint", CreateThumbprintCriteria, () => null);
            var identificationCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint", CreateThumbprintCriteria, () => null);
            var sessionCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint", CreateThumbprintCriteria, () => null);
            var overrideSessionConfiguration = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => bool.Parse(v), () => null);
            var isLongPollingEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", v => bool.Parse(v), () => null);

            var socketPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.socketserver.port", v => int.Parse(v), () => null);
            var proxyFileServerBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            var identificationPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.identificationservice.port", v => int.Parse(v), () => null);
            var sessionPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.sessionservice.port", v => int.Parse(v), () => null);

            // The multi-value setting is split into a collection, and each entry is parsed as a
            // platform identifier ignoring case. One unknown entry fails the whole key as
            // BadFormat, and a missing key gives null rather than an empty list.
            var platformIdentifiers = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms", muliValueData => StagingConfigurationValueParserSerializer.ParseAsCollection(muliValueData).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);

            var apnsCertificateRevocationCheckDisabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled", v => bool.Parse(v), () => null);
            var apnsCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", CreateThumbprintCriteria, () => null);
            var apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apnsPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => null);
            var fcmUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url", v => v, () => null);

            var createPool = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.pooling.enabled", v => bool.Parse(v), () => null);
            var connectionString = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);

            var idleSessionTimeoutEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => bool.Parse(v), () => null);
            var sessionIdleTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => int.Parse(v), () => null);

            // When these three policy keys are missing outside Default mode, they fall back to
            // true, which means copy-paste and notification content are disabled.
            var disableCopyPasteOutOfApp = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => bool.Parse(v), () => true);
            var disableNotificationConversationInformation = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled", v => bool.Parse(v), () => true);
            var disableNotificationMessagePreview = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", v => bool.Parse(v), () => true);

            var mobileChatConfigParams = new MobileChatFeatureConfiguration(
                hostname,
                socketPort,
                proxyFileServerBaseUrl,
                identificationPort,
                sessionPort,
                isSocketSecurityEnabled,
                socketCertificateCriteria,
                isIdentificationSecurityEnabled,
                identificationCertificateCriteria,
                overrideSessionConfiguration,
                isSessionSecurityEnabled,
                sessionCertificateCriteria,
                platformIdentifiers,
                apnsCertificateCriteria,
                apnsHostname,
                apnsPort,
                apnsCertificateRevocationCheckDisabled,
                isLongPollingEnabled,
                fcmUrl,
                createPool,
                connectionString,
                idleSessionTimeoutEnabled,
                sessionIdleTimeout,
                disableCopyPasteOutOfApp,
                disableNotificationMessagePreview,
                disableNotificationConversationInformation);
            // The values read here are passed straight through into
            // MobileChatFeatureConfiguration.
            return mobileChatConfigParams;
        }

        /// <summary>
        /// Add-in settings: an enable flag and URL rewrite rules parsed into a dictionary. Both
        /// default to null when missing.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enablePlugins = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.service.addins.enabled", v => bool.Parse(v), () => null);
            var urlResolutions = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);
            return new AddInsConfiguration(enablePlugins, urlResolutions);
        }

        /// <summary>
        /// Web client settings. Every key here defaults to null when missing.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = this.GetSettingsValue<WebAuthenticationMethod?>(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => null);
            var groupSizePresenceThreshhold = this.GetSettingsValue<int?>(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => null);
            var exampleUsername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            var defaultSavePrefsInterval = this.GetSettingsValue<int?>(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => null);
            var sessionLongPollTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => null);
            var defaultUsername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            var defaultUsesso = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => null);
            var helpUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            var homeUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            var productName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            var platformName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            var privateapiHttps = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => null);
            var privateapiPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => null);
            var privateapiCertificateCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", CreateThumbprintCriteria, () => null);
            var enableThreading = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => null);
            var enableProfilepictures = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => null);
            var enableVersionSwitching = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => null);
            var sessionTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => null);
            var welcomeMessageText = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            var welcomeMessageLink = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // Unlike the other enum settings, theme and view are parsed case-sensitively. A value
            // whose case differs from the enum name fails as BadFormat.
            var theme = this.GetSettingsValue<WebClientTheme?>(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme)Enum.Parse(typeof(WebClientTheme), v, false), () => null);
            var view = this.GetSettingsValue<WebClientView?>(stagingConfigFileReader, "gcwa.view", v => (WebClientView)Enum.Parse(typeof(WebClientView), v, false), () => null);
            var logoutWhenIdle = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.logoutwhenidle", v => bool.Parse(v), () => null);
            var idleTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "gcwa.idletimeout", v => int.Parse(v), () => null);
            // Parsed the same way as the mobile platforms: each comma-separated mechanism is
            // parsed ignoring case, and any unknown entry rejects the whole key.
            var authMechanisms = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.mechanisms", muliValueData => StagingConfigurationValueParserSerializer.ParseAsCollection(muliValueData).Select(p => (AuthenticationMechanism)Enum.Parse(typeof(AuthenticationMechanism), p, true)).ToList(), () => null);

            var windowsProtocol = this.GetSettingsValue<WindowsAuthenticationProtocol?>(stagingConfigFileReader, "web.authentication.windowsprotocol", v => (WindowsAuthenticationProtocol)Enum.Parse(typeof(WindowsAuthenticationProtocol), v, true), () => null);
            var httpHeaderName = this.GetSettingsValue(stagingConfigFileReader, "web.authentication.httpheadername", v => v, () => null);

            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshhold,
                exampleUsername,
                defaultSavePrefsInterval,
                sessionLongPollTimeout,
                defaultUsername,
                defaultUsesso,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                privateapiHttps,
                privateapiPort,
                privateapiCertificateCriteria,
                enableThreading,
                enableProfilepictures,
                enableVersionSwitching,
                sessionTimeout,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view,
                logoutWhenIdle,
                idleTimeout,
                authMechanisms,
                windowsProtocol,
                httpHeaderName);
            // The values read here are passed straight through into WebClientFeatureConfiguration.
            return webClientFeatureConfiguration;
        }
    }
}
