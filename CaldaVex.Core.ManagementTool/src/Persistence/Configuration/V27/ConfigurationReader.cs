/*
 * Turns a staging configuration file, read through an IConfigurationEnvironment, into a
 * ConfigurationBundle of seven sections. Callers can ask IsReadableAsync first. ReadAsync repeats
 * the same CanRead check and throws ArgumentException if it fails, so a rejected environment never
 * reaches parsing. Once the environment is readable, ReadAsync opens the file through the injected
 * factory and passes the resulting IStagingConfigFileReader to one loader per section, and each
 * loader pulls every key through GetSettingsValue. The read mode set at construction is shared by
 * CanRead and GetSettingsValue: it decides whether the file's version is checked and whether a
 * missing key fails the read or becomes null.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

using GroupChat = CaldaVex.Core.ManagementTool.Persistence.Configuration.V27.Model.GroupChatAdaptorConfiguration;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V27
{
    /// <summary>
    /// Holds no changing state after construction, since all fields are readonly. Both public
    /// operations finish synchronously and return tasks that are already complete.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        #region --Members--
        private const string OperationName = "Read configuration v2.7";
        /// <summary>
        /// One description object is shared by every result and rejection this class produces, so
        /// all of them report the same operation name.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        /// <summary>
        /// A single status instance is returned for every successful readability check, by every
        /// instance of the class.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Builds an IStagingConfigFileReader from an open stream, both in CanRead and in
        /// ReadAsync.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;
        /// <summary>
        /// Default mode skips the version check in CanRead and makes any missing key fatal. Every
        /// other mode checks the version and lets missing keys fall back to null.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;
        /// <summary>
        /// Passed unchanged to the environment's FileExists and OpenFileForReading, so a relative
        /// path is resolved however the environment resolves it.
        /// </summary>
        private readonly string stagingConfigFilePath;
        #endregion

        #region --Interface Implementation--
        #region << [Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment)] >>
        /// <summary>
        /// CanRead runs on the caller's thread before the task is created, so any exception it does
        /// not turn into a rejection escapes directly from this call rather than through the task.
        /// </summary>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            return Task.FromResult(CanRead(environment));
        }
        #endregion

        #region << [Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment)] >>
        /// <summary>
        /// Runs entirely synchronously and returns a completed task, so every exception here is
        /// thrown straight to the caller instead of being stored in the task.
        /// </summary>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The check runs here regardless of any earlier IsReadableAsync call. Outside Default
            // mode this means the file is opened once in CanRead to read its version and again
            // below.
            var readableStatus = CanRead(environment);
            if (readableStatus.IsReadable == false)
            {
                // Joins the rejections with commas, using the rejection objects' own string form.
                var whyNotMessage = $"The environment cannot be read by this reader due to '{string.Join(",", readableStatus.RejectedOperations)}'";
                // Thrown before the try block, so the catch below does not convert this
                // ArgumentException into a DataReadException.
                throw new ArgumentException(whyNotMessage);
            }
            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory; here it serves only the log message.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "2.7", Path.GetFullPath(stagingConfigFilePath));

                // Get the config file
                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, and every setting after
                // that is read through the returned reader.
                using (var configFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
                }

                // General
                var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);

                // Sections load in this fixed order, and the first failing key stops the whole
                // read, so no partial bundle is returned.
                var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var groupChatAdaptorConfiguration = LoadGroupChatAdaptorConfiguration(stagingConfigFileReader);
                var mindAlignAdaptorConfiguration = LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);

                // The arguments are positional, so their order must match the ConfigurationBundle
                // constructor, which differs from the order the sections were loaded in.
                var configurationBundle = new ConfigurationBundle(
                        foundationApiFeatureConfiguration,
                        generalConfiguration,
                        groupChatAdaptorConfiguration,
                        mindAlignAdaptorConfiguration,
                        mobileChatFeatureConfiguration,
                        sharePointFeatureConfiguration,
                        webClientFeatureConfiguration);

                // Pairs the bundle with the same static description used for rejections.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configurationBundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Don't wrap our own exceptions
                throw;
            }
            catch (Exception ex)
            {
                // Anything else, such as an I/O error while opening the file or a factory failure
                // of another exception type, is wrapped and labelled BadFormat. Failures already
                // raised as DataReadException keep their own reason through the catch above.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    ex,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }
        #endregion
        #endregion

        #region << [string ToString()] >>
        public override string ToString()
        {
            // Fixed text that carries no path or mode, so two readers with different settings
            // print the same string.
            return "[Configuration Reader: Version='2.7']";
        }
        #endregion

        #region --Constructors--
        /// <summary>
        /// No argument is checked here; a bad value surfaces only when CanRead or ReadAsync uses
        /// it.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Uses the relative file name "staging.config" and leaves its resolution to the
        /// environment.
        /// </summary>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode)
            : this(
                  configFileReaderFactory,
                  configurationReadMode,
                  "staging.config")
        { }
        #endregion

        #region --Methods--
        /// <summary>
        /// Checks in up to three stages and stops at the first one that decides. The file must
        /// exist; in Default mode the check then succeeds without opening the file; in any other
        /// mode the file is opened and its version must equal "2.7" exactly. A rejection is
        /// returned as a status rather than thrown. Exceptions other than DataReadException raised
        /// while opening, and anything GetVersion throws, still propagate.
        /// </summary>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // See if the environment is readable
            if (environment.FileExists(stagingConfigFilePath) == false)
            {
                // TryGetAbsolutePath is used only to make the message readable; the existence
                // check itself uses the path as given.
                var whyNotMessage = $"Determined that environment cannot be read for version '2.7' as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, whyNotMessage));
            }

            // Get the config file
            if (configurationReadMode == ConfigurationReadMode.Default)
            {
                // Default mode accepts any existing file without inspecting its version, so in
                // this mode a file of a different version passes this check.
                return SuccessfulReadableState;
            }
            IStagingConfigFileReader stagingConfigFileReader;
            try
            {
                using (var configFileStream = environment.OpenFileForReading(stagingConfigFilePath))
                {
                    // Only a DataReadException from this step becomes a rejection. The reader
                    // built here is used only for the version check; ReadAsync builds its own.
                    stagingConfigFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> readerEx)
            {
                // The original exception travels inside the rejection, so the caller can see why
                // opening failed.
                var whyNotMessage = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, whyNotMessage, readerEx));
            }

            // Get version
            var stagingConfigVersion = stagingConfigFileReader.GetVersion();

            // See if the version corresponds to the staging environment
            if (string.Equals(stagingConfigVersion, "2.7", StringComparison.Ordinal) == false)
            {
                // The ordinal comparison requires exact, case-sensitive text: "2.7" passes, while
                // "2.70", "2.7.0" or " 2.7" are rejected. A null or empty version appears as
                // "<empty>" in the message.
                var whyNotMessage = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(stagingConfigVersion) ? "<empty>" : stagingConfigVersion)}' does not match '2.7'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, whyNotMessage));
            }
            // Reached only outside Default mode, after the version has matched.
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "2.7");

            return SuccessfulReadableState;
        }

        /// <summary>
        /// Decides whether a key's raw and parsed values are hidden in verbose logs, using a
        /// substring match on the lower-cased key. For example,
        /// "foundationapi.authentication.encryptionkey",
        /// "connector.ma.sso.tokengeneratingpassword", "connector.ma.sso.serverprivatekey" and
        /// "connector.ma.custompreferencesdatabaseconnectionstring" all match.
        /// "connector.ma.sso.tokengeneratingusername" matches none of the substrings, so its value
        /// is logged as read.
        /// </summary>
        private static bool IsSensitiveSetting(string settingsKey)
        {
            // A null or empty key counts as not sensitive.
            if (string.IsNullOrEmpty(settingsKey))
            {
                return false;
            }
            // ToLowerInvariant makes the match case-insensitive and independent of the machine's
            // culture, so "Connector.MA.Password" is still matched.
            var lowerKey = settingsKey.ToLowerInvariant();
            return lowerKey.Contains("password")
                || lowerKey.Contains("encryptionkey")
                || lowerKey.Contains("privatekey")
                || lowerKey.Contains("connectionstring");
        }

        /// <summary>
        /// Reads one raw string for settingsKey and converts it with conversionFunc. A
        /// DataReadException from the file reader is rethrown, except when the mode is not Default
        /// and the reason is MissingData; in that case defaultFunc supplies the value. Any
        /// exception from the conversion becomes a BadFormat DataReadException naming the key and
        /// the raw value. Every caller in this class passes a default that returns null, so a
        /// tolerated missing key always yields null.
        /// </summary>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            string stringValue;
            try
            {
                stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> readEx)
            {
                // Missing data is only masked outside of the default read mode
                if (configurationReadMode == ConfigurationReadMode.Default || readEx.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    // Two cases rethrow unchanged: any failure in Default mode, and any reason
                    // other than MissingData in every mode.
                    throw;
                }
                // Example: outside Default mode with "mobile.push.port" absent, the reader reports
                // MissingData, defaultFunc gives null, the log line below shows "<null>", and the
                // Mobile Chat section receives a null push port.
                var defaultValue = defaultFunc();
                // Logged at error level even though the read continues, so a tolerated gap still
                // appears in the log.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // Example: "8080" for "foundationapi.service.port" becomes 8080, while "80a" makes
                // int.Parse throw FormatException, which is wrapped below as BadFormat.
                var parsedValue = conversionFunc(stringValue);
                // Sensitivity is checked only after conversion succeeds, and only the success log
                // below uses it.
                var isSensitive = IsSensitiveSetting(settingsKey);
                // The parsed value is cast to object so that both branches of the conditional
                // share one type. A sensitive key shows "<hidden>" for both the raw and the parsed
                // value.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : stringValue, isSensitive ? "<hidden>" : (object)parsedValue);
                return parsedValue;
            }
            catch (Exception conversionEx)
            {
                // Wrapped with the reason BadFormat, so ReadAsync's DataReadException catch
                // rethrows it unchanged and the reason is kept.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    $"Failed to parse value '{stringValue}' for configuration key '{settingsKey}' from settings. See the inner exception for details.",
                    conversionEx,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        #region << [General] >>
        /// <summary>
        /// Reads the logging and global keys one after another. Each call is independent, so adding
        /// a key needs only one more GetSettingsValue line and a matching constructor argument.
        /// </summary>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Logging section
            var loggingLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", (str) => str, () => null as string);
            // ignoreCase is true, so any casing of a member name parses; Enum.Parse also accepts a
            // numeric string.
            var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", (str) => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), str, true), () => (null as LoggingLevel?));

            // Global section
            var adaptorType = GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", (str) => (AdaptorType?)Enum.Parse(typeof(AdaptorType), str, true), () => (null as AdaptorType?));
            // int.Parse takes the text as it is. An empty value or one outside the int range fails
            // the conversion, and the read fails as BadFormat rather than falling back to null.
            var infoServicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", (str) => (int?)int.Parse(str), () => (null as int?));

            // bool.Parse accepts "true" or "false" in any case, with surrounding whitespace, while
            // "1" or "yes" fail as BadFormat.
            var composingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", (str) => (bool?)bool.Parse(str), () => (null as bool?));
            var imEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", (str) => (bool?)bool.Parse(str), () => (null as bool?));
            var maxFileDownloads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", (str) => (int?)int.Parse(str), () => (null as int?));
            var maxFileUploads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", (str) => (int?)int.Parse(str), () => (null as int?));
            var maxMessageCharacterLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", (str) => (int?)int.Parse(str), () => (null as int?));
            var maxStoryCharacterLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", (str) => (int?)int.Parse(str), () => (null as int?));
            // The number is passed on exactly as read, with no unit conversion.
            var maxUploadFileSize = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", (str) => (int?)int.Parse(str), () => (null as int?));

            // The arguments are positional and their order differs from the order the keys were
            // read, so they must follow the GeneralConfiguration constructor exactly.
            return new GeneralConfiguration(
                loggingLevel,
                loggingLocation,
                adaptorType,
                infoServicePort,
                maxFileDownloads,
                maxFileUploads,
                maxUploadFileSize,
                imEnabled,
                composingStateEnabled,
                maxMessageCharacterLength,
                maxStoryCharacterLength);
        }
        #endregion

        #region << [Foundation API] >>
        /// <summary>
        /// Uses the same per-key pattern for the Foundation API section. IsSensitiveSetting masks
        /// the encryption key value in verbose logs but not the super user name.
        /// </summary>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var superUserName = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", (str) => str, () => null as string);
            var service_AuthenticationMethod = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", (str) => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), str, true), () => (null as FoundationApiAuthenticationMethod?));
            var service_Port = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", str => (int?)int.Parse(str), () => (null as int?));
            // The thumbprint text is only packaged into a search criterion for the local machine's
            // personal (My) store; this method looks up no certificate.
            var service_CertSearchCriteria = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            var service_IsHttps = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", str => (bool?)bool.Parse(str), () => null as bool?);
            // Kept as the raw string, with no conversion.
            var authentication_EncryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", str => str, () => null as string);

            return new FoundationApiFeatureConfiguration(
                superUserName,
                service_AuthenticationMethod,
                service_Port,
                service_CertSearchCriteria,
                service_IsHttps,
                authentication_EncryptionKey);
        }

        #endregion

        #region << [Group Chat Adaptor] >>
        /// <summary>
        /// GroupChat is a using alias for GroupChatAdaptorConfiguration, so the return type and the
        /// object constructed below are the same type.
        /// </summary>
        private GroupChat LoadGroupChatAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var gcc_OcsServerHost = GetSettingsValue(stagingConfigFileReader, "connector.gcc.ocsserverhost", (str) => str, () => null as string);
            var gcc_OcsServerPort = GetSettingsValue(stagingConfigFileReader, "connector.gcc.ocsserverport", (str) => (int?)int.Parse(str), () => (null as int?));
            // Parsed case-insensitively; an unknown name fails the whole read as BadFormat, not
            // just this key.
            var gcc_OcsServerVersion = GetSettingsValue(stagingConfigFileReader, "connector.gcc.ocsserverversion", str => (OcsServerVersion?)Enum.Parse(typeof(OcsServerVersion), str, true), () => null as OcsServerVersion?);
            var gcc_SipTransportType = GetSettingsValue(stagingConfigFileReader, "connector.gcc.siptransporttype", str => (TransportType?)Enum.Parse(typeof(TransportType), str, true), () => null as TransportType?);
            var gcc_LookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.gcc.lookupserveraddress", str => str, () => null as string);
            var gcc_AddIns_Enabled = GetSettingsValue(stagingConfigFileReader, "connector.gcc.addins.enabled", str => (bool?)bool.Parse(str), () => null as bool?);
            // The method group serves as the converter, so any exception ParseAsDictionary throws
            // becomes BadFormat for this key.
            var gcc_AddIns_UrlRewiteRules = GetSettingsValue(stagingConfigFileReader, "connector.gcc.addins.urlrewriterules", StagingConfigurationValueParser.ParseAsDictionary, () => null as IDictionary<string, string>);
            var gcc_ActiveDirectory_LdapPath = GetSettingsValue(stagingConfigFileReader, "connector.gcc.activedirectory.ldappath", (str) => str, () => null as string);
            var gcc_ActiveDirectory_UseResourceForest = GetSettingsValue(stagingConfigFileReader, "connector.gcc.activedirectory.useresourceforest", str => (bool?)bool.Parse(str), () => null as bool?);
            // Enum.Parse also accepts comma-separated names and combines their values, so a list
            // in this setting yields one combined value.
            var gcc_SipAuthenticationProtocols = GetSettingsValue(stagingConfigFileReader, "connector.gcc.sipauthenticationprotocols", str => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), str, true), () => null as SipAuthenticationProtocol?);

            var gcc_Sso_Enabled = GetSettingsValue(stagingConfigFileReader, "connector.gcc.sso.enabled", str => (bool?)bool.Parse(str), () => null as bool?);
            // Uses the same store and find type as the other thumbprint settings; only the key
            // differs.
            var gcc_Sso_CertSearchCriteria = GetSettingsValue(stagingConfigFileReader, "connector.gcc.sso.cert.thumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            var gcc_Sso_SsoListenPort = GetSettingsValue(stagingConfigFileReader, "connector.gcc.sso.listenport", str => (int?)int.Parse(str), () => null as int?);

            // Thirteen positional arguments, given in the order the constructor expects.
            return new GroupChatAdaptorConfiguration(
                gcc_OcsServerHost,
                gcc_OcsServerPort,
                gcc_OcsServerVersion,
                gcc_SipTransportType,
                gcc_LookupServerAddress,
                gcc_AddIns_Enabled,
                gcc_AddIns_UrlRewiteRules,
                gcc_ActiveDirectory_LdapPath,
                gcc_ActiveDirectory_UseResourceForest,
                gcc_SipAuthenticationProtocols,
                gcc_Sso_Enabled,
                gcc_Sso_CertSearchCriteria,
                gcc_Sso_SsoListenPort);
        }
        #endregion

        #region << [Mind Align Adaptor] >>
        /// <summary>
        /// Reads the login, server, Tomcat, domain, SSO and preference keys; the token lifetime
        /// stays in minutes, as read.
        /// </summary>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Login
            var loginServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", (str) => str, () => null as string);
            // Ports are plain ints with no range check, so a negative or oversized port passes
            // through unchanged.
            var loginServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", (str) => (int?)int.Parse(str), () => (null as int?));

            // Server
            var serverHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", (str) => str, () => null as string);
            var serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", (str) => (int?)int.Parse(str), () => (null as int?));

            // Tomcat
            var tomcatHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", (str) => str, () => null as string);
            var tomcatPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", (str) => (int?)int.Parse(str), () => (null as int?));
            var tomcatUseHttps = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", (str) => (bool?)bool.Parse(str), () => (null as bool?));
            var loginUseWebService = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", (str) => (bool?)bool.Parse(str), () => (null as bool?));

            // HPSMA
            var hpsmaDomain = GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", (str) => str, () => null as string);

            // SSO
            var ssoTokenLifetimeInMinutes = GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", (str) => (int?)int.Parse(str), () => (null as int?));
            // Among the SSO keys, only the password and private key entries are masked in verbose
            // logs; the username and issuer are logged as read.
            var ssoUsernameString = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", (str) => str, () => null as string);
            var ssoPasswordString = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", (str) => str, () => null as string);
            var ssoIssuer = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", (str) => str, () => null as string);
            // Only the text of the setting is read; no file is opened here.
            var ssoServerPrivateKeyFilepath = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", (str) => str, () => null as string);

            // Preferences
            var customPreferencesDbConnectionString = GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", (str) => str, () => null as string);

            // Fifteen positional arguments whose order must match the
            // MindAlignAdaptorConfiguration constructor.
            var maConfigSection = new MindAlignAdaptorConfiguration(
                loginServerHost,
                loginServerPort,
                serverHost,
                serverPort,
                tomcatHost,
                tomcatPort,
                tomcatUseHttps,
                loginUseWebService,
                hpsmaDomain,
                ssoTokenLifetimeInMinutes,
                ssoUsernameString,
                ssoPasswordString,
                ssoIssuer,
                ssoServerPrivateKeyFilepath,
                customPreferencesDbConnectionString);
            return maConfigSection;
        }
        #endregion

        #region << [Mobile Chat] >>
        /// <summary>
        /// Reads the mobile settings, including two thumbprint criteria and a list of platforms.
        /// </summary>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var hostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", str => str, () => null as string);
            var socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", str => (int?)int.Parse(str), () => (null as int?));
            var proxyChallengeResponseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", str => str, () => null as string);
            var proxyFileserverBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", str => str, () => null as string);
            var webServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", str => (int?)int.Parse(str), () => (null as int?));
            var fileServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", str => (int?)int.Parse(str), () => (null as int?));
            var security_Enabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", str => (bool?)bool.Parse(str), () => null as bool?);
            var security_CertThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            var mds = GetSettingsValue(stagingConfigFileReader, "mobile.mds", str => str, () => null as string);
            var pushPort = GetSettingsValue(stagingConfigFileReader, "mobile.push.port", str => (int?)int.Parse(str), () => (null as int?));
            var ldapPath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", str => str, () => null as string);
            // ParseAsCollection yields the items, and each item is parsed case-insensitively as a
            // MobileChatPlatformIdentifier; one unknown item fails the whole key as BadFormat.
            // ToList forces every parse to run inside GetSettingsValue's try block. A lazy Select
            // would delay those failures until the list was first enumerated, outside that
            // handling.
            var supportedPlatforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", str => StagingConfigurationValueParser.ParseAsCollection(str).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null as List<MobileChatPlatformIdentifier>);
            // The APNs criterion uses the same local machine My store as the security certificate
            // above.
            var apns_CertThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            var apns_Hostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", str => str, () => null as string);
            var apns_Port = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", str => (int?)int.Parse(str), () => (null as int?));

            // Fifteen positional arguments, given in the constructor's order.
            return new MobileChatFeatureConfiguration(
                hostname,
                socketServerPort,
                proxyChallengeResponseUrl,
                proxyFileserverBaseUrl,
                webServicePort,
                fileServerPort,
                security_Enabled,
                security_CertThumbprint,
                mds,
                pushPort,
                ldapPath,
                supportedPlatforms,
                apns_CertThumbprint,
                apns_Hostname,
                apns_Port);
        }
        #endregion

        #region << [SharePoint] >>
        /// <summary>
        /// Reads three keys from the "global" namespace into the SharePoint section.
        /// </summary>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var sharePointApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", str => (int?)int.Parse(str), () => (null as int?));
            var sslCertSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            // Passed on as ParseAsCollection returns it, with no ToList.
            var authorisedUriList = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", str => StagingConfigurationValueParser.ParseAsCollection(str), () => null as IEnumerable<string>);

            return new SharePointFeatureConfiguration(
                sharePointApiPort,
                sslCertSearchCriteria,
                authorisedUriList);
        }
        #endregion

        #region << [Web Client] >>
        /// <summary>
        /// Mixes "gcwa." keys with some "global." session and private API keys; all of them follow
        /// the same missing-key and parsing rules.
        /// </summary>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var authenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", (str) => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), str, true), () => (null as WebAuthenticationMethod?));
            var groupSizePresenceThreshold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", str => (int?)int.Parse(str), () => null as int?);
            var defaultExampleLoginUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", (str) => str, () => null as string);
            var savePrefsIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", (str) => (int?)int.Parse(str), () => (null as int?));
            // A "global." key that is read into the web client section.
            var longPollSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", str => (int?)int.Parse(str), () => (null as int?));
            var defaultUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", str => str, () => null as string);
            var defaultSip = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultemail", str => str, () => null as string);
            var showSipField = GetSettingsValue(stagingConfigFileReader, "gcwa.showsipfield", str => (bool?)bool.Parse(str), () => (null as bool?));
            var usesso = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", str => (bool?)bool.Parse(str), () => (null as bool?));
            var helpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", str => str, () => null as string);
            var homeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", str => str, () => null as string);
            var productName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", str => str, () => null as string);
            var platformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", str => str, () => null as string);
            var privateApiHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", str => (bool?)bool.Parse(str), () => (null as bool?));
            var privateApiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", str => (int?)int.Parse(str), () => (null as int?));
            var privateApiSslCertSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null as CertificateSearchCriteria);
            var threadingEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", str => (bool?)bool.Parse(str), () => (null as bool?));
            var enableProfilePictures = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", str => (bool?)bool.Parse(str), () => (null as bool?));
            var enableVersionSwitching = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", str => (bool?)bool.Parse(str), () => (null as bool?));
            // The value is in seconds and is passed on unconverted.
            var idleSessionTimeout = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", str => (int?)int.Parse(str), () => (null as int?));
            var welcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", str => str, () => null as string);
            var welcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", str => str, () => null as string);
            // ignoreCase is false here, unlike the other enum settings in this class, so the theme
            // and view names must match the member's case exactly or the read fails as BadFormat.
            var theme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", str => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), str, false), () => (null as WebClientTheme?));
            var view = GetSettingsValue(stagingConfigFileReader, "gcwa.view", str => (WebClientView?)Enum.Parse(typeof(WebClientView), str, false), () => (null as WebClientView?));

            // Twenty-four positional arguments whose order must match the
            // WebClientFeatureConfiguration constructor; adding a setting means inserting it at
            // the matching position.
            return new WebClientFeatureConfiguration(
                authenticationMethod,
                groupSizePresenceThreshold,
                defaultExampleLoginUsername,
                savePrefsIntervalSeconds,
                longPollSeconds,
                defaultUsername,
                defaultSip,
                showSipField,
                usesso,
                helpUrl,
                homeUrl,
                productName,
                platformName,
                privateApiHttps,
                privateApiPort,
                privateApiSslCertSearchCriteria,
                threadingEnabled,
                enableProfilePictures,
                enableVersionSwitching,
                idleSessionTimeout,
                welcomeMessageText,
                welcomeMessageLink,
                theme,
                view);
        }
        #endregion
        #endregion
    }
}
