/*
 * Reads a version 3.1 staging configuration file from an environment and turns its flat key/value
 * settings into one ConfigurationBundle of typed feature configurations. CanRead gates both public
 * entry points: it checks that the file exists and, unless the read mode is Default, opens the
 * file and requires the version string "3.1". ReadAsync then opens the file once through the
 * factory. Each Load method pulls its keys through GetSettingsValue, which converts the value,
 * logs it with secret masking, and on a missing key either rethrows or substitutes a default
 * depending on the read mode. Any failure stops the whole read, so no partial bundle is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V31.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V31
{
    /// <summary>
    /// Reads the configuration file for a Management Tool environment of version 3.1.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        private const string OperationName = "Read configuration v3.1";
        /// <summary>
        /// One description instance is shared by the success status, every rejection and every
        /// ReadResult, so callers see the same operation named throughout.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// Both success paths of CanRead return this same instance instead of building a new status
        /// per call.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        /// <summary>
        /// Fragments are matched anywhere in a key, ignoring case, by IsSecretSetting;
        /// connector.ma.sso.tokengeneratingpassword matches "password", so its values are hidden in
        /// verbose logs. A new key whose name contains none of these fragments has its value logged
        /// in clear.
        /// </summary>
        private static readonly string[] SecretSettingKeyFragments = { "password", "privatekey", "encryptionkey", "connectionstring", "preferencesrepository" };
        /// <summary>
        /// Builds the staging file reader from an open stream; both CanRead and ReadAsync go
        /// through it.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default means strict: CanRead skips the version check, but any missing key fails the
        /// read. Any other mode checks the version and lets missing keys fall back to defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Passed as-is to the environment for existence checks and opening; it is turned into an
        /// absolute path only for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }
        /// <summary>
        /// Uses the relative file name staging.config.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        { }
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously before the task is created, so any exception it throws is
            // raised at the call rather than stored in the returned task.
            return Task.FromResult(CanRead(environment));
        }
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here, independently of IsReadableAsync; in a
            // non-Default mode this means the file is opened and parsed twice per read.
            ReadableStatus readableStatus = CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                string message = string.Format("The environment cannot be read by this reader due to '{0}'", string.Join(",", readableStatus.RejectedOperations));
                // This throw sits before the try, so it escapes as ArgumentException and is not
                // wrapped as a DataReadException by the catch blocks below.
                throw new ArgumentException(message);
            }
            try
            {
                // GetFullPath resolves the relative path against the process's current directory;
                // the result is used only for this log line.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "3.1",
                    Path.GetFullPath(stagingConfigFilePath));
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed before any setting is read, so the reader returned by the
                // factory is only used after its source stream has been closed.
                using (Stream stagingConfigFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    // A DataReadException thrown while building the reader passes through the
                    // first catch below with its own failure reason intact.
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
                // Sections load in this fixed order, and each stops at its first failing key, so a
                // bad key in an early section hides errors in later ones.
                GeneralConfiguration generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                FoundationApiFeatureConfiguration foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                UcmaAdaptorConfiguration ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration = LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                MobileChatFeatureConfiguration applicationProxyConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                SharePointFeatureConfiguration sharePointConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                WebClientFeatureConfiguration webClientConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                AddInsConfiguration addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);


                // The bundle constructor is positional and its first two arguments are swapped
                // relative to the load order above, so new sections must be matched to parameters
                // by name, not by position here.
                var result = new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(foundationApiFeatureConfiguration, generalConfiguration, ucmaAdaptorConfiguration, mindAlignAdaptorConfiguration,
                        applicationProxyConfiguration, sharePointConfiguration, webClientConfiguration, addInsConfiguration),
                    ReadOperationDescription);
                // All the work is synchronous; the task is already completed when it is returned.
                return Task.FromResult(result);
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Data errors that already carry a reason, such as MissingData from a strict read
                // or BadFormat from GetSettingsValue, are rethrown unchanged so their reason is
                // kept.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, for example an I/O error from opening the file, is wrapped
                // and reported as BadFormat with the original as inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }
        public override string ToString()
        {
            // Fixed text naming only the version; it does not include the file path or the read
            // mode.
            return "[Configuration Reader: Version='3.1']";
        }
        /// <summary>
        /// Maps a security-disabled flag to a transport: true (security off) gives Tcp, false gives
        /// Tls, and an absent value stays null, so consumers can tell an unset value from either
        /// choice.
        /// </summary>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            if (!securityDisabled.HasValue)
            {
                return null;
            }
            return securityDisabled.Value ? TransportType.Tcp : TransportType.Tls;
        }
        private static bool IsSecretSetting(string settingsKey)
        {
            // Each fragment is tested as a case-insensitive substring; for
            // connector.ucma.localpreferencesrepository the fragment preferencesrepository
            // matches, so the key is masked. A null key is never treated as secret.
            return settingsKey != null && SecretSettingKeyFragments.Any(f => settingsKey.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
        }
        /// <summary>
        /// The expected cases (missing file, unopenable file, wrong version) are returned as
        /// rejections rather than thrown, so IsReadableAsync can report them as a status.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // The existence check runs in every mode and is the only check made in Default mode.
            if (!environment.FileExists(stagingConfigFilePath))
            {
                string reason = string.Format("Determined that environment cannot be read as no staging configuration file exists at '{0}'.",
                    PathResolver.TryGetAbsolutePath(stagingConfigFilePath));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            // Default mode accepts any existing file without opening it, so a file of another
            // version is only noticed later, if at all, when its keys fail to read or parse.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }
            IStagingConfigFileReader stagingConfigFileReader;
            try
            {
                // Only DataReadException from opening or parsing becomes a rejection; other
                // exception types propagate out of CanRead.
                using (Stream stagingConfigFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                string reason = string.Format("Determined that environment cannot be read as the configuration file at '{0}' cannot be opened.",
                    PathResolver.TryGetAbsolutePath(stagingConfigFilePath));
                // The rejection keeps the exception, so a caller can show why the file could not
                // be opened.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, e));
            }
            // The comparison is exact and ordinal, so null, empty and any variant such as "3.1.0"
            // or " 3.1" all count as a mismatch.
            string version = stagingConfigFileReader.GetVersion();
            if (!String.Equals(version, "3.1", StringComparison.Ordinal))
            {
                string reason = string.Format(
                    "Determined that environment cannot be read as the staging file configuration version '{0}' does not match '{1}'.",
                    string.IsNullOrEmpty(version) ? "<empty>" : version, "3.1");
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
                "3.1");
            return SuccessfulReadableState;
        }
        /// <summary>
        /// Reads one key, converts it and logs it. conversionFunc receives whatever raw string the
        /// reader returned, null included. defaultFunc is only called when a missing key is
        /// tolerated. For foundationapi.service.port, "8443" yields 8443, while "port" makes
        /// int.Parse throw and ends as BadFormat naming the key.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string rawValue;
            try
            {
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // A missing key falls back to the default only outside Default mode. In Default
                // mode every read error is rethrown, and in any mode a failure reason other than
                // MissingData is rethrown.
                if (configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }
                T defaultValue = defaultFunc();
                // Logged at Error level even though the read continues, so defaulted keys stand
                // out in the log.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                    settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }
            try
            {
                // Conversion runs inside its own try, so any exception it throws, such as
                // FormatException from int.Parse or ArgumentException from Enum.Parse, is
                // rewrapped as BadFormat naming the key; exceptions from the logging call below
                // are caught the same way.
                T configValue = conversionFunc(rawValue);
                bool isSecret = IsSecretSetting(settingsKey);
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey,
                    isSecret ? "<hidden>" : rawValue, isSecret ? "<hidden>" : (object) configValue);
                return configValue;
            }
            catch (Exception e)
            {
                // Missing keys never reach this point; only values the reader returned that could
                // not be converted end up here.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Failed to parse value '" + rawValue + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.",
                    e, ReadConfigurationFailureReason.BadFormat);
            }
        }
        /// <summary>
        /// Reads the connector.ma keys into positional constructor arguments; in a lenient read
        /// each missing setting becomes null.
        /// </summary>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Login.
            string loginServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", v => v, () => null);
            // The conversion returns int while the default returns int?, so T is inferred as int?
            // and the parsed value is lifted; the behaviour matches the explicitly cast ports
            // below.
            int? loginServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", v => int.Parse(v), () => (int?) null);

            // MindAlign Server
            string mindAlignServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", v => v, () => null);
            int? mindAlignServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport",
                v => (int?) int.Parse(v), () => (int?) null);

            // Tomcat
            string tomcatHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", v => v, () => null);
            int? tomcatPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", v => (int?) int.Parse(v), () => (int?) null);
            // bool.Parse accepts only true or false in any casing, with surrounding whitespace
            // allowed; values such as 1 or yes fail the read as BadFormat.
            bool? tomCatUseHttps = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", v => (bool?) bool.Parse(v), () => (bool?) null);
            bool? useWebService = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", v => (bool?)bool.Parse(v), () => (bool?)null);
            string domain = GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", v => v, () => null);
            int? ssoTokenLifetime = GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", v => (int?) int.Parse(v), () => (int?) null);
            string ssoTokenGeneratingUsername = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", v => v, () => null);
            // The key contains "password", so its value is masked in the verbose log.
            string ssoTokenGeneratingPassword = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", v => v, () => null);
            string ssoIssuer = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", v => v, () => null);
            // Masked in the verbose log through the privatekey fragment.
            string ssoServerPrivateKey = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", v => v, () => null);

            // Masked in the verbose log through the connectionstring fragment.
            string customPreferencesDatabaseConnectionString = GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", v => v, () => null);

            // Arguments are positional, and neighbours often share a type (host strings, int?
            // ports, the sso strings), so a swapped pair would compile and silently mislabel
            // values.
            var mindalignConfiguration = new MindAlignAdaptorConfiguration(
                loginServerHost, loginServerPort,
                mindAlignServerHost, mindAlignServerPort,
                tomcatHost, tomcatPort, tomCatUseHttps, useWebService, domain, ssoTokenLifetime,
                ssoTokenGeneratingUsername, ssoTokenGeneratingPassword, ssoIssuer, ssoServerPrivateKey, customPreferencesDatabaseConnectionString);
            return mindalignConfiguration;
        }
        /// <summary>
        /// Reads the foundationapi keys; the superuser setting is kept as the raw string.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string adminSetting = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            FoundationApiAuthenticationMethod? authenticationMode = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?) Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, ignoreCase: true), () => null);
            // Any value int.Parse accepts is kept, so a port outside 0 to 65535 is not rejected
            // here.
            int? foundationApiPort = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?) int.Parse(v), () => null);
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            bool? useHttps = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?) bool.Parse(v), () => null);
            // Masked in the verbose log through the encryptionkey fragment.
            string encryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            var configuration = new FoundationApiFeatureConfiguration(adminSetting, authenticationMode, foundationApiPort, certificateSearchCriteria, useHttps, encryptionKey);
            return configuration;
        }
        /// <summary>
        /// Reads the logging and global keys that apply across features.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string loggingFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            LoggingLevel? loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level",
                v => (LoggingLevel?) Enum.Parse(typeof(LoggingLevel), v, ignoreCase: true), () => null);

            AdaptorType? connectorType = GetSettingsValue(stagingConfigFileReader, "global.service.connectortype",
                v => (AdaptorType?) Enum.Parse(typeof(AdaptorType), v, ignoreCase: true), () => null);
            int? servicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?) int.Parse(v), () => null);

            bool? composingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?) bool.Parse(v), () => null);
            bool? disableChat = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => (bool?) bool.Parse(v), () => null);

            // Limits are read as plain int? with no range check, so zero or negative values pass
            // through unchanged.
            int? maxConcurrentFileTransferDownloadsPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent",
                v => (int?) int.Parse(v), () => null);
            int? maxConcurrentFileTransferUploadsPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent",
                v => (int?) int.Parse(v), () => null);
            int? maxChatMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?) int.Parse(v), () => null);
            int? maxChatStoryLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?) int.Parse(v), () => null);
            // The size stays in the unit its key names (kb); nothing here scales it.
            int? maxFileTransferFileSize = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?) int.Parse(v), () => null);

            // Constructor order differs from read order (level before location, upload size before
            // the chat flags), so match arguments to parameters by name when editing.
            var generalConfiguration = new GeneralConfiguration(loggingLevel, loggingFileLocation, connectorType, servicePort, maxConcurrentFileTransferDownloadsPerUser,
                maxConcurrentFileTransferUploadsPerUser, maxFileTransferFileSize, disableChat, composingStateEnabled, maxChatMessageLength, maxChatStoryLength);
            return generalConfiguration;
        }
        /// <summary>
        /// Reads the connector.ucma and debug.connector.ucma keys into one adaptor configuration.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Auto prov
            var autoProvisioning = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?) bool.Parse(v), () => null);
            string autoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            var ucmaServerVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion",
                v => (UcmaServerVersion?) Enum.Parse(typeof(UcmaServerVersion), v, ignoreCase: true), () => null);
            var predefinedUcmaServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            int? predefinedUcmaServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?) int.Parse(v), () => null);
            int? ucmaPortToListenOn = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?) int.Parse(v), () => null);
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            bool? groupchatAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?) bool.Parse(v), () => null);
            string
                groupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);

            var autoDiscoverDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?) bool.Parse(v), () => null);
            string domainForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            string domainServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var useDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?) bool.Parse(v), () => null);
            int? port = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?) int.Parse(v), () => null);
            bool? useDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?) bool.Parse(v), () => null);
            string namingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            bool? multipleForests = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", v => (bool?) bool.Parse(v), () => null);
            string domainSearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // This is the only key in this reader with an empty-string default, so a missing
            // defaultdomain in a lenient read yields "" rather than null.
            string domainDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => String.Empty);

            // Masked in the verbose log through the preferencesrepository fragment.
            string customPreferencesDatabaseConnectionString = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);

            // sipLogging is read here, but it is passed last to the constructor, after the debug
            // settings.
            bool? sipLogging = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?) bool.Parse(v), () => null);

            bool? debugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?) bool.Parse(v), () => null);
            // The stored flag means security disabled, so it goes through GetTransportType: true
            // becomes Tcp, false becomes Tls, and missing stays null.
            var debugTransportType = GetTransportType(GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?) bool.Parse(v), () => null));
            var debugSipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol",
                v => (SipAuthenticationProtocol?) Enum.Parse(typeof(SipAuthenticationProtocol), v, ignoreCase: true), () => null);

            // Twenty-four positional arguments, many of them bool? or string, so keep this list
            // aligned with the constructor's parameters rather than with the reads above.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioning, autoProvisioningApplicationId, ucmaServerVersion,
                predefinedUcmaServerName, predefinedUcmaServerPort, ucmaPortToListenOn, certificateSearchCriteria, groupchatAutoProvision, groupChatLookupServerAddress,
                autoDiscoverDomain, domainForestName, domainServerName, useDefaultPort, port, useDefaultNamingContext, namingContext, multipleForests, domainSearchFilter,
                domainDefaultDomain, customPreferencesDatabaseConnectionString,
                debugEnabled, debugTransportType, debugSipAuthenticationProtocol, sipLogging);
            return ucmaAdaptorConfiguration;
        }
        /// <summary>
        /// Reads the mobile keys, including per-platform push settings, into one feature
        /// configuration.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string hostName = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            int? socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => (int?) int.Parse(v), () => null);
            string challengeResponseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null);
            string fileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            int? webServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => (int?) int.Parse(v), () => null);
            int? fileServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => (int?) int.Parse(v), () => null);
            bool? mobileSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => (bool?) bool.Parse(v), () => null);
            var mobileCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            string blackBerryBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => null);
            int? blackBerryPushServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => (int?) int.Parse(v), () => null);
            string blackBerry10BaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);
            // Unlike mobile.bb.pushport, this port is kept as the raw string and never parsed, so
            // a non-numeric value is accepted.
            string blackBerry10PushServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", v => v, () => null);
            string ldapPath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => null);

            // Each list element is parsed as an enum, ignoring case, and one bad element fails the
            // whole key. ToList forces the parsing inside GetSettingsValue's try, so errors are
            // reported against this key rather than surfacing later from a lazy sequence.
            List<MobileChatPlatformIdentifier> platformsToLogIn = GetSettingsValue(stagingConfigFileReader, "mobile.platforms",
                v => StagingConfigurationValueParserSerializer
                    .ParseAsCollection(v)
                    .Select(p => (MobileChatPlatformIdentifier) Enum.Parse(typeof(MobileChatPlatformIdentifier), p, ignoreCase: true)).ToList(),
                () => null);

            var appleCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            string appleBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            int? applePort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => null);

            // Push modes are non-nullable: a missing key in a lenient read becomes Bes instead of
            // null, so consumers cannot tell an explicit Bes from an absent setting.
            var blackBerryConnectionModeApp = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, ignoreCase: true), () => BlackBerryPushConnectionType.Bes);
            var blackBerry10ConnectionMode = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, ignoreCase: true), () => BlackBerryPushConnectionType.Bes);
            string gcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null);

            var mobileConfiguration = new MobileChatFeatureConfiguration(
                hostName, socketServerPort, challengeResponseUrl, fileServerBaseUrl, webServicePort, fileServerPort, mobileSecurityEnabled, mobileCertificateSearchCriteria,
                blackBerryBaseUrl, blackBerryPushServerPort, blackBerry10BaseUrl, blackBerry10PushServerPort, ldapPath, platformsToLogIn, appleCertificateSearchCriteria, appleBaseUrl,
                applePort, blackBerryConnectionModeApp, blackBerry10ConnectionMode, gcmUrl);

            return mobileConfiguration;
        }
        /// <summary>
        /// Reads the port, certificate thumbprint and authorised host list, all under global keys.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            int? port = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => (int?) int.Parse(v), () => null);

            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            // ParseAsCollection is passed as a method group, so its return type fixes T, and the
            // null default must fit that type.
            var authorisedHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            var configuration = new SharePointFeatureConfiguration(port, certificateSearchCriteria, authorisedHosts);
            return configuration;
        }
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)bool.Parse(v), () => null);
            // ParseAsDictionary is passed directly; any exception it throws for a malformed value
            // ends up as BadFormat for this key.
            var addInUrlRewriteRules = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);
            return new AddInsConfiguration(addInsEnabled, addInUrlRewriteRules);
        }
        /// <summary>
        /// Reads the gcwa keys plus the session and privateapi keys that sit under global.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?) Enum.Parse(typeof(WebAuthenticationMethod), v, ignoreCase: true), () => null);
            // The key is matched exactly as written, so its spelling here must agree with the
            // file.
            int? gcwaGroupChatPresenceThreshold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => (int?) int.Parse(v), () => null);
            string gcwaExampleUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            int? gcwaSavePreferencesInterval = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => (int?) int.Parse(v), () => null);
            // The long-poll and session timeout keys live under global.session but are read into
            // the web client configuration.
            int? gcwaLongPollTimeout = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => (int?) int.Parse(v), () => null);
            string gcwaDefaultUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            bool? gcwaUseSso = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => (bool?) bool.Parse(v), () => null);
            string gcwaHelpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            string gcwaHomeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            string gcwaProductName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            string gcwaPlatformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            bool? listenForPrivateConnectionOverHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => (bool?) bool.Parse(v), () => null);
            int? privateApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => (int?) int.Parse(v), () => null);
            var privateCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            bool? enableThreading = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => (bool?) bool.Parse(v), () => null);
            bool? enableProfilePictures = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => (bool?) bool.Parse(v), () => null);
            bool? enableVersionSwitching = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => (bool?) bool.Parse(v), () => null);
            int? gcwaSessionTimeout = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => (int?) int.Parse(v), () => null);
            string gcwaWelcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            string gcwaWelcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // Unlike the other enums, theme and view are parsed without ignoreCase, so the file
            // value must match the member name's casing exactly.
            var gcwaTheme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?) Enum.Parse(typeof(WebClientTheme), v), () => null);
            var gcwaView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?) Enum.Parse(typeof(WebClientView), v), () => null);
            var gcwaLogoutWhenIdle = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => (bool?)bool.Parse(v), () => null);
            // Read as a plain int whose key names no unit; nothing here converts it.
            var gcwaIdleLogoutAfter = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => (int?)int.Parse(v), () => null);

            // Positional arguments in read order; many adjacent values share bool?, int? or string
            // types, so a reordered argument would still compile.
            var webClientConfiguration = new WebClientFeatureConfiguration(
                authenticationMethod, gcwaGroupChatPresenceThreshold, gcwaExampleUserName, gcwaSavePreferencesInterval, gcwaLongPollTimeout, gcwaDefaultUserName, gcwaUseSso,
                gcwaHelpUrl, gcwaHomeUrl, gcwaProductName, gcwaPlatformName, listenForPrivateConnectionOverHttps, privateApiPort, privateCertificateSearchCriteria, enableThreading,
                enableProfilePictures, enableVersionSwitching, gcwaSessionTimeout, gcwaWelcomeMessageText, gcwaWelcomeMessageLink, gcwaTheme, gcwaView, gcwaLogoutWhenIdle, gcwaIdleLogoutAfter);
            return webClientConfiguration;
        }
    }
}
