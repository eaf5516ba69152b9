/*
 * Reads a version 3.9 staging configuration file from a configuration environment and turns its
 * settings into a bundle of typed feature configurations. Readability is checked first: the file
 * must exist, and in any read mode other than Default the file is also parsed and its version must
 * be exactly "3.9". A read opens the file, hands the stream to the factory to get a staging file
 * reader, then runs seven Load methods in a fixed order. Each Load method fetches keys through
 * GetSettingsValue, which converts the raw string, decides what a missing key means under the read
 * mode, and redacts sensitive values in logs. Any failure leaves ReadAsync as a DataReadException
 * with a failure reason.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V39.Model;
// ReSharper disable PossibleInvalidOperationException

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V39
{
    /// <summary>
    /// Holds no state that changes after construction, so one instance can check and read several
    /// environments; the read mode and the staging file path are fixed for its lifetime.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Used to build the static read operation description that every readable status and read
        /// result carries.
        /// </summary>
        private const string OperationName = "Read configuration v3.9";
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default mode is strict: the version check is skipped, and any key that cannot be fetched
        /// fails the whole read. Any other mode checks the version and lets keys reported as
        /// MissingData fall back to per-key defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Path inside the environment, passed as given to the environment's file methods; it is
        /// only resolved to an absolute path for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Keys whose raw and parsed values are replaced by "&lt;redacted&gt;" in the verbose log;
        /// the lookup uses the default ordinal, case-sensitive comparison, so a key only matches
        /// when spelled exactly as here.
        /// </summary>
        private static readonly string[] SensitiveSettingsKeys =
        {
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "mobile.pooling.connectionstring"
        };

        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses "staging.config" as the staging file path within the environment.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <summary>
        /// Runs the same synchronous check as ReadAsync and wraps it in an already completed task;
        /// nothing here awaits.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            var readableStatus = CanRead(environment);

            return Task.FromResult(readableStatus);
        }

        /// <summary>
        /// Repeats the readability check before reading, so in a non-Default mode the file is
        /// opened and parsed once for the check and again for the read.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            var readableStatus = CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                var message = $"The environment cannot be read by this reader due to '{string.Join(",", readableStatus.RejectedOperations)}'";
                // Thrown before the try block, so an unreadable environment surfaces as an
                // ArgumentException naming the rejected operations, not as a DataReadException.
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves the relative path against the process's current
                // directory, which is only used for this log line.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "3.9", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The reader from the factory is used after this block disposes the stream, so it
                // has to have taken everything it needs from the stream by the time the factory
                // returns.
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }

                // Sections load in this order, and in Default mode the first key that cannot be
                // read stops the whole read, so the order decides which missing key is reported.
                // For example, a file lacking both "logging.level" and "mobile.hostname" fails on
                // "logging.level".
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);

                // The bundle constructor takes the sections in a different order than they are
                // loaded, with the Foundation API section first, so arguments have to be matched
                // by position with care.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(new ConfigurationBundle(foundationApiFeatureConfiguration, generalConfiguration, ucmaAdaptorConfiguration, mobileChatFeatureConfiguration, sharePointFeatureConfiguration, webClientFeatureConfiguration, addInsConfiguration), ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so this field must stay above
        /// SuccessfulReadableState, which reads it while being initialized.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// Shared readable status returned by every successful check, so no status object is
        /// allocated per call.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        public override string ToString()
        {
            return "[Configuration Reader: Version='3.9']";
        }

        /// <summary>
        /// Returns a rejection status instead of throwing for the two expected failures, a missing
        /// file and a version mismatch, so callers can try other readers. Errors other than
        /// DataReadException raised while opening or parsing the file are not caught and propagate
        /// to the caller.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message =  $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Default mode accepts any existing file without parsing it; a file of another version
            // is only detected later, when its keys fail to read or parse.
            if (this.configurationReadMode == ConfigurationReadMode.Default) return SuccessfulReadableState;

            IStagingConfigFileReader stagingConfigFileReader;

            try
            {
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // The caught exception is kept in the rejection so the cause of the failed parse
                // is still available to whoever inspects the status.
                var message = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";

                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, e));
            }

            var fileConfigurationVersion = stagingConfigFileReader.GetVersion();
            // Ordinal and exact, so "3.9.0", "3.90" or " 3.9" all reject the file.
            if (!string.Equals(fileConfigurationVersion, "3.9", StringComparison.Ordinal))
            {
                // A null or empty version is shown as "<empty>" so the message never contains a
                // blank pair of quotes.
                var message = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(fileConfigurationVersion) ? "<empty>" : fileConfigurationVersion)}' does not match '3.9'.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "3.9");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Fetches one key and converts it. Fetching and converting are guarded separately: fetch
        /// errors may fall back to defaultFunc, while conversion errors always fail with BadFormat.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string settingsValue;
            try
            {
                settingsValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // Falls back to the default only when both hold: the mode is not Default and the
                // reader reported MissingData. For example, in a non-Default mode a missing
                // "mobile.bb.pushmode" yields Bes, while a MissingData error in Default mode, or
                // any other failure reason in any mode, is rethrown.
                if (this.configurationReadMode == ConfigurationReadMode.Default || (ex.FailureReason != ReadConfigurationFailureReason.MissingData)) throw;

                // defaultFunc is only invoked on this path, so defaults for present keys are never
                // computed.
                var value = defaultFunc();

                // Logged at error level although the read carries on, so every defaulted key
                // remains visible in the log.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, value == null ? "<null>" : value.ToString());
                return value;
            }

            try
            {
                // Any exception from the converter is caught below, so malformed input such as
                // "abc" for an int, "2147483648" (beyond int range) for an int, or "yes" for a
                // bool all surface as BadFormat naming the key.
                var value = conversionFunc(settingsValue);
                // The parsed value is redacted along with the raw string, since for these keys the
                // converter returns the string unchanged.
                if (SensitiveSettingsKeys.Contains(settingsKey))
                {
                    Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, "<redacted>", "<redacted>");
                }
                else
                {
                    Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, settingsValue, value);
                }
                return value;
            }
            catch (Exception ex)
            {
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Most keys here default to null, so an optional value missing in a non-Default mode
            // reaches the model as null rather than as an invented value.
            var superUsername = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);

            // Parsed case-insensitively, so "windows" and "Windows" map to the same member when
            // one with that name exists; a name that is not a member fails as BadFormat.
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => (FoundationApiAuthenticationMethod?)null);

            var port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?)int.Parse(v), () => null);

            // The thumbprint string is kept as given and paired with a thumbprint lookup in the
            // local machine's personal certificate store; this code does not search the store.
            var searchCriteria = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => (CertificateSearchCriteria) null);

            // bool.Parse accepts "true" and "false" in any letter case; values such as "1" or
            // "yes" fail as BadFormat.
            var useHttps = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?)bool.Parse(v), () => null);

            var encryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            return new FoundationApiFeatureConfiguration(superUsername, authenticationMethod, port, searchCriteria, useHttps, encryptionKey);
        }

        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loggingFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);

            // Casting the parsed enum to a nullable type lets the missing-key default be null
            // instead of the enum's first member.
            var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => (LoggingLevel?)null);

            var servicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?)int.Parse(v), () => null);

            var composingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?)bool.Parse(v), () => null);

            var disableIm = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => (bool?)bool.Parse(v), () => null);

            var maxConcurrentDownloadsPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?)int.Parse(v), () => null);

            var maxConcurrentUploadsPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?)int.Parse(v), () => null);

            var maximumMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?)int.Parse(v), () => null);

            var maximumStoryLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?)int.Parse(v), () => null);

            // The key name carries the unit, so this value is passed on as a count of kilobytes
            // with no scaling.
            var fileTransferMaxSizeKilobytes = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?)int.Parse(v), () => null);

            // Listed among the sensitive keys, so its value never appears in the verbose log.
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);
            
            var generalConfiguration = new GeneralConfiguration(loggingLevel, loggingFileLocation, servicePort, maxConcurrentDownloadsPerUser, maxConcurrentUploadsPerUser, fileTransferMaxSizeKilobytes, disableIm, composingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken);
            
            return generalConfiguration;
        }

        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var autoProvisionEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?)bool.Parse(v), () => null);

            var applicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);

            var serverVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true),() => (UcmaServerVersion?)null);

            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);

            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?)int.Parse(v), () => null);

            var listenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?)int.Parse(v), () => null);

            // The default lambda returns null, which the compiler can accept because
            // CertificateSearchCriteria is the type inferred from the conversion lambda.
            var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            var autoProvisionGroupChat = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?)bool.Parse(v), () => null);

            var groupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);

            var autoDiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?)bool.Parse(v), () => null);

            var autoDiscoverForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);

            var directoryServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);

            var useDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?)bool.Parse(v), () => null);

            var port = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?)int.Parse(v), () => null);

            var useDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?)bool.Parse(v), () => null);

            var namingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);

            var searchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);

            // The only key in this section whose missing-key default is an empty string rather
            // than null, so the domain reaches the model as "" when it is missing.
            var defaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);

            var preferencesRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);

            var groupChatLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?)bool.Parse(v), () => null);

            var debugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?)bool.Parse(v), () => null);

            var securityDisabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?)bool.Parse(v), () => null);
            // Inverts the setting and keeps null as null: "true" for security disabled gives false
            // for mutual TLS, "false" gives true, and a missing key in a non-Default mode stays
            // null.
            var requireMutualTlsAuthentication = securityDisabled.HasValue ? (!securityDisabled) : (bool?)null;

            // Lives under the debug prefix in the file yet is read like any other key, so in
            // Default mode its absence still fails the whole read.
            var sipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => null);

            // Passes groupChatLoggingEnabled last although it is loaded before the debug keys, so
            // positions here do not follow load order.
            var config = new UcmaAdaptorConfiguration(autoProvisionEnabled, applicationId, serverVersion, serverName, serverPort, listenPort, certificateSearchCriteria, autoProvisionGroupChat, groupChatLookupServerAddress, autoDiscover, autoDiscoverForestName, directoryServerName, useDefaultPort, port, useDefaultNamingContext, namingContext, searchFilter, defaultDomain, preferencesRepository, debugEnabled, requireMutualTlsAuthentication, sipAuthenticationProtocol, groupChatLoggingEnabled);
            return config;
        }

        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var listenAddress = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);

            var listenPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => (int?)int.Parse(v), () => null);

            var proxyChallengeResponseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null);

            var proxyFileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);

            var webServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => (int?)int.Parse(v), () => null);

            var fileServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => (int?)int.Parse(v), () => null);

            var secureWebSocketListenEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => (bool?)bool.Parse(v), () => null);

            var clientPublicCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            var blackBerryMdsUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => null);

            var blackBerryPushPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => (int?)int.Parse(v), () => null);

            var blackBerry10BesMdsUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);

            var ldapPath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => null);

            // Splits the value into items and parses each one case-insensitively as a platform;
            // one unknown item fails the whole key as BadFormat rather than being skipped.
            var featurePlatforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);

            var appleCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            var appleHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);

            var applePort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => null);

            // Non-nullable, unlike the other enum keys: when this key is missing in a non-Default
            // mode the value is Bes, never null.
            var blackBerryPushConnectionType = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);

            // Parsed separately from the key above, so the two push modes can differ; when missing
            // in a non-Default mode this one also becomes Bes.
            var blackBerry10PushConnectionType = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);

            var androidUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null);

            var poolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => (bool?)bool.Parse(v), () => null);

            // Listed among the sensitive keys, so neither its raw nor its parsed value is written
            // to the verbose log.
            var poolingConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);

            var sessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => (bool?)bool.Parse(v), () => null);

            var sessionExpirationTimeoutIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => (int?)int.Parse(v), () => null);

            var config = new MobileChatFeatureConfiguration(listenAddress, listenPort, proxyChallengeResponseUrl, proxyFileServerBaseUrl, webServerPort, fileServerPort, secureWebSocketListenEnabled, clientPublicCertificateSearchCriteria, blackBerryMdsUrl, blackBerryPushPort, blackBerry10BesMdsUrl, ldapPath, featurePlatforms, appleCertificateSearchCriteria, appleHostname, applePort, blackBerryPushConnectionType, blackBerry10PushConnectionType, androidUrl, poolingEnabled, poolingConnectionString, sessionExpirationEnabled, sessionExpirationTimeoutIntervalSeconds);
            return config;
        }

        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Although the feature is SharePoint, these keys sit under the global service prefix,
            // and the authorized hosts key below is shared global authentication configuration.
            var port = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => (int?)int.Parse(v), () => null);

            var searchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            // The collection parser is passed directly as the conversion, so the raw string is
            // split into items with no further per-item parsing or validation.
            var authorizedHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            var configuration = new SharePointFeatureConfiguration(port, searchCriteria, authorizedHosts);
            
            return configuration;
        }

        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var enabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)bool.Parse(v), () => null);

            // Parsed as key and value pairs by the shared parser; a value it cannot parse fails
            // the key as BadFormat.
            var urlRewriteRules = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        /// <summary>
        /// Mixes keys under the "gcwa." prefix with global session and private API keys, so
        /// changing a global key can change this section.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => (WebAuthenticationMethod?)null);

            // The key's spelling is kept exactly as the file uses it; correcting it here would
            // make every existing file report the key as missing.
            var groupSizePresenceThreshhold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => (int?)int.Parse(v), () => null);

            var exampleUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);

            var savePrefsInterval = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => (int?)int.Parse(v), () => null);
            
            var longPollingIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => (int?)int.Parse(v), () => null);

            var defaultUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);

            var allowSingleSignOnOnForm = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => (bool?)bool.Parse(v), () => null);

            var helpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);

            var productHomePageUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);

            var productName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);

            var platformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);

            var privateApiHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => (bool?)bool.Parse(v), () => null);

            var privateApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => (int?)int.Parse(v), () => null);

            var privateApiCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);

            var webWorkerThreadingEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => (bool?)bool.Parse(v), () => null);

            var showProfilePictures = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => (bool?)bool.Parse(v), () => null);

            var enableVersionSwitching = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => (bool?)bool.Parse(v), () => null);

            var sessionTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => (int?)int.Parse(v), () => null);

            var welcomeMessage = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);

            var welcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);

            // Parsed case-sensitively, unlike the other enums in this reader, so a value differing
            // from a member name only in letter case fails as BadFormat.
            var theme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => null);

            // Also case-sensitive; a theme or view written in other letter case needs rewriting
            // before this reader accepts the file.
            var view = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => null);

            var idleLogoutEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => (bool?)bool.Parse(v), () => null);

            // Read as a plain integer count, here of seconds; it is not checked against
            // "gcwa.logoutwhenidle" or any range, so zero or negative values pass through
            // unchanged.
            var idleLogoutSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => (int?)int.Parse(v), () => null);

            var config = new WebClientFeatureConfiguration(authenticationMethod, groupSizePresenceThreshhold, exampleUserName, savePrefsInterval, longPollingIntervalSeconds, defaultUserName, allowSingleSignOnOnForm, helpUrl, productHomePageUrl, productName, platformName, privateApiHttps, privateApiPort, privateApiCertificateSearchCriteria, webWorkerThreadingEnabled, showProfilePictures, enableVersionSwitching, sessionTimeoutSeconds, welcomeMessage, welcomeMessageLink, theme, view, idleLogoutEnabled, idleLogoutSeconds);
            return config;
        }
    }
}
