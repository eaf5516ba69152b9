/*
 * Reads a version 16.7 staging configuration file from a configuration environment and turns its
 * key/value settings into a ConfigurationBundle made of six feature configurations.
 * IsReadableAsync and ReadAsync both go through CanRead. CanRead checks that the file exists and,
 * unless the read mode is Default, that the file's version is exactly "16.7". ReadAsync then
 * builds one staging file reader from the file and passes it to the six Load methods, each of
 * which pulls its keys through GetSettingsValue. The read mode matters again in GetSettingsValue:
 * outside Default mode a missing key falls back to a default value, while a value that fails to
 * convert is always reported as a BadFormat read failure.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V167.Model;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V167
{
    /// <summary>
    /// After construction the reader changes no state of its own. The three instance fields are set
    /// once and read by every call, and the static status objects are shared by all instances.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        private const string OperationName = "Read configuration v16.7";
        /// <summary>
        /// This description names the operation in every ReadableStatus, rejection and ReadResult
        /// this class creates, so each outcome points back to this reader.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single success status is reused: both success paths in CanRead return this same
        /// instance.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// The read mode is checked in two places with opposite effects. In CanRead, Default skips
        /// the version check. In GetSettingsValue, any mode other than Default lets a missing key
        /// fall back to a default.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// The path goes unchanged to the environment for the existence check and for opening. It
        /// is resolved to an absolute path only for log and failure messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">The reader factory that can be used for instantiating reader instances, required for injecting mocks in unit tests.</param>
        /// <param name="configurationReadMode">The configuration read mode, which controls whether non-essential settings may be missing.</param>
        /// <param name="stagingConfigFilePath">The staging configuration file path.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses the relative path "staging.config". Path.GetFullPath in ReadAsync resolves it
        /// against the process's current directory, but only for the log line.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <summary>
        /// Gets whether the reader is able to read configuration from a specific environment.
        /// </summary>
        /// <param name="environment">the environment that configuration may be read from.</param>
        /// <returns>true if the reader is able to read configuration from the environment; otherwise false.</returns>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously, so any file access it does happens on the calling thread
            // before the completed task is returned. Because this method is not async, an
            // exception from CanRead is thrown directly rather than returned as a faulted task.
            return Task.FromResult(CanRead(environment));
        }

        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is checked again here, so a caller that skipped IsReadableAsync still
            // gets the existence check, and the version check outside Default mode, before any
            // setting is read.
            var readableStatus = CanRead(environment);

            if (!readableStatus.IsReadable)
            {
                // The rejection reasons are joined with commas into the message. For a missing
                // file it contains the failure text built in CanRead.
                string message = string.Concat("The environment cannot be read by this reader due to '", string.Join(",", readableStatus.RejectedOperations), "'");

                // This throw is outside the try below, so it reaches the caller as an
                // ArgumentException rather than being wrapped as a BadFormat read failure. The
                // same applies to any exception CanRead lets escape.
                throw new ArgumentException(message);
            }

            try
            {
                // GetFullPath is used only for this log line, but it sits inside the try, so an
                // invalid path here surfaces as a BadFormat DataReadException.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "16.7", Path.GetFullPath(stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigurationFileReader;
                // The stream is disposed as soon as the factory returns, and the six Load calls
                // below use the reader only after that. The reader the factory returns must
                // therefore already hold what it needs from the file.
                using (var inputStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigurationFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(inputStream);
                }

                // Sections are loaded one after another in this order. The first key that fails
                // ends the whole read, so later sections are never read.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigurationFileReader);
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigurationFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigurationFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigurationFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigurationFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigurationFileReader);

                // Constructor arguments are positional. The Foundation API section goes first here
                // even though it is loaded second, so argument position, not load order, decides
                // where each section lands.
                var bundle = new ConfigurationBundle(foundationApiFeatureConfiguration, generalConfiguration, ucmaAdaptorConfiguration, mobileChatFeatureConfiguration, webClientFeatureConfiguration, addInsConfiguration);

                // The result carries the same operation description that CanRead puts on its
                // rejections.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(bundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures that already carry a reason pass through unchanged rather than being
                // relabelled BadFormat. An example is MissingData rethrown by GetSettingsValue in
                // Default mode.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, for example one raised while opening the file or building
                // the reader, is wrapped with BadFormat as the reason. The original is kept as the
                // inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Returns a fixed label naming the configuration version this reader handles.
        /// </summary>
        public override string ToString()
        {
            return "[Configuration Reader: Version='16.7']";
        }

        /// <summary>
        /// Decides readability in up to three steps and returns a rejection for the first step that
        /// fails: missing file, file that cannot be opened, then version mismatch. In Default mode
        /// only the first step runs.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Existence is checked first in every mode, so a missing file is rejected even in
            // Default mode.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // TryGetAbsolutePath feeds only the message. The existence check itself used the
                // path exactly as stored.
                string failure = "Determined that environment cannot be read as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failure));
            }

            // Reader mode of Default does not check compatability before reading.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode a file of any version is reported readable without being opened.
                // Problems with its content only show up when ReadAsync reads the settings.
                return SuccessfulReadableState;
            }

            // Declared outside the try so it stays in scope for the version check after the using
            // block.
            IStagingConfigFileReader stagingConfigurationFileReader;
            try
            {
                // The file is opened and parsed here only to get its version. ReadAsync opens and
                // parses it a second time.
                using (var inputStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigurationFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(inputStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // Only DataReadException becomes a rejection here. Any other exception from
                // opening the file or building the reader propagates to the caller of
                // IsReadableAsync or ReadAsync.
                string failure = "Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, failure, exception));
            }

            string fileConfigurationVersion = stagingConfigurationFileReader.GetVersion();

            // The comparison is ordinal and exact. "16.7" matches, while "16.70", " 16.7" or a
            // null version do not.
            if (!string.Equals(fileConfigurationVersion, "16.7", StringComparison.Ordinal))
            {
                // A null or empty version is shown as <empty>, so the message never shows a bare
                // pair of quotes.
                string failure = "Determined that environment cannot be read as the staging file configuration version '" + (string.IsNullOrEmpty(fileConfigurationVersion) ? "<empty>" : fileConfigurationVersion) + "' does not match '16.7'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failure));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "16.7");
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads one key and converts it. conversionFunc and defaultFunc share the type T, which is
        /// why callers cast parsed values to nullable types such as int?. That cast makes () =&gt;
        /// null a valid default, so a missing optional key yields null rather than 0 or false.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string rawValue;

            try
            {
                // Only the lookup is inside this first try. Conversion errors are handled
                // separately below, so each kind of failure gets its own handling and message.
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // A missing key is tolerated only outside Default mode. For example, with a
                // non-Default mode and no "mobile.policies.copypastedisabled" key, the default
                // true is returned; in Default mode the same case rethrows with MissingData. Any
                // other failure reason rethrows in every mode.
                if (this.configurationReadMode != ConfigurationReadMode.Default && exception.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    // The default is computed only on this path, so defaultFunc is never called
                    // when the key is present.
                    var result = defaultFunc();

                    // This is logged at Error level even though the read carries on. A null
                    // default is written as <null> because it has no ToString to call.
                    Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
                        settingsKey, result == null ? "<null>" : result.ToString());

                    return result;
                }
                else
                {
                    throw;
                }
            }

            try
            {
                // The raw value reaches conversionFunc even if it is null. The v => v converters
                // pass a null through unchanged, while int.Parse and bool.Parse throw on null and
                // land in the catch below.
                var result = conversionFunc(rawValue);
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
                return result;
            }
            catch (Exception e)
            {
                // Every conversion failure becomes BadFormat, including the OverflowException that
                // int.Parse raises for "3000000000", which is above 2147483647. The message names
                // both the key and the raw value.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + rawValue + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", e, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Loads the Foundation API keys. Each one defaults to null when missing, so outside
        /// Default mode an absent key reaches FoundationApiFeatureConfiguration as null.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var superUser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser",
                v => v, () => null);

            // Enum.Parse with ignoreCase accepts a member name in any letter case. It also accepts
            // a numeric string, even one that matches no defined member. A name that matches no
            // member throws and becomes BadFormat.
            var authenticationMode = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, ignoreCase: true),
                () => null);

            // int.Parse accepts an optional sign and surrounding whitespace but no decimal point.
            // So "443" gives 443, while "443.0" fails as BadFormat.
            var port = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port",
                v => (int?)int.Parse(v),
                () => null);

            // Only search criteria are built here: the thumbprint text, matched by
            // FindByThumbprint in the LocalMachine My store.
            var certificateThumbPrintCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. Values such as "1" or "yes" throw and are reported as BadFormat.
            var secure = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https",
                v => (bool?)bool.Parse(v),
                () => null);

            var encryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey",
                v => v, () => null);

            var result = new FoundationApiFeatureConfiguration(superUser, authenticationMode, port, certificateThumbPrintCriteria, secure, encryptionKey);

            return result;
        }

        /// <summary>
        /// Loads logging, service, messaging, file transfer, license and HTTP proxy keys. All of
        /// them default to null when missing outside Default mode.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var logFileLocation = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation",
                v => v, () => null);

            var loggingLevel = this.GetSettingsValue(stagingConfigFileReader, "logging.level",
                v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, ignoreCase: true),
                () => null);

            var port = this.GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port",
                v => (int?)int.Parse(v), () => null);

            var messageComposingStateEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled",
                v => (bool?)bool.Parse(v), () => null);

            var disableInstantMessaging = this.GetSettingsValue(stagingConfigFileReader, "global.message.disableim",
                v => (bool?)bool.Parse(v), () => null);

            var filetransferDownloadCount = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent",
                v => (int?)int.Parse(v), () => null);

            var filetransferUploadCount = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent",
                v => (int?)int.Parse(v), () => null);

            var maxMessageLength = this.GetSettingsValue(stagingConfigFileReader, "global.message.maxlength",
                v => (int?)int.Parse(v), () => null);

            var maxStoryLength = this.GetSettingsValue(stagingConfigFileReader, "global.story.maxlength",
                v => (int?)int.Parse(v), () => null);

            var fileTransferUploadMaxSizeKb = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb",
                v => (int?)int.Parse(v), () => null);

            var licenseToken = this.GetSettingsValue(stagingConfigFileReader, "global.license.token",
                v => v, () => null);

            var httpProxyEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.enabled",
                v => (bool?)bool.Parse(v), () => null);

            var useSystemDefaultHttpProxy = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.usesystemdefault",
                v => (bool?)bool.Parse(v), () => null);

            var httpProxyAddress = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.proxyaddress",
                v => v, () => null);

            // ParseAsCollection is passed directly as the converter. Whatever it throws on bad
            // input is wrapped as BadFormat by GetSettingsValue.
            var httpProxyBypassList = this.GetSettingsValue(stagingConfigFileReader, "global.httpproxy.bypasslist",
                StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            // The bypass list is copied into a List only when present. A defaulted, missing key
            // stays null rather than becoming an empty list.
            var result = new GeneralConfiguration(
                loggingLevel, 
                logFileLocation, 
                port, 
                filetransferDownloadCount, 
                filetransferUploadCount, 
                fileTransferUploadMaxSizeKb,
                disableInstantMessaging, 
                messageComposingStateEnabled, 
                maxMessageLength,
                maxStoryLength,
                licenseToken,
                httpProxyEnabled,
                useSystemDefaultHttpProxy, 
                httpProxyAddress,
                httpProxyBypassList?.ToList());

            return result;
        }

        /// <summary>
        /// Loads the UCMA connector keys, including the Active Directory and debug keys, into one
        /// UcmaAdaptorConfiguration.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled",
                v => (bool?)bool.Parse(v), () => null);

            var autoProvisioningApplicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid",
                v => v, () => null);

            var ucmaServerVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion",
                v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, ignoreCase: true),
                () => null);

            var ucmaServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername",
                v => v, () => null);

            var ucmaServerPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport",
                v => (int?)int.Parse(v), () => null);

            var ucmaListenPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport",
                v => (int?)int.Parse(v), () => null);

            var ucmaCertificateThumbprint = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var groupChatAutoProvision = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision",
                v => (bool?)bool.Parse(v), () => null);

            var groupChatLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress",
                v => v, () => null);

            var ucmaActiveDirectoryAutoDiscover = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover",
                v => (bool?)bool.Parse(v), () => null);

            var ucmaActiveDirectoryForestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname",
                v => v, () => null);

            var ucmaActiveDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername",
                v => v, () => null);

            var ucmaActiveDirectoryUseDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport",
                v => (bool?)bool.Parse(v), () => null);

            var ucmaActiveDirectoryPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port",
                v => (int?)int.Parse(v), () => null);

            var ucmaActiveDirectoryUseDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext",
                v => (bool?)bool.Parse(v), () => null);

            var ucmaActiveDirectoryNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext",
                        v => v, () => null);

            var ucmaActiveDirectorySearchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter",
                        v => v, () => null);

            // This is the only key in the file whose default is an empty string instead of null. A
            // missing default domain therefore reaches UcmaAdaptorConfiguration as "" rather than
            // null.
            var ucmaActiveDirectoryDefaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain",
                        v => v, () => string.Empty);

            var ucmaLocalPreferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository",
                        v => v, () => null);

            var ucmaLocalServerHostname = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localserverhostname",
                        v => v, () => null);

            var ucmaGroupChatLoggingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled",
                        v => (bool?)bool.Parse(v), () => null);

            var ucmaConnectorEnabled = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled",
                        v => (bool?)bool.Parse(v), () => null);

            var ucmaConnectorDisableSecurity = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled",
                        v => (bool?)bool.Parse(v), () => null);

            // The file stores a "security disabled" flag, but the configuration takes an
            // encryption-enabled flag.
            bool? ucmaConnectorEnableEncryption = null;

            // FxCop Workaround: Additional logic added to improve readability and prevent "do not compare boolean constant" error.
            if (ucmaConnectorDisableSecurity.HasValue)
            {
                // The flag is inverted while null is kept as null: true gives false, false gives
                // true, and a missing key leaves the value null.
                ucmaConnectorEnableEncryption = !ucmaConnectorDisableSecurity.Value;
            }

            // Parsed ignoring case, like the other enum keys in this section.
            var ucmaSipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol",
                        v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, ignoreCase: true), () => null);

            // These two keys are read after the debug keys but passed before the local preferences
            // arguments below. Argument position, not read order, decides which parameter gets
            // each value.
            var ucmaActiveDirectoryGroupMembershipsEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled",
                        v => (bool?)bool.Parse(v), () => null);

            var ucmaActiveDirectoryGroupMembershipsName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name",
                        v => v, () => null);

            var result = new UcmaAdaptorConfiguration(autoProvisioningEnabled, 
                autoProvisioningApplicationId, 
                ucmaServerVersion,
                ucmaServerName,
                ucmaServerPort,
                ucmaListenPort,
                ucmaCertificateThumbprint,
                groupChatAutoProvision,
                groupChatLookupServerAddress,
                ucmaActiveDirectoryAutoDiscover,
                ucmaActiveDirectoryForestName,
                ucmaActiveDirectoryServerName,
                ucmaActiveDirectoryUseDefaultPort,
                ucmaActiveDirectoryPort,
                ucmaActiveDirectoryUseDefaultNamingContext,
                ucmaActiveDirectoryNamingContext,
                ucmaActiveDirectorySearchFilter,
                ucmaActiveDirectoryDefaultDomain,
                ucmaActiveDirectoryGroupMembershipsEnabled,
                ucmaActiveDirectoryGroupMembershipsName,
                ucmaLocalPreferencesRepository,
                ucmaLocalServerHostname,
                ucmaConnectorEnabled,
                ucmaConnectorEnableEncryption,
                ucmaSipAuthenticationProtocol,
                ucmaGroupChatLoggingEnabled);

            return result;
        }

        /// <summary>
        /// Loads the mobile hostname, the security, port and certificate keys for its three
        /// services, plus platform, push, pooling, session expiry and policy keys.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var hostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", 
                v => v, () => null);

            var socketServerSecure = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.enabled",
                v => (bool?)bool.Parse(v), () => null);

            var identificationServiceSecure = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.enabled",
                v => (bool?)bool.Parse(v), () => null);

            var sessionServiceSecure = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.enabled",
                v => (bool?)bool.Parse(v), () => null);

            // Each of the three mobile services has its own thumbprint key. Each builds criteria
            // against the LocalMachine My store.
            var socketServerCertificateThumbprintCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var identificationServiceCertificateThumbprintCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var sessionServiceCertificateThumbprintCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var overrideConfiguration = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration",
                v => (bool?)bool.Parse(v), () => null);

            bool? longPollingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.longpollingenabled",
                v => (bool?)bool.Parse(v), () => null);

            var socketServerPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port",
                v => (int?)int.Parse(v), () => null);

            var proxyFileServerBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", 
                v => v, () => null);

            var identificationServicePort = this.GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port",
                v => (int?)int.Parse(v), () => null);

            var sessionServicePort = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port",
                v => (int?)int.Parse(v), () => null);

            // Each item returned by ParseAsCollection is parsed as a MobileChatPlatformIdentifier,
            // ignoring case. One unknown item fails the whole key as BadFormat instead of being
            // skipped. A missing key gives a null list, not an empty one.
            var platforms = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms",
                v => StagingConfigurationValueParserSerializer.ParseAsCollection(v)
                .Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, ignoreCase: true))
                .ToList(),
                () => null);

            var apnsCertificateRevocationCheckDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificaterevocationcheckdisabled",
                v => (bool?)bool.Parse(v), () => null);

            var apnsCertificateThumbprintCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname",
                v => v, () => null);

            var apnsPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.port",
                v => (int?)int.Parse(v), () => null);

            var fcmUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.fcm.url",
                v => v, () => null);

            var poolingEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled",
                v => (bool?)bool.Parse(v), () => null);
            var poolingConnectionString = this.GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring",
                v => v, () => null);

            var sessionExpirationEnabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled",
                v => (bool?)bool.Parse(v), () => null);
            var sessionExpirationTimeoutIntervalSeconds = this.GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds",
                v => (int?)int.Parse(v), () => null);

            // This key and the two policy keys after it default to true, not null. Outside Default
            // mode, a missing policy key therefore yields true for these disable flags.
            var copyPasteDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled",
                v => (bool?)bool.Parse(v), () => true);

            var notificationConversationInformationDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationconversationinformationdisabled",
                v => (bool?)bool.Parse(v), () => true);

            var notificationMessagePreviewDisabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled",
                v => (bool?)bool.Parse(v), () => true);

            // notificationMessagePreviewDisabled is passed before
            // notificationConversationInformationDisabled, the reverse of the order they were
            // read. The arguments are positional, so this order must match the constructor's
            // parameters.
            var result = new MobileChatFeatureConfiguration(
                hostname, 
                socketServerPort, 
                proxyFileServerBaseUrl,
                identificationServicePort,
                sessionServicePort, 
                socketServerSecure, 
                socketServerCertificateThumbprintCriteria, 
                identificationServiceSecure, 
                identificationServiceCertificateThumbprintCriteria, 
                overrideConfiguration, 
                sessionServiceSecure, 
                sessionServiceCertificateThumbprintCriteria, 
                platforms,
                apnsCertificateThumbprintCriteria, 
                apnsHostname, 
                apnsPort, 
                apnsCertificateRevocationCheckDisabled, 
                longPollingEnabled, 
                fcmUrl, 
                poolingEnabled, 
                poolingConnectionString,
                sessionExpirationEnabled,
                sessionExpirationTimeoutIntervalSeconds,
                copyPasteDisabled,
                notificationMessagePreviewDisabled,
                notificationConversationInformationDisabled);
            return result;
        }        

        /// <summary>
        /// Both add-in keys default to null. The URL rewrite rules go through ParseAsDictionary,
        /// and any failure there becomes BadFormat.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var addInsEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled",
                v => (bool?)bool.Parse(v), () => null);

            var addInsUrlRewriterules = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            var result = new AddInsConfiguration(addInsEnabled, addInsUrlRewriterules);

            return result;
        }

        /// <summary>
        /// Draws mostly on gcwa keys but also on global ones. The long-poll timeout, the session
        /// timeout and the private API service keys all feed this section.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod",
                v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, ignoreCase: true), () => null);

            var groupSizePresenceThreshold = this.GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold",
                v => (int?)int.Parse(v), () => null);

            var exampleUser = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername",
                v => v, () => null);

            var saveUserPreferenceInterval = this.GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds",
                v => (int?)int.Parse(v), () => null);

            // This value comes from a global.session key rather than a gcwa one, even though it
            // ends up in the web client configuration.
            var webClientGetUpdatesTimeout = this.GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds",
                v => (int?)int.Parse(v), () => null);

            var defaultUser = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername",
                v => v, () => null);

            var useSso = this.GetSettingsValue(stagingConfigFileReader, "gcwa.usesso",
                v => (bool?)bool.Parse(v), () => null);

            var helpUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl",
                v => v, () => null);

            var homeUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl",
                v => v, () => null);

            var productDisplayName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname",
                v => v, () => null);

            var platformDisplayName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname",
                v => v, () => null);

            // The private API keys supply the feedback service values: its https flag, port and
            // certificate criteria.
            var feedbackServiceSecure = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https",
                v => (bool?)bool.Parse(v), () => null);

            var feedbackServicePort = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port",
                v => (int?)int.Parse(v), () => null);

            var feedbackServiceCertificateThumbprintCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var enableThreading = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading",
                v => (bool?)bool.Parse(v), () => null);

            var enableProfilePictures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures",
                v => (bool?)bool.Parse(v), () => null);

            var enableVersionSwitching = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching",
                v => (bool?)bool.Parse(v), () => null);

            var sessionTimeout = this.GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds",
                v => (int?)int.Parse(v), () => null);

            var welcomeMessageText = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext",
                v => v, () => null);

            var welcomeMessageUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink",
                v => v, () => null);

            // Unlike every other enum key in this file, theme and view are parsed with ignoreCase
            // false. A value that differs from a member name only in letter case fails as
            // BadFormat.
            var theme = this.GetSettingsValue(stagingConfigFileReader, "gcwa.theme",
                v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => null);

            var view = this.GetSettingsValue(stagingConfigFileReader, "gcwa.view",
                v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => null);

            var logoutWhenIdle = this.GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle",
                v => (bool?)bool.Parse(v), () => null);

            var idleTimeout = this.GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout",
                v => (int?)int.Parse(v), () => null);

            // Twenty-four values are passed by position, so a new web client key has to be added
            // both to the reads above and at the matching place in this call.
            var result = new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshold,
                exampleUser,
                saveUserPreferenceInterval,
                webClientGetUpdatesTimeout,
                defaultUser,
                useSso,
                helpUrl,
                homeUrl,
                productDisplayName,
                platformDisplayName,
                feedbackServiceSecure,
                feedbackServicePort,
                feedbackServiceCertificateThumbprintCriteria,
                enableThreading,
                enableProfilePictures,
                enableVersionSwitching,
                sessionTimeout,
                welcomeMessageText,
                welcomeMessageUrl,
                theme,
                view,
                logoutWhenIdle,
                idleTimeout);

            return result;
        }
    }
}
