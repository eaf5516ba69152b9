/*
 * Reads a version 3.7 staging configuration file from an environment and turns its key/value
 * settings into a typed ConfigurationBundle made of eight sections. CanRead decides whether the
 * environment qualifies: the file must exist, and outside Default read mode its declared version
 * must be exactly "3.7". ReadAsync opens the file once and passes the stream to the factory to get
 * a settings reader. It then runs each Load method in turn against that same reader. Every setting
 * goes through GetSettingsValue, which fetches the raw string, converts it, masks sensitive values
 * in the log and, outside Default mode, substitutes a default for a missing key. Failures surface
 * as DataReadException carrying a failure reason.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V37.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V37
{
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Operation label shared by the description object below, so every status, rejection and
        /// result this reader produces carries the same name.
        /// </summary>
        private const string OperationName = "Read configuration v3.7";
        /// <summary>
        /// Text logged in place of both the raw and the parsed value of any key listed in
        /// SensitiveSettingsKeys.
        /// </summary>
        private const string HiddenValue = "<hidden>";
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single shared success status is returned by every positive CanRead outcome, instead of
        /// a new one being built per call.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Keys whose values are masked in the verbose load log. Matching ignores case, so
        /// "Global.License.Token" is masked just like the lower-case spelling.
        /// </summary>
        private static readonly HashSet<string> SensitiveSettingsKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "connector.ma.sso.tokengeneratingpassword",
            "connector.ma.sso.serverprivatekey",
            "connector.ma.custompreferencesdatabaseconnectionstring",
            "foundationapi.authentication.encryptionkey",
            "global.license.token",
            "mobile.pooling.connectionstring"
        };

        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Controls two behaviours. In Default mode, CanRead never opens the file or checks its
        /// version, and GetSettingsValue treats a missing key as a hard error. In any other mode,
        /// the version must match and missing keys fall back to the per-setting default.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// The path is handed unchanged to the environment for both the existence check and
        /// opening, so a relative path is resolved by the environment. The log line in ReadAsync
        /// resolves it against the process's current directory through Path.GetFullPath.
        /// </summary>
        private readonly string stagingConfigFilePath;

        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Convenience overload that reads the relative file name "staging.config".
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode) : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead does all its work synchronously, so the status is wrapped in an
            // already-completed task. Any exception CanRead lets through is thrown directly by
            // this call rather than returned as a faulted task.
            return Task.FromResult(CanRead(environment));
        }

        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here rather than trusted from an earlier
            // IsReadableAsync call. Outside Default mode this means the file is opened and parsed
            // twice. A rejection throws ArgumentException listing the rejected operations joined
            // by commas. The check sits outside the try block, so that exception is not wrapped
            // into a DataReadException.
            var isEnvironmentReadableStatus = CanRead(environment);
            if (!isEnvironmentReadableStatus.IsReadable)
            {
                var message = "The environment cannot be read by this reader due to '" + string.Join(",", isEnvironmentReadableStatus.RejectedOperations) + "'";
                throw new ArgumentException(message);
            }

            try
            {
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "3.7", Path.GetFullPath(stagingConfigFilePath));
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns. Every setting lookup
                // below therefore runs against the reader alone, after the stream has been closed.
                using (var stagingConfigFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }

                // Sections load in this fixed order, and any lookup can throw. The first
                // unparsable key, or a missing key in Default mode, aborts the whole read, and
                // later sections are never reached. The bundle constructor takes its arguments in
                // a different order, with the foundation API section first.
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mindAlignAdaptorConfiguration = LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);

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
                // Failures that already carry a reason, such as MissingData from a key lookup or
                // BadFormat from a conversion, pass through unchanged so their reason survives.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, such as an I/O error while opening the file or a failure
                // inside the factory, is reported as BadFormat, with the original kept as the
                // inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        public override string ToString()
        {
            return "[Configuration Reader: Version='3.7']";
        }

        /// <summary>
        /// Maps the debug security override onto a transport. Null (the key was missing and
        /// defaulted) stays null, true gives Tcp, and false gives Tls.
        /// </summary>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            if (!securityDisabled.HasValue)
            {
                return null;
            }

            return securityDisabled.Value ? TransportType.Tcp : TransportType.Tls;
        }

        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {

            // The existence check applies in every read mode and comes first. A missing file
            // produces a rejection status rather than an exception.
            if (!environment.FileExists(stagingConfigFilePath))
            {
                var message = "Determined that environment cannot be read as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Default mode stops here: the contents and version are not inspected. A file of
            // another version is therefore accepted and only fails later, if at all, when
            // ReadAsync converts its settings.
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }
            
            IStagingConfigFileReader stagingConfigFileReader;
            // Only DataReadException from opening or parsing the file turns into a
            // rejection-with-error status. Other exception types raised by the environment or the
            // factory propagate to the caller.
            try
            {
                using (var stagingConfigFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                var message = "Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, e));
            }

            var stagingConfigFileVersion = stagingConfigFileReader.GetVersion();

            // Ordinal comparison means only the exact text "3.7" passes; "3.70", " 3.7" and
            // "3.7.0" are all rejected. A null or empty version is shown in the message as
            // "<empty>".
            if (!string.Equals(stagingConfigFileVersion, "3.7", StringComparison.Ordinal))
            {
                var message = "Determined that environment cannot be read as the staging file configuration version '" + (string.IsNullOrEmpty(stagingConfigFileVersion) ? "<empty>" : stagingConfigFileVersion) + "' does not match '3.7'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "3.7");

            return SuccessfulReadableState;
        }

        /// <summary>
        /// Shared lookup for every setting. conversionFunc turns the raw string into T, and
        /// defaultFunc supplies the value used when the key is missing outside Default mode. The
        /// default is produced only when that path is taken, so callers can pass a factory that
        /// allocates without cost on the normal path.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string resultString;
            try
            {
                resultString = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // A lookup failure is tolerated only when the mode is not Default and the reason
                // is MissingData. In Default mode, or for any other failure reason, the original
                // exception is rethrown with its reason intact.
                if (configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData) { throw; }

                var defaultValue = defaultFunc.Invoke();
                // A missing key is logged at error level even though reading continues with the
                // default; a null default is printed as "<null>".
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // Any exception from the conversion is wrapped below as BadFormat, with the key
                // and raw text in the message. For example, "8O80" as a port makes int.Parse throw
                // FormatException, "99999999999" throws OverflowException, and an unknown enum
                // name makes Enum.Parse throw ArgumentException.
                var result = conversionFunc.Invoke(resultString);
                var isSensitive = settingsKey != null && SensitiveSettingsKeys.Contains(settingsKey);
                // Masking covers both the raw string and the converted value, so a sensitive value
                // appears in neither slot. The cast to object gives the conditional a common type
                // when T is not string.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? HiddenValue : resultString, isSensitive ? HiddenValue : (object)result);

                return result;
            }
            catch (Exception e)
            {
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + resultString + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Reads login, server, web-container, token-lifetime and single sign-on settings. Every
        /// value is nullable or a string defaulting to null, so a missing key outside Default mode
        /// yields null rather than a fallback number or flag.
        /// </summary>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loginServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", v => v, () => null as string);
            // int.Parse uses the current culture and accepts surrounding whitespace and a leading
            // sign, so " 8080 " and "-1" both parse. No port range is checked here, so 0 or 70000
            // pass through unchanged.
            var loginServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", v => (int?)int.Parse(v), () => default(int?));
            var serverHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", v => v, () => null as string);
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", v => (int?)int.Parse(v), () => default(int?));
            var tomcatHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", v => v, () => null as string);
            var tomcatPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", v => (int?)int.Parse(v), () => default(int?));
            var tomcatUseHttps = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", v => (bool?)bool.Parse(v), () => default(bool?));
            var loginUseWebService = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", v => (bool?)bool.Parse(v), () => default(bool?));
            var domain = GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", v => v, () => null as string);
            var tokenLifetimeMinutes = GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", v => (int?)int.Parse(v), () => default(int?));
            var ssoTokenGeneratingUserName = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", v => v, () => null as string);
            // This key and the next two sensitive ones in this method appear in
            // SensitiveSettingsKeys, so their values are hidden in the verbose log.
            var ssoTokenGeneratingPassword = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", v => v, () => null as string);
            var ssoIssuer = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", v => v, () => null as string);
            var ssoServerPrivateKey = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", v => v, () => null as string);
            var customPreferencesDatabaseConnectionString = GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", v => v, () => null as string);
            var result = new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                serverHost,
                serverPort,
                tomcatHost,
                tomcatPort,
                tomcatUseHttps,
                loginUseWebService,
                domain,
                tokenLifetimeMinutes,
                ssoTokenGeneratingUserName,
                ssoTokenGeneratingPassword,
                ssoIssuer,
                ssoServerPrivateKey,
                customPreferencesDatabaseConnectionString);
            return result;
        }

        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var superUser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null as string);
            // Enum names match case-insensitively here. Enum.Parse also accepts numeric text such
            // as "5" even when no member has that value, so such a value is stored rather than
            // rejected.
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => default(FoundationApiAuthenticationMethod?));
            var port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?)int.Parse(v), () => default(int?));
            // The thumbprint is turned into search criteria for the local machine's personal
            // certificate store. No certificate is looked up at this point, so an unknown
            // thumbprint is not detected by this reader.
            var certificate = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            var httpsBindingEnabled = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?)bool.Parse(v), () => default(bool?));
            var featureAuthenticationKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null as string);
            var result = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, certificate, httpsBindingEnabled, featureAuthenticationKey);
            return result;
        }

        /// <summary>
        /// Reads logging, connector type, service port, message and file-transfer limits, and the
        /// license token. The last of these is masked in the log.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loggingPath = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null as string);
            var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => default(LoggingLevel?));
            var serviceConnectorType = GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", v => (AdaptorType?)Enum.Parse(typeof(AdaptorType), v, true), () => default(AdaptorType?));
            var servicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?)int.Parse(v), () => default(int?));
            var composingDisplayEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?)bool.Parse(v), () => default(bool?));
            var isInstantMessagingDisabled = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => (bool?)bool.Parse(v), () => default(bool?));
            var maximumDownloadFileCountPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?)int.Parse(v), () => default(int?));
            var maximumUploadFileCountPerUser = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?)int.Parse(v), () => default(int?));
            var maximumMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?)int.Parse(v), () => default(int?));
            var maximumStoryLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?)int.Parse(v), () => default(int?));
            // The upload limit is kept in kilobytes as read; no unit conversion happens here.
            var maximumFileSizeKilobytes = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?)int.Parse(v), () => default(int?));
            var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null as string);


            // The constructor's argument order differs from the read order above; for example,
            // level comes before path, and the file size limit comes before the instant-messaging
            // flag. Keep the positions aligned when adding a setting.
            var result = new GeneralConfiguration(loggingLevel, loggingPath, serviceConnectorType, servicePort, maximumDownloadFileCountPerUser, maximumUploadFileCountPerUser,
                maximumFileSizeKilobytes, isInstantMessagingDisabled, composingDisplayEnabled, maximumMessageLength, maximumStoryLength, licenseToken);
            return result;
        }

        /// <summary>
        /// The largest section, covering server connection, auto-provisioning, group chat,
        /// directory lookup, local preference storage and debug overrides. Each key is read
        /// independently, so flags such as usedefaultport do not stop the matching port key from
        /// being read and converted.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var loadAutoprovisionSettingsFromActiveDirectory = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            var autoProvisioningApplicationIdentifier = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null as string);
            var serverVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => default(UcmaServerVersion?));
            var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null as string);
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?)int.Parse(v), () => default(int?));
            var listenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?)int.Parse(v), () => default(int?));
            var certificate = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            var groupChatLoadProvisioningInformation = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?)bool.Parse(v), () => default(bool?));
            var groupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null as string);
            var activeDirectoryAutodiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?)bool.Parse(v), () => default(bool?));
            var activeDirectoryForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null as string);
            var activeDirectoryServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null as string);
            var activeDirectoryUseDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?)bool.Parse(v), () => default(bool?));
            var activeDirectoryPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?)int.Parse(v), () => default(int?));
            var activeDirectoryUseDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?)bool.Parse(v), () => default(bool?));
            var activeDirectoryNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null as string);
            var activeDirectoryUseMultipleForests = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", v => (bool?)bool.Parse(v), () => default(bool?));
            var activeDirectorySearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null as string);
            // Unlike the other string settings, a missing default domain falls back to an empty
            // string rather than null.
            var activeDirectoryDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
            var localPreferencesRepositoryLocation = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null as string);
            var groupChatIsLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            // The raw-logging flag, security override and authentication protocol override come
            // from keys under the debug prefix, but they are read and converted exactly like the
            // others.
            var isRawLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            var securityDisabledOverride = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?)bool.Parse(v), () => default(bool?));
            // The flag is translated before construction, so the configuration holds a transport
            // type, or null, rather than the boolean itself.
            var securityDisabledTransportType = GetTransportType(securityDisabledOverride);
            var sipAuthenticationProtocolOverride = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => default(SipAuthenticationProtocol?));

            // The two logging flags are passed in a different order from the one in which they
            // were read; the group chat flag goes last.
            var result = new UcmaAdaptorConfiguration(
                loadAutoprovisionSettingsFromActiveDirectory,
                autoProvisioningApplicationIdentifier,
                serverVersion,
                serverName,
                serverPort,
                listenPort,
                certificate,
                groupChatLoadProvisioningInformation,
                groupChatLookupServerAddress,
                activeDirectoryAutodiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectoryUseMultipleForests,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                localPreferencesRepositoryLocation,
                isRawLoggingEnabled,
                securityDisabledTransportType,
                sipAuthenticationProtocolOverride,
                groupChatIsLoggingEnabled);
            return result;
        }

        /// <summary>
        /// Reads mobile host and ports, proxy URLs, security and certificates, push settings for
        /// several device platforms, the directory path, the platform list and pooling. The pooling
        /// connection string is one of the masked keys.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var hostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null as string);
            var socketPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => (int?)int.Parse(v), () => default(int?));
            var proxyChallengeResponseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null as string);
            var proxyFileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null as string);
            var webServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => (int?)int.Parse(v), () => default(int?));
            var fileServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => (int?)int.Parse(v), () => default(int?));
            var httpsEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            var certificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            var bbpushUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => null as string);
            var bbpushPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => (int?)int.Parse(v), () => default(int?));
            var bb10pushUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null as string);
            // This push port stays a raw string with no format check, while the similar port two
            // lines above is parsed as an int and rejects non-numeric text.
            var bb10pushPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", v => v, () => null as string);
            var ldapPath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => null as string);
            // The value is split by ParseAsCollection, and each entry is parsed
            // case-insensitively. ToList forces that parsing inside GetSettingsValue's try, so a
            // bad platform name becomes BadFormat here instead of failing later when the sequence
            // is enumerated.
            var platforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null as List<MobileChatPlatformIdentifier>);
            var apnsCertificate = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            var apnsHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null as string);
            var apnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => default(int?));
            // These push modes are non-nullable: a missing key outside Default mode yields Bes
            // rather than null, unlike almost every other setting in this reader.
            var blackBerryPushConnectionTypeOverride = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);
            var blackBerry10PushConnectionTypeOverride = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);
            var gcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null as string);
            var isPooling = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            var poolConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null as string);
            var result = new MobileChatFeatureConfiguration(hostname, socketPort, proxyChallengeResponseUrl, proxyFileServerBaseUrl, webServicePort, fileServerPort, httpsEnabled, certificateThumbprint,
                bbpushUrl, bbpushPort, bb10pushUrl, bb10pushPort, ldapPath, platforms, apnsCertificate, apnsHostname, apnsPort, blackBerryPushConnectionTypeOverride, blackBerry10PushConnectionTypeOverride,
                gcmUrl, isPooling, poolConnectionString);
            return result;
        }

        /// <summary>
        /// Reads the port, certificate and authorized host list for a separate service API.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var apiPort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => (int?)int.Parse(v), () => default(int?));
            var apiCertificate = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            // The type argument is written out because a method group is passed as the conversion,
            // and the stored result is the IEnumerable<string> it returns rather than a
            // materialized list.
            var apiAuthorizedHosts = GetSettingsValue<IEnumerable<string>>(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null as IEnumerable<string>);
            var result = new SharePointFeatureConfiguration(apiPort, apiCertificate, apiAuthorizedHosts);
            return result;
        }

        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)bool.Parse(v), () => default(bool?));
            // The rewrite rules are parsed into a dictionary by ParseAsDictionary; the type
            // argument is explicit for the same method-group reason as the host list.
            var urlRewriteRules = GetSettingsValue<IDictionary<string, string>>(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null as IDictionary<string,string>);
            return new AddInsConfiguration(addInsEnabled, urlRewriteRules);
        }

        /// <summary>
        /// Reads web client authentication, presence threshold, preference-save interval, default
        /// names, URLs, branding, private API binding, feature switches, session and idle timeouts.
        /// Keys come from both the gcwa and global prefixes, so some global.* settings belong to
        /// this section rather than the general one.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var webClientAuthenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => default(WebAuthenticationMethod?));
            var groupSizeLimit = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => (int?)int.Parse(v), () => default(int?));
            var demoUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null as string);
            var lazySavePreferencesIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => (int?)int.Parse(v), () => default(int?));
            // Despite the global prefix, this long-poll duration in seconds is part of the web
            // client section, as is the session timeout read further down.
            var requestTimeout = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => (int?)int.Parse(v), () => default(int?));
            var defaultUserName = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null as string);
            var useSso = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => (bool?)bool.Parse(v), () => default(bool?));
            var helpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null as string);
            var homeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null as string);
            var productName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null as string);
            var platformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null as string);
            var useHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => (bool?)bool.Parse(v), () => default(bool?));
            var port = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => (int?)int.Parse(v), () => default(int?));
            var httpsCertificate = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null as CertificateSearchCriteria);
            var threadingEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => (bool?)bool.Parse(v), () => default(bool?));
            var profilePicturesEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => (bool?)bool.Parse(v), () => default(bool?));
            var canSwitchVersions = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => (bool?)bool.Parse(v), () => default(bool?));
            var session = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => (int?)int.Parse(v), () => default(int?));
            var welcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null as string);
            var welcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null as string);
            // Theme and view names are matched case-sensitively, unlike every other enum here. A
            // value that differs from a member name only in letter case therefore fails with
            // BadFormat.
            var theme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => default(WebClientTheme?));
            var initialView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => default(WebClientView?));
            // bool.Parse accepts "true" or "false" in any letter case with surrounding whitespace.
            // Text such as "1", "yes" or an empty string throws and becomes BadFormat.
            var autoLogout = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => (bool?)bool.Parse(v), () => default(bool?));
            var idleTimeout = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => (int?)int.Parse(v), () => default(int?));
            return new WebClientFeatureConfiguration(webClientAuthenticationMethod, groupSizeLimit, demoUserName, 
                lazySavePreferencesIntervalSeconds, requestTimeout, defaultUserName, useSso, helpUrl, homeUrl,
                productName, platformName, useHttps, port, httpsCertificate, threadingEnabled, profilePicturesEnabled, canSwitchVersions,
                session, welcomeMessageText, welcomeMessageLink, theme, initialView, autoLogout, idleTimeout);
        }
    }
}
