using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V215.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V215
{
    /// <summary>
    /// Implementation of <see cref="IReader{TDataStore, TData}"/> which reads configuration v2.15.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        #region Member Variables

        /// <summary>
        /// The operation that is performed when reading configuration.
        /// </summary>
        private const string OperationName = "Read configuration v2.15";

        /// <summary>
        /// Gets the operation that is performed when reading.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// Gets the state that represents that the configuration can be read via this reader.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);


        /// <summary>
        /// Stores the configuration file reader that will be used to read files.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// Stores the method of reading the configuration file from disk.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Stores the path of the staging configuration file.
        /// </summary>
        private readonly string stagingConfigFilePath;

        #endregion


        #region Constructors

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// The configuration file reader that wraps the <c>*.da-config</c> file and supports retrieving values.
        /// </param>
        /// <param name="configurationReadMode">
        /// The method of reading the configuration file from disk.
        /// </param>
        /// <param name="stagingConfigFilePath">
        /// The name of the staging <c>*.da-config</c> file.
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
        /// The configuration file reader that wraps the <c>*.da-config</c> file and supports retrieving values.
        /// </param>
        /// <param name="configurationReadMode">
        /// The method of reading the configuration file from disk.
        /// </param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        #endregion


        #region IReader<IConfigurationEnvironment, ConfigurationBundle> Implementation

        /// <summary>
        /// Determines if the reader can read the provided data store.
        /// </summary>
        /// <param name="environment">
        /// The environment to determine if this reader can read.
        /// </param>
        /// <returns>
        /// The state to indicate where or not the environment can be read by this reader.
        /// </returns>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // attempt to find configuration file
            return Task.FromResult(this.CanRead(environment));
        }

        /// <summary>
        /// Reads the configuration from file and returns an in memory representation of the configuration.
        /// </summary>
        /// <param name="environment">
        /// The environment to read.
        /// </param>
        /// <returns>
        /// The in memory representation of the configuration.
        /// </returns>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // check that the environment can be read
            var readCheck = this.CanRead(environment);
            if (!readCheck.IsReadable)
            {
                var message = "The environment cannot be read by this reader due to '" + string.Join(",", readCheck.RejectedOperations) + "'";
                // This is thrown outside the try block, so callers get an ArgumentException here,
                // not a DataReadException.
                throw new ArgumentException(message);
            }

            // load configuration files
            try
            {
                // list final location configuration file
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "2.15", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, so every later
                // GetSettingValue call must work from whatever the reader took in here, not from
                // the open file.
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }

                // load configuration settings
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                // The sections load one after another, and the first key that fails aborts the
                // whole read. No partial bundle is ever returned.
                var foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mindAlignAdaptorConfiguration = this.LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                var addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

                // combine settings as a full configuration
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
                    ReadOperationDescription
                ));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Failures that already carry a reason, such as MissingData from GetSettingsValue,
                // pass through unchanged so the catch below cannot turn them into BadFormat.
                throw;
            }
            catch (Exception exception)
            {
                // Every other exception from opening, wrapping or loading is reported as
                // BadFormat, with the original kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        #endregion


        #region Object Overriden for ConfigurationReader

        /// <summary>
        /// Returns the string representation of the object.
        /// </summary>
        /// <returns>
        /// The string representation of the object.
        /// </returns>
        public override string ToString()
        {
            // This text is fixed; it holds the version string and no instance state.
            return "[Configuration Reader: Version='2.15']";
        }

        #endregion


        #region Methods

        /// <summary>
        /// Retrieves the <see cref="TransportType"/> for the security disabled settings.
        /// </summary>
        /// <param name="securityDisabled">
        /// The setting controlling the mode of transport security.
        /// </param>
        /// <returns>
        /// The transport type as based on the settings.
        /// </returns>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            // A null value gives null (not set). A value of true maps to Tcp and false maps to
            // Tls. For example, "security.disabled=false" yields Tls.
            return
                !securityDisabled.HasValue ? null :
                (TransportType?)(securityDisabled.Value ? TransportType.Tcp : TransportType.Tls);
        }

        /// <summary>
        /// Determines if the environment can be read by this reader.
        /// </summary>
        /// <param name="environment">
        /// The environment to determine if can be read.
        /// </param>
        /// <returns>
        /// The status which describes if the <paramref name="environment"/> can be read.
        /// </returns>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // check that staging configuration file exists
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                var message = "Determined that environment cannot be read as no staging configuration file exists at '" +
                    PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                // A missing file produces a rejection status instead of an exception, so callers
                // can try other readers.
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // check that staging configuration file can be read
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the file is neither opened nor version-checked here, so a file
                // of another version is reported as readable. Any problem only shows up later,
                // when ReadAsync fails on a missing or unparsable key.
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader stagingConfigFileReader;

            try
            {
                using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                var message = "Determined that environment cannot be read as the configuration file at '" +
                    PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                // Only DataReadException is turned into a rejection. Other exceptions from opening
                // the file propagate out of CanRead and out of IsReadableAsync.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, exception));
            }

            // check that staging version of configuration file is supported
            var stagingConfigVersion = stagingConfigFileReader.GetVersion();
            // An ordinal, exact match is required. For example, "2.15.0", " 2.15" and "2.15 " are
            // all rejected.
            if (!string.Equals(stagingConfigVersion, "2.15", StringComparison.Ordinal))
            {
                var message = "Determined that environment cannot be read as the staging file configuration version '" +
                    (string.IsNullOrEmpty(stagingConfigVersion) ? "<empty>" : stagingConfigVersion) +
                    "' does not match '2.15'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // otherwise is readable
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "2.15");
            // The same shared status instance is returned for every readable environment.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Retrieves a setting value from the settings file or staging configuration file, and performs any
        /// necessary conversions.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the value.
        /// </typeparam>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <param name="settingsKey">
        /// The key that the setting value was read from.
        /// </param>
        /// <param name="conversionFunc">
        /// The function used to convert the raw string value into the target data type.
        /// </param>
        /// <param name="defaultFunc">
        /// The function used to determine the default data value if the setting doesn't exist
        /// and <see cref="ConfigurationReadMode.Upgrade"/> is being used to read the file.
        /// </param>
        /// <returns>
        /// The value of the setting.
        /// </returns>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // load raw value from settings
            string value;
            try
            {
                // Only the missing-key case is recovered below. Any other DataReadException from
                // the file reader is rethrown as is.
                value = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // Missing keys fall back to defaultFunc in any mode other than Default. In Default
                // mode a missing key throws with MissingData and stops the whole read.
                if (this.configurationReadMode != ConfigurationReadMode.Default && exception.FailureReason == ReadConfigurationFailureReason.MissingData)
                {
                    var defaultValue = defaultFunc();
                    // A defaulted key is logged at Error level even though the read goes on. The
                    // default is shown as "<null>" when it is null.
                    Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                    return defaultValue;
                }
                throw;
            }

            // convert the value
            try
            {
                // Conversions such as int.Parse and bool.Parse throw on null, empty or
                // out-of-range text. For example, "70000" fits an int, but "3000000000" overflows
                // and fails as BadFormat.
                var convertedValue = conversionFunc(value);
                Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
                return convertedValue;
            }
            catch (Exception exception)
            {
                // Any conversion failure is reported as BadFormat, and the raw value and key are
                // included in the message.
                throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + value + "' for configuration key '" + settingsKey +
                    "' from settings. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Loads the MindAlign settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for MindAlign connector.
        /// </returns>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var loginServerHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", v => v, () => null);
            var loginServerPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", v => (int?)int.Parse(v), () => null);
            var serverHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", v => v, () => null);
            var serverPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", v => (int?)int.Parse(v), () => null);
            var tomcatHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", v => v, () => null);
            var tomcatPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", v => (int?)int.Parse(v), () => null);
            var tomcatUseHttps = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", v => (bool?)bool.Parse(v), () => null);
            var useWebService = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", v => (bool?)bool.Parse(v), () => null);
            var domain = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", v => v, () => null);
            var tokenLifetimeMinutes = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", v => (int?)int.Parse(v), () => null);
            var tokenGeneratingUsername = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", v => v, () => null);
            var tokenGeneratingPassword = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", v => v, () => null);
            var issuer = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", v => v, () => null);
            var serverPrivateKey = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", v => v, () => null);
            var preferencesDatabaseConnectionString = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", v => v, () => null);

            // combine values as a unit
            var configuration = new MindAlignAdaptorConfiguration(
                loginServerHost, loginServerPort,
                serverHost, serverPort,
                tomcatHost, tomcatPort, tomcatUseHttps,
                useWebService,
                domain,
                tokenLifetimeMinutes, tokenGeneratingUsername, tokenGeneratingPassword, issuer, serverPrivateKey,
                preferencesDatabaseConnectionString);

            return configuration;
        }

        /// <summary>
        /// Loads the Foundation API feature settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for the Foundation API feature.
        /// </returns>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var superUser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum.Parse also accepts numeric text, so a number is taken as the underlying enum
            // value even when no named member has that value.
            var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode",
                v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, ignoreCase: true), () => default(FoundationApiAuthenticationMethod?));
            var port = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => (int?)int.Parse(v), () => null);
            // The thumbprint is kept as a search for a certificate in the local machine's personal
            // store. No certificate is looked up while reading.
            var certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var useHttps = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => (bool?)bool.Parse(v), () => null);
            string encryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            // combine values as a unit
            var configuration = new FoundationApiFeatureConfiguration(superUser, authenticationMethod, port, certificateSearchCriteria, useHttps, encryptionKey);
            return configuration;
        }

        /// <summary>
        /// Loads the general settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The general settings.
        /// </returns>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var logFileLocation = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            var logLevel = this.GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, ignoreCase: true), () => default(LoggingLevel?));
            var adaptor = this.GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", v => (AdaptorType?)Enum.Parse(typeof(AdaptorType), v, ignoreCase: true), () => default(AdaptorType?));
            var port = this.GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => (int?)int.Parse(v), () => null);
            var composingStateEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => (bool?)bool.Parse(v), () => null);
            var disableIm = this.GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => (bool?)bool.Parse(v), () => null);
            var maxConcurrentDownloadsPerUser = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => (int?)int.Parse(v), () => null);
            var maxConcurrentUploadsPerUser = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => (int?)int.Parse(v), () => null);
            var maxMessageLength = this.GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => (int?)int.Parse(v), () => null);
            var maxStoryLength = this.GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => (int?)int.Parse(v), () => null);
            var maxFileTransferSizeInKb = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => (int?)int.Parse(v), () => null);

            // combine values as a unit
            var configuration = new GeneralConfiguration(
                logLevel, logFileLocation, adaptor, port,
                maxConcurrentDownloadsPerUser, maxConcurrentUploadsPerUser, maxFileTransferSizeInKb, disableIm, composingStateEnabled, maxMessageLength, maxStoryLength);
            return configuration;
        }

        /// <summary>
        /// Loads the UCMA settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for UCMA connector.
        /// </returns>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => (bool?)bool.Parse(v), () => null);
            var applicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            var serverVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, ignoreCase: true), () => null);
            var serverName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            var serverPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => (int?)int.Parse(v), () => null);
            var listenPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => (int?)int.Parse(v), () => null);
            var certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var groupChatAutoProvision = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => (bool?)bool.Parse(v), () => null);
            var lookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);
            var activeDirectoryAutoDiscover = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => (bool?)bool.Parse(v), () => null);
            var activeDirectoryForestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            var activeDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            var activeDirectoryUseDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => (bool?)bool.Parse(v), () => null);
            var activeDirectoryPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => (int?)int.Parse(v), () => null);
            var activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => (bool?)bool.Parse(v), () => null);
            var activeDirectoryNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            var activeDirectoryUseMultipleForests = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", v => (bool?)bool.Parse(v), () => null);
            var activeDirectorySearchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // This is the only setting here whose default is an empty string rather than null.
            var activeDirectoryDefaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
            var preferencesDatabaseConnectionString = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);
            var groupChatLoggingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => (bool?)bool.Parse(v), () => null);
            var debugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => (bool?)bool.Parse(v), () => null);
            var transport = GetTransportType(GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => (bool?)bool.Parse(v), () => null));
            var sipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, ignoreCase: true), () => null);

            // combine values as a unit
            var configuration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled, applicationId,
                serverVersion, serverName, serverPort, listenPort,
                certificateSearchCriteria,
                groupChatAutoProvision, lookupServerAddress,
                activeDirectoryAutoDiscover, activeDirectoryForestName, activeDirectoryServerName, activeDirectoryUseDefaultPort, activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext, activeDirectoryNamingContext, activeDirectoryUseMultipleForests, activeDirectorySearchFilter, activeDirectoryDefaultDomain,
                preferencesDatabaseConnectionString, debugEnabled, transport, sipAuthenticationProtocol, groupChatLoggingEnabled);

            return configuration;
        }

        /// <summary>
        /// Loads the Mobile chat feature settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for the Mobile chat feature.
        /// </returns>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var hostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            var socketserverport = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => (int?)int.Parse(v), () => null);
            var proxychallengeresponseurl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null);
            var proxyfileserverbaseurl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            var directwebserviceport = this.GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => (int?)int.Parse(v), () => null);
            var directfileserverport = this.GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => (int?)int.Parse(v), () => null);
            var directsecurityenabled = this.GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => (bool?)bool.Parse(v), () => null);
            var directcertificatesearchcriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var bbmdsurl = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => null);
            var bbpushport = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => (int?)int.Parse(v), () => null);
            var bb10mdsurl = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);
            // This port is kept as raw text, with no number check, unlike the other push port.
            var bb10pushport = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", v => v, () => null);
            var ldappath = this.GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => null);
            // Every entry in the collection must name a MobileChatPlatformIdentifier, ignoring
            // case. A single unknown entry fails the whole key as BadFormat.
            var platforms = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, ignoreCase: true)).ToList(), () => null);
            var applepushnotificationservicecertificatesearchcriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var apnshostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apnsport = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => (int?)int.Parse(v), () => null);

            // deprecated settings
            var bbpushmode = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, ignoreCase: true), () => BlackBerryPushConnectionType.Bes);
            var bb10pushmode = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, ignoreCase: true), () => BlackBerryPushConnectionType.Bes);

            // combine values as a unit
            var configuration = new MobileChatFeatureConfiguration(hostname, socketserverport, proxychallengeresponseurl, proxyfileserverbaseurl, directwebserviceport, directfileserverport, directsecurityenabled, directcertificatesearchcriteria, bbmdsurl, bbpushport, bb10mdsurl, bb10pushport, ldappath, platforms, applepushnotificationservicecertificatesearchcriteria, apnshostname, apnsport, bbpushmode, bb10pushmode);
            return configuration;
        }

        /// <summary>
        /// Loads the SharePoint feature settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for the SharePoint feature.
        /// </returns>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var sharePointApiPort = this.GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => (int?)int.Parse(v), () => null);
            var certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            // The collection parser decides how the list is split. A missing key in a non-Default
            // mode gives null, not an empty list.
            var authorizedHosts = this.GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts",
                StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            // combine values as a unit
            var configuration = new SharePointFeatureConfiguration(sharePointApiPort, certificateSearchCriteria, authorizedHosts);
            return configuration;
        }

        /// <summary>
        /// Loads the add-ins feature settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for the add-ins.
        /// </returns>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var enabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => (bool?)bool.Parse(v), () => null);
            // The dictionary parser decides how the pairs are split. A missing key in a
            // non-Default mode gives null.
            var urlRewriteRules = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            // combine values as a unit
            return new AddInsConfiguration(enabled, urlRewriteRules);
        }

        /// <summary>
        /// Loads the web client settings from file.
        /// </summary>
        /// <param name="stagingConfigFileReader">
        /// The reader for the staging configuration file.
        /// </param>
        /// <returns>
        /// The configuration settings for web client feature.
        /// </returns>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // load settings values
            var authenticationmethod = this.GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, ignoreCase: true), () => null);
            var groupsizepresencethreshhold = this.GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => (int?)int.Parse(v), () => null);
            var exampleusername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            var saveprefsinterval = this.GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => (int?)int.Parse(v), () => null);
            var refreshinterval = this.GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => (int?)int.Parse(v), () => null);
            var defaultusername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            var usesso = this.GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => (bool?)bool.Parse(v), () => null);
            var helpurl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            var homeurl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            var productname = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            var platformname = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            var privateapihttps = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => (bool?)bool.Parse(v), () => null);
            var privateapiport = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => (int?)int.Parse(v), () => null);
            var privateapicertificatesearchcriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint",
                v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            var loadthreadresources = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => (bool?)bool.Parse(v), () => null);
            var enableprofilepictures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => (bool?)bool.Parse(v), () => null);
            var enableversionswitching = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => (bool?)bool.Parse(v), () => null);
            var sessionexpiryperiod = this.GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => (int?)int.Parse(v), () => null);
            var welcomemessagetext = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            var welcomemessagelink = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // Unlike the other enum settings, the theme and view parse case-sensitively. For
            // example, a value that differs only in letter case fails as BadFormat.
            var theme = this.GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, ignoreCase: false), () => null);
            var view = this.GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, ignoreCase: false), () => null);
            var logoutwhenidle = this.GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => (bool?)(bool.Parse(v)), () => null);
            var idletimeout = this.GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => (int?)int.Parse(v), () => null);

            // combine values as a unit
            var configuration = new WebClientFeatureConfiguration(
                authenticationmethod, groupsizepresencethreshhold, exampleusername, saveprefsinterval, refreshinterval, defaultusername, usesso,
                helpurl, homeurl, productname, platformname,
                privateapihttps, privateapiport, privateapicertificatesearchcriteria,
                loadthreadresources, enableprofilepictures, enableversionswitching, sessionexpiryperiod, welcomemessagetext, welcomemessagelink,
                theme, view, logoutwhenidle, idletimeout);
            return configuration;
        }

        #endregion
    }
}
