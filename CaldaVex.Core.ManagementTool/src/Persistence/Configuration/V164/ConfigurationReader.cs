/*
 * Reads a version 16.4 staging configuration file from an environment and turns its key/value
 * settings into a ConfigurationBundle of seven configuration sections. IsReadableAsync and
 * ReadAsync both start with CanRead, which checks that the file exists and, outside the Default
 * read mode, opens it and requires its version string to equal "16.4". ReadAsync then opens the
 * file once, builds a staging-file reader through the factory, and passes that reader to one
 * loader per section. Each loader fetches its keys through GetSettingsValue, which parses the raw
 * string, logs it with sensitive values masked, and, outside Default mode, uses a default when a
 * key is missing. Once the readability check has passed, any failure while reading surfaces as a
 * DataReadException.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V164.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V164
{
    /// <summary>
    /// Holds no state beyond the three constructor values, so one instance can be asked repeatedly;
    /// each IsReadableAsync or ReadAsync call opens the file again through the environment.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Static initializers run in textual order, so this must stay above
        /// SuccessfulReadableState, which is built from it; OperationName is a const and is
        /// inlined, so its position below does not matter.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// Shared success status, returned by CanRead both when Default mode skips the version
        /// check and when the version matches.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        /// <summary>
        /// Values of these keys are logged as "&lt;hidden&gt;" by GetSettingsValue; the lookup
        /// ignores case, so "Global.License.Token" is masked as well.
        /// </summary>
        private static readonly string[] SensitiveSettingsKeys = { "foundationapi.authentication.encryptionkey", "mobile.pooling.connectionstring", "global.license.token" };

        private const string OperationName = "Read configuration v16.4";

        /// <summary>
        /// Turns the opened file stream into the staging-file reader that every loader queries by
        /// key.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Decides two behaviours: in Default mode CanRead skips the version check and missing keys
        /// throw, while any other mode checks the version and replaces missing keys with defaults.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Path handed unchanged to the environment for existence checks and opening, and resolved
        /// for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;
        
        /// <summary>
        /// Values are stored without null checks; a null factory or path fails only when a read is
        /// attempted.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath; 
        }

        /// <summary>
        /// Uses the relative path "staging.config"; Path.GetFullPath in ReadAsync resolves such a
        /// path against the process's current directory for logging.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <summary>
        /// Runs the check synchronously and wraps the status in a completed task; a rejection is
        /// returned as a status rather than thrown.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// Does all work synchronously and returns a completed task; because the method is not
        /// async, exceptions are thrown from the call itself instead of arriving in a faulted task.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Repeats the readability check even if the caller already ran IsReadableAsync, so in
            // non-Default mode the file is opened and its version read once more here.
            ReadableStatus readableStatus = CanRead(environment);
            if (!readableStatus.IsReadable)
            {
                // Lists every rejection reason joined with commas; this throw sits before the try
                // block, so callers get an ArgumentException here rather than a DataReadException.
                string errorMessage = "The environment cannot be read by this reader due to '" + string.Join(",", readableStatus.RejectedOperations) + "'";
                throw new ArgumentException(errorMessage);
            }

            try
            {
                // Logs the resolved absolute path, which for a relative path depends on the
                // current directory at the time of the call.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "16.4", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream lives only as long as the factory call; the loaders below run after
                // it is disposed, so they rely on the reader no longer needing the stream.
                using (Stream configFileSteam = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileSteam);
                }

                // Sections are loaded one after another and the first key that fails to read or
                // parse aborts the whole read, so no partial bundle is ever returned.
                GeneralConfiguration generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
                FoundationApiFeatureConfiguration foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                UcmaAdaptorConfiguration ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                MobileChatFeatureConfiguration mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                SharePointFeatureConfiguration sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                WebClientFeatureConfiguration webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                AddInsConfiguration addInsConfiguration = LoadAddInsConfiguration(stagingConfigFileReader);
                
                // The bundle constructor takes the FoundationApi section first, in a different
                // order from the loading above; keep the arguments matched to parameters if either
                // order changes.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(new ConfigurationBundle(foundationApiFeatureConfiguration, 
                    generalConfiguration, ucmaAdaptorConfiguration, mobileChatFeatureConfiguration, sharePointFeatureConfiguration,
                    webClientFeatureConfiguration, addInsConfiguration),
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Propagate exceptions which are already of correct type.
                throw;
            }
            catch (Exception ex)
            {
                // Everything else, including parse errors escaping the loaders and stream or
                // logging failures, is reported as BadFormat with the original exception kept as
                // the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Gives log output and diagnostics a fixed label naming the version this reader handles.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='16.4']";
        }

        /// <summary>
        /// Checks run from cheapest to most expensive: existence first, then the mode shortcut,
        /// then opening the file and comparing its version.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            IStagingConfigFileReader stagingConfigFileReader;

            // A missing file is reported as a rejection status, not an exception, so callers can
            // try other readers.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                string reason = "Determined that environment cannot be read as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // In Default mode the version is not checked at all, so a file with any version passes
            // as long as it exists.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            // Only DataReadException from opening or parsing becomes a rejection; any other
            // exception thrown here escapes CanRead, and from ReadAsync it escapes unwrapped
            // because the check runs before the try block.
            try
            {
                using (Stream configFileSteam = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileSteam);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                string reason = "Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, ex));
            }
            
            // The version comes from the reader built from the now-closed stream, the same pattern
            // ReadAsync relies on.
            string stagingConfigVersion = stagingConfigFileReader.GetVersion();
            // The comparison is ordinal and exact: "16.3", "16.40", " 16.4" and a null version are
            // all rejected, and only "16.4" passes.
            if (!string.Equals(stagingConfigVersion, "16.4", StringComparison.Ordinal))
            {
                // A null or empty version is shown as "<empty>" so the message never contains an
                // empty pair of quotes.
                string failureReason = String.Format("Determined that environment cannot be read as the staging file configuration version '{0}' does not match '{1}'.", string.IsNullOrEmpty(stagingConfigVersion) ? "<empty>" : stagingConfigVersion, "16.4");
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "16.4");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Shared by every loader: reads the raw string for one key, applies conversionFunc and
        /// returns the result, with defaultFunc used only for a missing key outside Default mode;
        /// both lambdas are supplied per key by the loaders.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string value;
            try
            {
                // Read failures from the staging reader are handled separately from conversion
                // failures so a missing key can fall back to a default while a corrupt file
                // cannot.
                value = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> ex)
            {
                // Rethrows unchanged in Default mode, and in any mode for reasons other than
                // MissingData; a plain throw keeps the original stack trace and failure reason.
                if (configurationReadMode == ConfigurationReadMode.Default || ex.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                // Loading with defaults -> will set value as default if encountered "MissingData" error.
                T defaultValue = defaultFunc();
                // Logged at error level so that every substituted setting is visible; a null
                // default is written as "<null>" because ToString cannot be called on it.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                // The default is returned without passing through conversionFunc, so loaders may
                // return values such as true or an empty string that no raw string produced.
                return defaultValue;
            }

            try
            {
                // A conversion that throws, for example int.Parse on "80a" or bool.Parse on "yes",
                // lands in the catch below and becomes BadFormat.
                T returnValue = conversionFunc(value);
                // Masks both the raw and the parsed value, since a parsed value could otherwise
                // reveal the same secret.
                bool isSensitive = SensitiveSettingsKeys.Contains(settingsKey, StringComparer.OrdinalIgnoreCase);
                // The cast to object lets both branches of the conditional share one type when T
                // is not string.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : value, isSensitive ? "<hidden>" : (object)returnValue);
                return returnValue;
            }
            catch (Exception ex)
            {
                // Only conversion errors arrive here, so the failure reason is always BadFormat
                // and the inner exception carries the parser's own message.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + value + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Builds the FoundationApi section from six keys; every value may be null when missing
        /// keys fall back to defaults.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // An identity conversion keeps the raw string as is; its default is null.
            string superuserSip = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.superuser",
                conversionFunc: v => v,
                defaultFunc: () => null);

            // Enum.Parse is called with ignoreCase set to true, so any casing of a member name is
            // accepted; a numeric string is accepted too, even one that names no member.
            FoundationApiAuthenticationMethod? apiAuthenticationMethod = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.service.authenticationmode",
                conversionFunc: v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true),
                defaultFunc: () => (FoundationApiAuthenticationMethod?)null);

            // int.Parse rejects empty strings and values outside the Int32 range, for example
            // "99999999999", which both end up as BadFormat.
            int? apiPort = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.service.port",
                conversionFunc: v => int.Parse(v),
                defaultFunc: () => (int?)null);

            // The raw thumbprint is wrapped as search criteria for a thumbprint lookup in the
            // LocalMachine "My" store; the same pattern is used for every certificate key in this
            // class.
            CertificateSearchCriteria apiCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.service.certificate.thumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);

            // bool.Parse accepts "true" or "false" in any casing and ignores surrounding
            // whitespace; "1" or "yes" throw and become BadFormat.
            bool? usesHttps = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.service.https",
                conversionFunc: v => bool.Parse(v),
                defaultFunc: () => (bool?) null);

            // This key is in SensitiveSettingsKeys, so its value is hidden in the verbose log.
            string encryptionKey = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "foundationapi.authentication.encryptionkey",
                conversionFunc: v => v,
                defaultFunc: () => (string) null);

            // The arguments are positional, so the order here must match the constructor's
            // parameter order.
            FoundationApiFeatureConfiguration configuration = new FoundationApiFeatureConfiguration(superuserSip, apiAuthenticationMethod, apiPort, apiCertificateThumbprint, usesHttps, encryptionKey);

            return configuration;
        }

        /// <summary>
        /// Reads logging, service port, messaging limits, file-transfer limits, licence and HTTP
        /// proxy settings; the key order only affects log order and which failure is reported
        /// first.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Logging location and level are kept as the raw string and a case-insensitive enum
            // respectively.
            string debugOutputFile = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            LoggingLevel? debugOutputLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => (LoggingLevel?)null);
            int? hostServicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => (int?)null);
            bool? composingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => (bool?)null);
            bool? enableIm = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => (bool?)null);
            int? maximumConcurrentDownloads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => (int?)null);
            int? maximumConcurrentUploads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => (int?)null);
            int? maximumMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => (int?)null);
            int? maximumStoryLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => (int?)null);
            int? maximumUploadedFileSize = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => (int?)null);
            // The licence token is masked in logs through SensitiveSettingsKeys.
            string licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => null);

            // HTTP proxy.
            bool? enableGlobalHttpProxy = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled", v => bool.Parse(v), () => (bool?)null);
            bool? useSystemHttpProxy = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault", v => bool.Parse(v), () => (bool?)null);
            string globalHttpProxyUrl = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress", v => v, () => null);
            // The method group passes the raw string straight to the collection parser; its
            // default is null.
            var globalHttpByPassEntries = GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            
            // The null-conditional ToList keeps a null bypass list as null instead of throwing,
            // and otherwise copies the parsed entries into a List.
            return new GeneralConfiguration(debugOutputLevel, debugOutputFile, hostServicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumUploadedFileSize, enableIm, composingStateEnabled, maximumMessageLength, maximumStoryLength, licenseToken, enableGlobalHttpProxy, useSystemHttpProxy, globalHttpProxyUrl, globalHttpByPassEntries?.ToList());
        }

        /// <summary>
        /// Reads the connector settings grouped as provisioning, server, group chat, directory
        /// lookup, preferences, host, logging, debug and group-membership restriction, and passes
        /// them by name to the constructor.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Automatic app reg.
            bool? autoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => (bool?)null);
            string autoProvisioningApplicationGuid = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);

            // Server.
            UcmaServerVersion? serverVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true), () => (UcmaServerVersion?)null);
            string serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            int? serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => (int?)null);
            int? listenEndpointPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => (int?)null);
            // Certificate criteria for the listen endpoint, built the same way as the other
            // thumbprint settings.
            CertificateSearchCriteria listenEndpointCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "connector.ucma.certificatethumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            
            // Group chat.
            bool? groupChatAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => (bool?)null);
            string groupChatServerLookupAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);

            // Active Directory.
            bool? adAutoDiscoverConfiguration = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => (bool?)null);
            string adForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            string adServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            bool? adUserDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => (bool?)null);
            int? adPortNumber = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => (int?)null);
            bool? adUseDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => (bool?)null);
            string adNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            string adSearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // Unlike the other string settings in this method, a missing default domain becomes an
            // empty string rather than null in non-Default mode.
            string adDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);

            // Disk-based preference provider.
            string localPreferencesRepositoryDirectory = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);

            // Local server host.
            string localServerHostName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname", v => v, () => null);

            // Logging.
            bool? isGroupChatLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => bool.Parse(v), () => (bool?)null);
            bool? debugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => bool.Parse(v), () => (bool?)null);
            // The file stores the negative "disabled" flag, which is inverted into enableSecurity
            // before it reaches the constructor.
            bool? disableSecurity = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => bool.Parse(v), () => (bool?)null);
            // Null is kept as null rather than inverted: "true" gives false, "false" gives true,
            // and a missing key in non-Default mode stays null.
            bool? enableSecurity = disableSecurity.HasValue ? !disableSecurity : (bool?)null;
            SipAuthenticationProtocol? sipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => (SipAuthenticationProtocol?)null);

            //Active Directory group membership.
            bool? adGroupMembershipEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => bool.Parse(v), () => (bool?)null);
            string adGroupMembershipName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => null);
            
            // Named arguments tie each value to its parameter, so their order here is free to
            // differ from the reading order above.
            return new UcmaAdaptorConfiguration(
                isAutoProvisioningEnabled: autoProvisioningEnabled,
                autoProvisioningApplicationId: autoProvisioningApplicationGuid,
                serverVersion: serverVersion,
                serverName: serverName,
                serverPort: serverPort,
                listenPort: listenEndpointPort,
                certificate: listenEndpointCertificateThumbprint,
                isGroupChatAutoProvisioningEnabled: groupChatAutoProvision,
                lookupServerAddress: groupChatServerLookupAddress,
                isActiveDirectoryAutodiscoveryEnabled: adAutoDiscoverConfiguration,
                activeDirectoryForestName: adForestName,
                activeDirectoryServerName: adServerName,
                useDefaultActiveDirectoryServerPort: adUserDefaultPort,
                activeDirectoryServerPort: adPortNumber,
                useDefaultActiveDirectoryNamingContext: adUseDefaultNamingContext,
                activeDirectoryNamingContext: adNamingContext,
                activeDirectorySearchFilter: adSearchFilter,
                activeDirectoryDefaultDomain: adDefaultDomain,
                isActiveDirectoryRestrictByGroupEnabled : adGroupMembershipEnabled,
                activeDirectoryRestrictedGroupDistinguishedName : adGroupMembershipName,
                localPreferencesRepositoryDirectory: localPreferencesRepositoryDirectory,
                localServerHostName: localServerHostName,
                isDebugEnabled: debugEnabled,
                isDebugTransportSecure: enableSecurity,
                debugAuthenticationProtocol: sipAuthenticationProtocol,
                groupChatSdkLoggingEnabled: isGroupChatLoggingEnabled);
        }

        /// <summary>
        /// Reads mobile host, service security and certificates, ports, platforms, push
        /// notification, pooling, session expiry and content policies into one section.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Mobile host.
            string publicFacingHostnameAddress = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);

            // Socket server, identification service and session service.
            bool? socketServerSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.enabled", v => bool.Parse(v), () => (bool?)null);
            bool? identificationServiceSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.enabled", v => bool.Parse(v), () => (bool?)null);
            bool? sessionServiceSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.enabled", v => bool.Parse(v), () => (bool?)null);
            CertificateSearchCriteria socketSecurityCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "mobile.socketserver.certificatethumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            CertificateSearchCriteria identificationServiceCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "mobile.identificationservice.certificatethumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            CertificateSearchCriteria sessionServiceCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "mobile.sessionservice.certificatethumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            bool? sessionServiceOverrideConfiguration = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => bool.Parse(v), () => (bool?) null);
            bool? sessionServiceLongPollingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled", v => bool.Parse(v), () => (bool?)null);

            // Listening information.
            int? socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", v => int.Parse(v), () => (int?)null);
            string fileServer = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            int? identificationServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port", v => int.Parse(v), () => (int?)null);
            int? sessionServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", v => int.Parse(v), () => (int?)null);
            
            // Platforms.
            var enabledPlatforms = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "mobile.platforms",
                conversionFunc: v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier) Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(),
                defaultFunc: () => (System.Collections.Generic.List<MobileChatPlatformIdentifier>) null);

            // ApplePushNotificationService (for notification to Apple devices).
            bool? apnsCertificateRevocationCheckDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled", v => bool.Parse(v), () => (bool?)null);
            CertificateSearchCriteria apnsCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "mobile.apns.certificatethumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            string apnsHost = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            int? apnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => (int?)null);

            // Google Cloud Messaging.
            string gcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => null);
            
            // Pooling service.
            bool? poolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => bool.Parse(v), () => (bool?)null);
            // The connection string is in SensitiveSettingsKeys and is hidden in the verbose log.
            string poolingConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => null);
            bool? clientSessionExpireAfterInactivityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => bool.Parse(v), () => (bool?)null);
            // Stored as a whole number of seconds parsed from the raw string.
            int? clientSessionMaximumLifeSeconds = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => int.Parse(v), () => (int?)null);

            // Content restriction policies.
            bool? copyPasteDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => bool.Parse(v), () => (bool?)true);
            bool? notificationConversationInformationDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled", v => bool.Parse(v), () => (bool?)true);
            bool? notificationMessagePreviewDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", v => bool.Parse(v), () => (bool?)true);
            
            // Named arguments map each value to its parameter; keep the names in step with the
            // constructor when parameters change.
            return new MobileChatFeatureConfiguration(
                hostName: publicFacingHostnameAddress,
                sessionServicePort: sessionServicePort,
                fileServerProxyBaseUrl : fileServer,
                identificationServicePort: identificationServicePort,
                socketServerPort: socketServerPort,
                socketServerSecurityEnabled: socketServerSecurityEnabled,
                socketServerCertificate: socketSecurityCertificateThumbprint,
                identificationServiceSecurityEnabled: identificationServiceSecurityEnabled,
                identificationServiceCertificate: identificationServiceCertificateThumbprint,
                sessionServiceOverrideConfiguration: sessionServiceOverrideConfiguration,
                sessionServiceSecurityEnabled: sessionServiceSecurityEnabled,
                sessionServiceCertificate: sessionServiceCertificateThumbprint,
                supportedPlatforms: enabledPlatforms,
                apnsCertificate: apnsCertificateThumbprint,
                apnsHostName: apnsHost,
                apnsPort: apnsPort,
                isApnsCertificateRevocationCheckDisabled: apnsCertificateRevocationCheckDisabled,
                androidPushServiceUrl: gcmUrl,
                poolingEnabled: poolingEnabled,
                poolingConnectionString: poolingConnectionString,
                sessionExpirationEnabled: clientSessionExpireAfterInactivityEnabled,
                sessionExpirationTimeoutInterval: clientSessionMaximumLifeSeconds,
                copyPasteDisabled: copyPasteDisabled,
                notificationMessagePreviewDisabled: notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled: notificationConversationInformationDisabled,
                isLongpollingEnabled: sessionServiceLongPollingEnabled
                );
        }

        /// <summary>
        /// Reads the API port, its certificate criteria and the list of authorized hosts for this
        /// section.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {           
            int? sharePointApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => int.Parse(v), () => (int?)null);
            CertificateSearchCriteria sharePointApiCertificateThumbprint = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "global.service.gcwasharepointapi.certificate.thumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            // The host list is passed on as the collection parser returns it, without the ToList
            // copy used for the proxy bypass list; a missing key in non-Default mode gives null.
            var spAuthenticationHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            // Positional arguments; port, certificate and hosts must stay in the constructor's
            // order.
            SharePointFeatureConfiguration configuration = new SharePointFeatureConfiguration(sharePointApiPort, sharePointApiCertificateThumbprint, spAuthenticationHosts);

            return configuration;
        }

        /// <summary>
        /// Reads the add-in switch and its URL rewrite rules, the latter parsed as a dictionary
        /// from the raw string.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? addInResourcesEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => bool.Parse(v), () => (bool?)null);
            // The method group hands the raw value to the dictionary parser; its exceptions become
            // BadFormat, and a missing key in non-Default mode gives null.
            var addInResourceUrlRewrittenUrlMap = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);
            
            return new AddInsConfiguration(addInResourcesEnabled, addInResourceUrlRewrittenUrlMap);
        }

        /// <summary>
        /// Reads the web client's authentication, display, session, API endpoint and idle settings,
        /// then passes all 24 values positionally to the constructor.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The authentication method is parsed with ignoreCase set to true, like most enum
            // settings in this class.
            WebAuthenticationMethod? authMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => (WebAuthenticationMethod?) null);
            int? groupSizePresenceThreshold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => (int?) null);
            string promptedUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            int? savePrefsIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => (int?) null);
            int? serverLongPollTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => (int?) null);
            string username = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            bool? useSso = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => (bool?) null);
            string helpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            string homeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            string productName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            string platformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            // The HTTPS flag, port and certificate of this API are read as three independent keys.
            bool? webClientApiEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => (bool?) null);
            int? webClientApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => (int?) null);
            CertificateSearchCriteria webClientApiCert = GetSettingsValue(
                stagingConfigFileReader: stagingConfigFileReader,
                settingsKey: "global.service.privateapi.certificate.thumbprint",
                conversionFunc: v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                defaultFunc: () => null);
            bool? threadedModeEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => (bool?) null);
            bool? profilePicturesEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => (bool?) null);
            bool? versionSwitchingEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => (bool?) null);
            // Session timeout and long-poll interval come from "global.session" keys although they
            // end up in the web client section.
            int? clientInactivityTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => (int?) null);
            string welcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            string welcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // Theme and view are parsed without ignoreCase, so the value must match a member name
            // in exact casing; any other casing throws and is reported as BadFormat.
            WebClientTheme? theme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme) Enum.Parse(typeof(WebClientTheme), v), () => (WebClientTheme?) null);
            WebClientView? clientView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView) Enum.Parse(typeof(WebClientView), v), () => (WebClientView?) null);
            bool? enableLogoutWhenIdle = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => bool.Parse(v), () => (bool?) null);
            // Read as a plain integer; nothing here checks it against the logout-when-idle flag or
            // requires it to be positive.
            int? idleTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => int.Parse(v), () => (int?) null);

            // The 24 arguments are positional, so inserting a setting means updating this call in
            // exactly the constructor's parameter order.
            WebClientFeatureConfiguration configuration = new WebClientFeatureConfiguration(authMethod, groupSizePresenceThreshold, promptedUsername, savePrefsIntervalSeconds,
                serverLongPollTimeoutSeconds, username, useSso, helpUrl, homeUrl, productName, platformName, webClientApiEnabled, webClientApiPort, webClientApiCert,
                threadedModeEnabled, profilePicturesEnabled, versionSwitchingEnabled, clientInactivityTimeoutSeconds, welcomeMessageText, welcomeMessageLink,
                theme, clientView, enableLogoutWhenIdle, idleTimeoutSeconds);

            return configuration;
        }
    }
}
