/*
 * Builds a ConfigurationBundle from a staging configuration file written in the '3.0' format,
 * checking first that the file can be read and then loading eight configuration sections from it.
 * CanRead decides readability. Both IsReadableAsync and ReadAsync call it, so ReadAsync checks
 * again rather than trusting an earlier readability result. ReadAsync opens the file through the
 * environment and gets an IStagingConfigFileReader from the factory. It then runs one loader per
 * section, and each loader pulls typed values through GetSettingsValue. The ConfigurationReadMode
 * stored at construction decides two things: whether CanRead opens the file to compare versions,
 * and whether a missing key fails the read or falls back to a default.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V30.Model;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V30
{
    /// <summary>
    /// Reads configuration for the '3.0' version format.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// Static readonly fields are initialized in textual order, so this must stay above
        /// SuccessfulReadableState, which captures it. OperationName is a const and is inlined, so
        /// its position below does not matter.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A shared, reusable "readable" status returned by every successful CanRead path, so no
        /// new status is allocated per check.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
        private const string OperationName = "Read configuration v3.0";
        /// <summary>
        /// Compared ordinally and case-sensitively with the version reported by the file in
        /// non-default read modes; also used in log and rejection messages and in ToString.
        /// </summary>
        private const string ConfigurationVersion = "3.0";
        /// <summary>
        /// Turns an open stream into the IStagingConfigFileReader that every loader queries; it is
        /// called once per CanRead in non-default modes and once per ReadAsync.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default mode skips the version check in CanRead and makes any missing key fatal in
        /// GetSettingsValue; any other mode checks the version and substitutes per-key defaults for
        /// missing keys.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Passed unchanged to the environment's FileExists and OpenFileForReading, and resolved to
        /// an absolute form only for log and rejection messages.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Stores its arguments without validation; a null factory or path would surface only when
        /// CanRead or ReadAsync first uses them.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses the relative path "staging.config", so how it resolves depends on the environment's
        /// file access and, for the verbose log line, on the process's current directory.
        /// </summary>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

		/// <summary>
        /// Checks whether the configuration can be read from the given environment.
        /// </summary>
        /// <param name="environment">The environment to read from.</param>
        /// <returns>A value indicating whether the configuration can be read from the given environment.</returns>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // The method is not async, so an exception escaping CanRead (anything other than the
            // DataReadException it catches) is thrown directly to the caller instead of being
            // stored in the returned task.
            return Task.FromResult(CanRead(environment));
        }

        /// <summary>
        /// Reads configuration from the given environment.
        /// </summary>
        /// <param name="environment">The environment to read from.</param>
        /// <returns>The read configuration.</returns>
        /// <exception cref="T:System.ArgumentException">Thrown when the <paramref name="environment"/> cannot be read from as determined by the <see cref="M:CaldaVex.Core.Common.Data.IReader`2.IsReadableAsync(`1)"/> method.</exception>
        /// <exception cref="T:CaldaVex.Core.Common.Data.DataReadException`1">Thrown when an error occurs when reading.</exception>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // Readability is re-evaluated here. In non-default modes this opens and parses the
            // file once inside CanRead and again below, so the version check and the loaded values
            // come from two separate reads.
            ReadableStatus readableState = CanRead(environment);
            if (!readableState.IsReadable)
            {
                // Every rejection the status carries is joined with commas into the message,
                // relying on each rejection's string form.
                string message = $"The environment cannot be read by this reader due to '{string.Join(",", readableState.RejectedOperations)}'";
                // Thrown before the try block, so callers see a plain ArgumentException rather
                // than a DataReadException with BadFormat.
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory; the result is used only for this log line, not for opening the file.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", ConfigurationVersion, Path.GetFullPath(this.stagingConfigFilePath));
                IStagingConfigFileReader configFileReader;
                // The stream is disposed when this using block ends, before any loader runs. The
                // reader the factory returns must therefore not depend on the stream after
                // GetStagingConfigFileReader returns.
                using (Stream configFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
                }

                // Sections load in this fixed order, and the first key that is missing (in Default
                // mode) or unparsable throws, so later sections are never read and no partial
                // bundle is returned.
                GeneralConfiguration generalConfiguration = this.LoadGeneralConfiguration(configFileReader);
                FoundationApiFeatureConfiguration foundationApiFeatureConfiguration = this.LoadFoundationApiFeatureConfiguration(configFileReader);
	            UcmaAdaptorConfiguration ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(configFileReader);
	            MindAlignAdaptorConfiguration mindAlignAdaptorConfiguration = this.LoadMindAlignAdaptorConfiguration(configFileReader);
	            MobileChatFeatureConfiguration mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(configFileReader);
	            SharePointFeatureConfiguration sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(configFileReader);
	            WebClientFeatureConfiguration webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(configFileReader);
	            AddInsConfiguration addInsConfiguration = this.LoadAddInsConfiguration(configFileReader);

                // Arguments are positional and match the bundle's constructor order, which puts
                // the foundation API section before the general one, unlike the load order above.
                var configuration = new ConfigurationBundle(
                    foundationApiFeatureConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
		            mindAlignAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    sharePointFeatureConfiguration,
                    webClientFeatureConfiguration,
                    addInsConfiguration);

                // The same static ReadOperationDescription is attached to every successful result.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configuration, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrown unchanged so a reason set further down, such as MissingData from a
                // Default-mode read in GetSettingsValue, is not overwritten by the BadFormat
                // wrapper below.
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, including an I/O failure while opening the file or an
                // exception from the factory, is reported with the BadFormat reason and kept as
                // the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Shown in logs and diagnostics; with the current constant it yields "[Configuration
        /// Reader: Version='3.0']".
        /// </summary>
        public override string ToString()
        {
            return $"[Configuration Reader: Version='{ConfigurationVersion}']";
        }

        /// <summary>
        /// Maps the optional "security disabled" debug flag to a transport: true gives Tcp, false
        /// gives Tls, and an absent value (null) gives null, leaving the choice to whatever
        /// consumes the configuration.
        /// </summary>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            return !securityDisabled.HasValue
                ? (TransportType?)null
                : securityDisabled.Value
                    ? TransportType.Tcp
                    : TransportType.Tls;
        }

        /// <summary>
        /// Decides which keys GetSettingsValue hides in its verbose log. A key is hidden if it
        /// contains "password" or "connectionstring" anywhere, or ends in "key", all
        /// case-insensitively. For example, "connector.ma.sso.tokengeneratingpassword" and
        /// "foundationapi.authentication.encryptionkey" are hidden, while
        /// "connector.ma.sso.tokengeneratingusername" is logged.
        /// </summary>
        private static bool IsSensitiveKey(string settingsKey)
        {
            return settingsKey.IndexOf("password", StringComparison.OrdinalIgnoreCase) >= 0
                || settingsKey.IndexOf("connectionstring", StringComparison.OrdinalIgnoreCase) >= 0
                || settingsKey.EndsWith("key", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a rejection status instead of throwing for a missing file, an open failure
        /// reported as DataReadException, or a version mismatch; any other exception from opening
        /// the file propagates to the caller.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // The existence check runs in every mode, so even Default mode rejects an environment
            // with no staging file.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                string message = $"Determined that environment cannot be read for version '{ConfigurationVersion}' as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            // Default mode accepts any existing file without opening it, so a file in another
            // format version is only discovered when ReadAsync's loaders fail to read or parse its
            // keys.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            IStagingConfigFileReader configFileReader;
            try
            {
                // The stream is disposed right after the factory call, as in ReadAsync; only
                // GetVersion is used afterwards.
                using (Stream configFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // The caught exception is kept inside the rejection so callers can inspect why the
                // file could not be opened.
                string message = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, e));
            }
            
            // GetVersion's result may be null or empty; either mismatches "3.0" and is shown as
            // "<empty>" in the message.
            string version = configFileReader.GetVersion();
            // Exact ordinal match: "3.0" passes, while "3.00" or "3.0 " are rejected.
            if (!string.Equals(version, ConfigurationVersion, StringComparison.Ordinal))
            {
                string message = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match '{ConfigurationVersion}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
            }

            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", ConfigurationVersion);
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Reads the MindAlign adaptor settings under "connector.ma.". String keys pass the raw
        /// text through (v =&gt; v), and every key falls back to null when missing in a non-default
        /// mode.
        /// </summary>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string loginServerHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", v => v, () => null);
            // int.Parse uses the current culture and rejects empty or non-numeric text; for
            // example, "8443" becomes 8443, while "" makes GetSettingsValue throw with BadFormat.
            int? loginServerPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", v => int.Parse(v), () => (int?)null);
            string serverHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", v => v, () => null);
            int? serverPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", v => int.Parse(v), () => (int?)null);
            string tomcatHost = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", v => v, () => null);
            int? tomcatPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", v => int.Parse(v), () => (int?)null);
            // bool.Parse accepts "true" or "false" in any letter case, with surrounding whitespace
            // ignored; text such as "1" or "yes" fails and is reported as BadFormat.
            bool? tomcatUseHTTPS = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", v => bool.Parse(v), () => (bool?)null);
            bool? useWebService = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", v => bool.Parse(v), () => (bool?)null);
            string domain = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", v => v, () => null);
            int? tokenLifetimeMinutes = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", v => int.Parse(v), () => (int?)null);
            string ssoTokenGeneratingUsername = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", v => v, () => null);
            // The key contains "password", so IsSensitiveKey hides both its raw and parsed value
            // in the verbose log.
            string ssoTokenGeneratingPassword = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", v => v, () => null);
	        string sslIssuer = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", v => v, () => null);
	        // The key ends in "key", so its value is hidden in the verbose log as well.
	        string sslServerPrivateKey = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", v => v, () => null);

		    // The key contains "connectionstring", so this value is also hidden in the verbose
		    // log.
		    string customPreferencesDatabaseConnectionString = this.GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", v => v, () => null);

            // Many arguments share the types string and int?, so a reordering here would still
            // compile; the order must follow MindAlignAdaptorConfiguration's constructor.
            var mindAlignAdaptorConfiguration = new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                serverHost,
                serverPort,
                tomcatHost,
                tomcatPort,
                tomcatUseHTTPS,
                useWebService,
                domain,
                tokenLifetimeMinutes,
                ssoTokenGeneratingUsername,
                ssoTokenGeneratingPassword,
		        sslIssuer,
		        sslServerPrivateKey,
                customPreferencesDatabaseConnectionString);

            return mindAlignAdaptorConfiguration;
        }

        /// <summary>
        /// Reads the foundation API service settings under the "foundationapi." prefix.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string superuser = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", s => s, () => null);
            // Enum.Parse with ignoreCase true matches member names in any letter case. As is
            // standard for Enum.Parse, it also accepts a numeric string even when no member has
            // that value.
            FoundationApiAuthenticationMethod? authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", s => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), s, true), () => (FoundationApiAuthenticationMethod?)null);
            int? port = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", s => int.Parse(s), () => (int?)null);
            // A present thumbprint becomes search criteria for the local machine's "My"
            // certificate store, matched by thumbprint. The criteria object is built only when the
            // key exists, and null is the missing-key fallback.
            CertificateSearchCriteria certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            bool? useHttps = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => bool.Parse(v), () => (bool?)null);
            // Ends in "key", so it is hidden in the verbose log.
            string encryptionKey = this.GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(
                superuser,
                authenticationMethod,
                port,
                certificateSearchCriteria,
                useHttps,
                encryptionKey);

            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Reads logging and global service and message settings, parsing enums case-insensitively
        /// and numbers with int.Parse.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string loggingFileLocation = this.GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            LoggingLevel? loggingLevel = this.GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => (LoggingLevel?)null);
            AdaptorType? adaptorType = this.GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", v => (AdaptorType)Enum.Parse(typeof(AdaptorType), v, true), () => (AdaptorType?)null);
            int? infoServicePort = this.GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => (int?)null);
            bool? enableComposingState = this.GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => (bool?)null);
            bool? disableIm = this.GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => (bool?)null);
            int? fileTransferDownloadMaxConcurrent = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => (int?)null);
            int? fileTransferUploadMaxConcurrent = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => (int?)null);
            int? messageMaximumLength = this.GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => (int?)null);
            int? storyMaximumLength = this.GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => (int?)null);
            // The key name states the unit as kilobytes; the number is passed on as read, with no
            // conversion.
            int? fileTransferUploadMaxSizeKb = this.GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => (int?)null);

            // The argument order differs from the read order above: level before file location,
            // the file transfer limits before the IM flags, and disableIm before
            // enableComposingState. It must follow GeneralConfiguration's constructor.
            var generalConfiguration = new GeneralConfiguration(
                loggingLevel,
                loggingFileLocation,
                adaptorType,
                infoServicePort,
                fileTransferDownloadMaxConcurrent,
                fileTransferUploadMaxConcurrent,
                fileTransferUploadMaxSizeKb,
                disableIm,
                enableComposingState,
                messageMaximumLength,
                storyMaximumLength);

            return generalConfiguration;
        }

        /// <summary>
        /// Reads the UCMA adaptor settings, including certificate, group chat, Active Directory and
        /// debug keys.
        /// </summary>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? autoProvisioningEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => (bool?)null);
            string autoProvisioningApplicationId = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => null);
            UcmaServerVersion? ucmaServerVersion = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true), () => (UcmaServerVersion?)null);
            string ucmaServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => null);
            int? ucmaServerPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => (int?)null);
            int? ucmaListenPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => (int?)null);
            // Same local-machine "My" store thumbprint lookup as the other certificate settings;
            // null when the key is missing in a non-default mode.
            CertificateSearchCriteria certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            bool? groupChatAutoProvision = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => (bool?)null);
            string groupChatLookupServerAddress = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => null);
            bool? activeDirectoryAutoDiscover = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => (bool?)null);
            string activeDirectoryForestName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => null);
            string activeDirectoryServerName = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => null);
            bool? activeDirectoryUseDefaultPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => (bool?)null);
            int? activeDirectoryPort = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => (int?)null);
            bool? activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => (bool?)null);
            string activeDirectoryNamingContext = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => null);
            bool? activeDirectoryUseMultipleForests = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", v => bool.Parse(v), () => (bool?)null);
            string activeDirectorySearchFilter = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => null);
            // Unlike the other string settings here, a missing key in non-default mode yields
            // string.Empty rather than null.
            string activeDirectoryDefaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
            string localPreferencesRepository = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => null);
            bool? groupChatLoggingEnabled = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => bool.Parse(v), () => (bool?)null);
            bool? ucmaDebugEnabled = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => bool.Parse(v), () => (bool?)null);
            // The raw key is a boolean "security disabled" flag that GetTransportType turns into a
            // transport. For example, "true" gives Tcp and "false" gives Tls. A missing key in
            // non-default mode gives null, which GetTransportType passes through as null.
            TransportType? ucmaTransportType = GetTransportType(this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => bool.Parse(v), () => (bool?)null));
            SipAuthenticationProtocol? sipAuthenticationProtocol = this.GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => (SipAuthenticationProtocol?)null);

            // The argument order here differs from the read order: the debug and transport values
            // come before groupChatLoggingEnabled, which is read earlier. Arguments must follow
            // UcmaAdaptorConfiguration's constructor.
            var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                autoProvisioningApplicationId,
                ucmaServerVersion,
                ucmaServerName,
                ucmaServerPort,
                ucmaListenPort,
                certificateSearchCriteria,
                groupChatAutoProvision,
                groupChatLookupServerAddress,
                activeDirectoryAutoDiscover,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectoryUseMultipleForests,
                activeDirectorySearchFilter,
                activeDirectoryDefaultDomain,
                localPreferencesRepository,
                ucmaDebugEnabled,
                ucmaTransportType,
                sipAuthenticationProtocol,
                groupChatLoggingEnabled);

            return ucmaAdaptorConfiguration;
        }

        /// <summary>
        /// Reads the mobile chat settings: host and ports, proxy URLs, certificates, BlackBerry
        /// push settings, the platform list and APNs settings.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            string hostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            int? socketServerPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => int.Parse(v), () => (int?)null);
            string challengeResponseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null);
            string fileServerBaseUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            int? port = this.GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => int.Parse(v), () => (int?)null);
            int? fileServerPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => int.Parse(v), () => (int?)null);
            bool? useHttps = this.GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => bool.Parse(v), () => (bool?)null);
            CertificateSearchCriteria certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            string blackBerry7MdsUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => null);
            int? blackBerry7PushPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => int.Parse(v), () => (int?)null);
            // Unlike "mobile.bb.pushport" above, which is parsed with int.Parse, this push port is
            // kept as the raw string, so non-numeric text is not rejected here.
            string blackBerry10MdsUrl = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => null);
            string blackBerry10PushPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", v => v, () => null);
            string ldapPath = this.GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => null);
            // The value is split by ParseAsCollection, and each entry is parsed case-insensitively
            // into a platform identifier. One unparsable entry fails the whole key with BadFormat,
            // and a missing key in non-default mode gives null rather than an empty list.
            var platforms = this.GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);
            CertificateSearchCriteria apnsCertificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            string apnsHostname = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            int? apnsPort = this.GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => (int?)null);
            // This key and the next have a non-null fallback: a missing push mode in non-default
            // mode becomes BlackBerryPushConnectionType.Bes. The local is therefore the plain enum
            // type, not a nullable one.
            var blackBerry7PushMode = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);
            var blackBerry10PushMode = this.GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);

            // Positional arguments with repeated string, int? and certificate types; the order
            // must match MobileChatFeatureConfiguration's constructor.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                challengeResponseUrl,
                fileServerBaseUrl,
                port,
                fileServerPort,
                useHttps,
                certificateSearchCriteria,
                blackBerry7MdsUrl,
                blackBerry7PushPort,
                blackBerry10MdsUrl,
                blackBerry10PushPort,
                ldapPath,
                platforms,
                apnsCertificateSearchCriteria,
                apnsHostname,
                apnsPort,
                blackBerry7PushMode,
                blackBerry10PushMode);

            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Reads the port, certificate and authorized hosts used by the SharePoint feature, all
        /// stored under "global." keys.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            int? port = this.GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => int.Parse(v), () => (int?)null);
            CertificateSearchCriteria certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            // ParseAsCollection is passed as a method group, so the local's type is whatever that
            // method returns, and a missing key in non-default mode yields null.
            var authorizedHosts = this.GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => null);

            var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(
                port,
                certificateSearchCriteria,
                authorizedHosts);

            return sharePointFeatureConfiguration;
        }

        /// <summary>
        /// Reads whether add-ins are enabled and the add-in URL rewrite rules.
        /// </summary>
        private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            bool? enabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => bool.Parse(v), () => (bool?)null);
            // ParseAsDictionary is passed as a method group and turns the raw value into the rules
            // collection. Any exception it throws is reported by GetSettingsValue as BadFormat.
            var urlRewriterules = this.GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => null);

            var addInsConfiguration = new AddInsConfiguration(enabled, urlRewriterules);

            return addInsConfiguration;
        }

        /// <summary>
        /// Reads the web client settings from "gcwa." keys together with the session and private
        /// API keys under "global.".
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            WebAuthenticationMethod? authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => (WebAuthenticationMethod?)null);
            int? groupSizePresenceThreshold = this.GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => (int?)null);
            string exampleUserName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            int? savePreferencesIntervalSeconds = this.GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => (int?)null);
            int? sessionLongPollSeconds = this.GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => (int?)null);
            string defaultUserName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            bool? useSso = this.GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => (bool?)null);
            string helpUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            string homeUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            string productName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            string platformName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            bool? useHttps = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => (bool?)null);
            int? port = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => (int?)null);
            CertificateSearchCriteria certificateSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, System.Security.Cryptography.X509Certificates.X509FindType.FindByThumbprint, System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine, System.Security.Cryptography.X509Certificates.StoreName.My), () => null);
            bool? enableThreading = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => (bool?)null);
            bool? useProfilePictures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => (bool?)null);
            bool? enableVersionSwitching = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => (bool?)null);
            int? sessionTimeout = this.GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => (int?)null);
            string welcomeMessageText = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            string welcomeMessageLink = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // This key and the next use Enum.Parse with ignoreCase false, so the theme and view
            // names must match the member names' letter case exactly, unlike the other enum
            // settings in this class.
            WebClientTheme? webClientTheme = this.GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme)Enum.Parse(typeof(WebClientTheme), v, false), () => (WebClientTheme?)null);
            WebClientView? webClientView = this.GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView)Enum.Parse(typeof(WebClientView), v, false), () => (WebClientView?)null);
            bool? logoutWhenIdle = this.GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => bool.Parse(v), () => (bool?)null);
            // Passed on as a plain number, with no unit conversion.
            int? idleTimeout = this.GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => int.Parse(v), () => (int?)null);

            // Positional arguments with many repeated types; the order must follow
            // WebClientFeatureConfiguration's constructor.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshold,
                exampleUserName,
                savePreferencesIntervalSeconds,
                sessionLongPollSeconds,
                defaultUserName,
                useSso,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                useHttps,
                port,
                certificateSearchCriteria,
                enableThreading,
                useProfilePictures,
                enableVersionSwitching,
                sessionTimeout,
                welcomeMessageText,
                welcomeMessageLink,
                webClientTheme,
                webClientView,
                logoutWhenIdle,
                idleTimeout);

            return webClientFeatureConfiguration;
        }

        /// <summary>
        /// Every setting passes through here. A DataReadException from the lookup is rethrown
        /// unless the mode is not Default and the reason is MissingData; in that case defaultFunc
        /// supplies the value. A present value goes through conversionFunc, and any exception from
        /// it is rewrapped as BadFormat. defaultFunc runs only on the missing-key path.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string valueAsString;
            try
            {
                // The only call that can produce a MissingData failure; other exception types from
                // the lookup are not caught and reach ReadAsync's general handler.
                valueAsString = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> e)
            {
                // In Default mode any lookup failure is fatal, and in any mode a failure reason
                // other than MissingData is fatal. A bare rethrow keeps the original stack trace
                // and reason.
                if (this.configurationReadMode == ConfigurationReadMode.Default || e.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                // Reached only for a missing key in a non-default mode. For example, a missing
                // "mobile.bb.pushmode" yields Bes, while most keys yield null.
                T defaultValue = defaultFunc();
                // The fallback is logged at error level, with "<null>" for a null default. This
                // message is not filtered through IsSensitiveKey.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // The raw string is passed to the conversion as-is, including null if the reader
                // returned null without throwing.
                T returnValue = conversionFunc(valueAsString);
                bool isSensitive = IsSensitiveKey(settingsKey);
                // Sensitive keys log "<hidden>" for both the raw and the parsed value; other keys
                // log both, and the parsed value is passed as an object for formatting.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : valueAsString, isSensitive ? (object)"<hidden>" : returnValue);
                return returnValue;
            }
            catch (Exception e)
            {
                // Conversion errors, such as FormatException from int.Parse or ArgumentException
                // from Enum.Parse, become BadFormat in every read mode, with the key and raw value
                // in the message.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{valueAsString}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
                    e,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
    }
}
