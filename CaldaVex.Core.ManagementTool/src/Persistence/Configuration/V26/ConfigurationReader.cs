/*
 * Reads a version 2.6 staging configuration file from an IConfigurationEnvironment and turns its
 * flat settings keys into a ConfigurationBundle made of seven typed sections. IsReadableAsync and
 * ReadAsync both go through CanRead, which checks that the file exists and, unless the read mode
 * is Default, that the file's version string is exactly "2.6". ReadAsync then opens the file once,
 * asks the factory for an IStagingConfigFileReader and passes that reader to each Load method.
 * Each Load method calls GetSettingsValue once per key, with a conversion function and a default
 * function. The read mode set at construction is the only state that changes behavior: in Default
 * mode a missing key throws, while in any other mode it falls back to the default, and every
 * default in this file is null.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V26.Model;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V26
{
    /// <summary>
    /// An <see cref="IReader{T}"/> of <see cref="ConfigurationBundle"/> that reads from the staging configuration file within the configuration folder of the version 2.6 tools folder.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// The name of the read operation.
        /// </summary>
        private const string OperationName = "Read configuration v2.6";

        /// <summary>
        /// The read operation description for reading configuration.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription(OperationName);

        /// <summary>
        /// A <see cref="ReadableStatus"/> that indicates that the environment can be read.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// Fragments of settings keys whose values must not be written to the log.
        /// </summary>
        private static readonly string[] SensitiveKeyFragments = { "password", "privatekey", "encryptionkey", "connectionstring" };

        /// <summary>
        /// Builds on instance of <see cref="ConfigurationReader"/>
        /// </summary>
        /// <param name="configFileReaderFactory">The <see cref="IConfigFileReaderFactory"/> to use to read configuration.</param>
        /// <param name="configurationReadMode">The <see cref="ConfigurationReadMode"/> which represents the type of configuration to read.</param>
        /// <param name="stagingConfigFilePath">The file path of the configuration file to read.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
        {
            // No argument is checked here, so a bad factory or path only fails when CanRead or
            // ReadAsync first uses it.
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Builds on instance of <see cref="ConfigurationReader"/>
        /// </summary>
        /// <param name="configFileReaderFactory">The <see cref="IConfigFileReaderFactory"/> to use to read configuration.</param>
        /// <param name="configurationReadMode">The <see cref="ConfigurationReadMode"/> which represents the type of configuration to read.</param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
            
        }

        /// <summary>
        /// The file path of the staging configuration file.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// The <see cref="IConfigFileReaderFactory"/> to use to read configuration.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// The <see cref="ConfigurationReadMode"/> which represents the type of configuration to read.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// Determines if the specified <see cref="IConfigurationEnvironment"/> can currently be read by this <see cref="IReader{T}"/> as <see cref="ConfigurationBundle"/>. 
        /// </summary>
        /// <param name="environment">The <see cref="IConfigurationEnvironment"/> to check.</param>
        /// <returns>The status of whether the <see cref="IConfigurationEnvironment"/> can or cannot be read.</returns>
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously and the method is not async, so an exception that CanRead
            // does not turn into a rejection is thrown directly to the caller rather than returned
            // as a faulted task; outside Default mode this also opens and parses the file on the
            // calling thread.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <summary>
        /// Reads the specified <see cref="IConfigurationEnvironment"/> as a <see cref="ConfigurationBundle"/>.
        /// </summary>
        /// <param name="environment">The <see cref="IConfigurationEnvironment"/> to read.</param>
        /// <returns>The result containing the read <see cref="ConfigurationBundle"/>.</returns>
        /// <exception cref="T:System.ArgumentException">If the specified <see cref="IConfigurationEnvironment"/> cannot be read.</exception>
        /// <exception cref="T:CaldaVex.Core.Common.Data.DataReadException`1">If an issue occurs when trying to read the environment.</exception>
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The environment is checked again here rather than trusting an earlier
            // IsReadableAsync result. Because this runs before the try block, any exception
            // escaping CanRead reaches the caller unwrapped and is not converted to BadFormat.
            var readableState = this.CanRead(environment);
            if (!readableState.IsReadable)
            {
                // The rejection text from the status is folded into the message of an
                // ArgumentException, so callers see a rejected environment as a bad argument
                // rather than as a DataReadException.
                var message = string.Format("The environment cannot be read by this reader due to '{0}'",
                    string.Join(",", readableState));

                // This is thrown outside the try block, so it is not rewrapped as a
                // DataReadException with BadFormat.
                throw new ArgumentException(message);
            }

            try
            {
                // The full path is only used for the log message and is resolved against the
                // process's current directory. Because it sits inside the try, a failure here is
                // also reported as BadFormat.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "2.6", Path.GetFullPath(this.stagingConfigFilePath));

                // Declared outside the using block so the reader outlives the stream and can be
                // passed to the Load methods.
                IStagingConfigFileReader configFileReader;
                // The stream is disposed before any setting is read, so the reader returned by the
                // factory must take everything it needs from the stream during
                // GetStagingConfigFileReader; the Load methods only query the reader.
                using (var configFileReadStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configFileReadStream);
                }

                // Sections are loaded one after another, and each Load method reads its keys in
                // order. The first key that fails ends the whole read, so no partial bundle is
                // ever returned.
                var generalConfiguration = this.LoadGeneralConfiguration(configFileReader);
                var foundationApiConfiguration = this.LoadFoundationApiFeatureConfiguration(configFileReader);
                var groupChatConfiguration = this.LoadGroupChatAdaptorConfiguration(configFileReader);
                var mindAlignConfiguration = this.LoadMindAlignAdaptorConfiguration(configFileReader);
                var mobileClientConfiguration = this.LoadMobileChatFeatureConfiguration(configFileReader);
                var sharePointApiConfiguration = this.LoadSharePointFeatureConfiguration(configFileReader);
                var webClientConfiguration = this.LoadWebClientFeatureConfiguration(configFileReader);
                // The constructor takes the foundation API section before the general section,
                // which is not the load order above; match the arguments by name when changing
                // this call.
                var configurationBundle = new ConfigurationBundle(foundationApiConfiguration, generalConfiguration,
                    groupChatConfiguration, mindAlignConfiguration, mobileClientConfiguration,
                    sharePointApiConfiguration, webClientConfiguration);
                return Task.FromResult(new ReadResult<ConfigurationBundle>(configurationBundle, ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // Rethrowing as is keeps the original failure reason, for example MissingData
                // raised by GetSettingsValue in Default mode, instead of relabelling it as
                // BadFormat in the catch below.
                throw;
            }
            catch (Exception exception)
            {
                // Every other exception becomes BadFormat with the original kept as the inner
                // exception. This covers IO errors while opening the file, errors from the factory
                // that are not DataReadException, and null references.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A string that represents this instance.</returns>
        public override string ToString()
        {
            // A fixed text that names the version this reader handles, for logs and diagnostics.
            return "[Configuration Reader: Version='2.6']";
        }

        /// <summary>
        /// Determines if the specified <paramref name="environment"/> can be read by this <see cref="ConfigurationReader"/>.
        /// </summary>
        /// <param name="environment">The <see cref="IConfigurationEnvironment"/> to check.</param>
        /// <returns>A <see cref="ReadableStatus"/> indicating whether the <paramref name="environment"/> can be read.</returns>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Check the staging configuration file exists
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // The first check only tests that the file exists. The rejection is returned as a
                // status, not thrown.
                var rejectionReason =
                    string.Format(
                        "Determined that environment cannot be read for version '{0}' as no staging configuration file exists at '{1}'.",
                        "2.6", PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath));
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
            }

            // If reading defaults, no point checking the versions match
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                // In Default mode the file is never opened here, so a file with any version, or
                // with unparsable content, passes this check; such problems only show up later in
                // ReadAsync.
                return SuccessfulReadableState;
            }

            // Check that the version between the file and configuration matches
            IStagingConfigFileReader configFileReader;
            // Only a DataReadException whose reason is ReadConfigurationFailureReason is turned
            // into a rejection. Any other exception thrown while opening or parsing the file
            // escapes CanRead, and therefore escapes both IsReadableAsync and ReadAsync.
            try
            {
                // This opens its own stream, separate from the one ReadAsync opens. A successful
                // ReadAsync outside Default mode therefore opens and parses the file twice.
                using (var configFileReadStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configFileReadStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                var rejectionReason =
                    string.Format(
                        "Determined that environment cannot be read as the configuration file at '{0}' cannot be opened.",
                        PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath));
                // Unlike the other rejections, this one carries the caught exception, so the cause
                // of the open failure is kept.
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, rejectionReason, exception));
            }

            // This is queried after the stream has been disposed, which relies on the same rule as
            // in ReadAsync: the reader has already taken what it needs.
            var fileVersion = configFileReader.GetVersion();
            // The comparison is ordinal and exact. For example "2.6" passes, while "2.6.0", " 2.6"
            // and "2.60" are all rejected. A null version also fails the comparison, and the
            // message then shows it as "<empty>".
            if (!string.Equals(fileVersion, "2.6", StringComparison.Ordinal))
            {
                var rejectionReason =
                    string.Format(
                        "Determined that environment cannot be read as the staging file configuration version '{0}' does not match '{1}'.",
                        string.IsNullOrEmpty(fileVersion) ? "<empty>": fileVersion, "2.6");
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
            }

            // This is reached only outside Default mode, after the existence check and the version
            // check have both passed.
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "2.6");
            // The same shared status instance is returned for every successful check.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Determines whether the value of the specified settings key must be kept out of the log.
        /// </summary>
        /// <param name="settingsKey">The settings key to check.</param>
        /// <returns><c>true</c> if the value is sensitive; otherwise <c>false</c>.</returns>
        private static bool IsSensitiveSetting(string settingsKey)
        {
            // This is a case-insensitive substring match, so any key containing a listed fragment
            // is hidden. For example "connector.ma.sso.tokengeneratingpassword" contains
            // "password" and "connector.ma.custompreferencesdatabaseconnectionstring" contains
            // "connectionstring", while "connector.ma.sso.tokengeneratingusername" contains no
            // fragment and is logged. A null key is never treated as sensitive.
            return settingsKey != null && SensitiveKeyFragments.Any(f => settingsKey.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Gets a settings configuration value of the specified type.
        /// If the value cannot be parsed, an exception is thrown.
        /// </summary>
        /// <typeparam name="T">The type of the configuration value to retrieve.</typeparam>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> used to retrieve the value.</param>
        /// <param name="settingsKey">The key identifying the configuration value of the settings value to retrieve.</param>
        /// <param name="conversionFunc">A function that converts the <see cref="string"/> representation of the configuration value to the specified type.</param>
        /// <param name="defaultFunc">When the value is missing; a function to create a default instance of <typeparamref name="T"/>.</param>
        /// <returns>The parsed settings configuration value of the specified type.</returns>
        /// <exception cref="DataReadException{ReadConfigurationFailureReason}">If the specified configuration value of the settings file cannot be parsed as the specified type.</exception>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // Declared before both try blocks so the parse-failure message in the second catch can
            // include the raw text.
            string rawValue;
            try
            {
                // Only this lookup is guarded by the missing-value fallback. A conversion failure
                // further down never falls back to a default.
                rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // The exception is rethrown in Default mode for any reason, and in other modes for
                // any reason except MissingData. For example, a missing "logging.level" returns
                // null outside Default mode, but in Default mode it ends the whole read with
                // MissingData.
                if (this.configurationReadMode == ConfigurationReadMode.Default || exception.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                // The default function is called only on this missing-value path. Its result is
                // returned as is and is not passed through the conversion function.
                var defaultValue = defaultFunc();
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
                return defaultValue;
            }

            try
            {
                // If the reader returns null, a string key keeps null through the identity
                // conversion, while int.Parse, bool.Parse and Enum.Parse throw
                // ArgumentNullException, which becomes BadFormat below.
                var convertedValue = conversionFunc(rawValue);
                var isSensitive = IsSensitiveSetting(settingsKey);
                // Both the raw text and the converted value are replaced for sensitive keys. The
                // cast to object lets the conditional mix a string with a value of type T.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : rawValue, isSensitive ? (object)"<hidden>" : convertedValue);
                return convertedValue;
            }
            catch (Exception exception)
            {
                // Any exception from the conversion becomes BadFormat, for example "abc" for an
                // int key (FormatException) or "99999999999" (OverflowException). Because the log
                // call shares this try block, an exception thrown by the logger is also reported
                // as a parse failure.
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Loads MindAlign Adaptor configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="MindAlignAdaptorConfiguration"/>.</returns>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The identity conversion keeps the text exactly as returned, including an empty
            // string; only a missing key produces null.
            var loginServerHost = this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.login.loginserverhost",
                v => v, () => null);

            // int.Parse uses the current culture and accepts surrounding whitespace and a sign, so
            // "8080" gives 8080 and "-1" also parses, because no port range is checked here.
            var loginServerPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ma.login.loginserverport",
                v => int.Parse(v), () => null);

            var mindAlignServerHost = this.GetSettingsValue<string>(stagingConfigFileReader,
                "connector.ma.serverhost", v => v, () => null);

            var mindAlignServerPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ma.serverport",
                v => int.Parse(v), () => null);

            var tomcatHost = this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.tomcathost",
                v => v, () => null);

            var tomcatPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ma.tomcatport",
                v => int.Parse(v), () => null);

            // bool.Parse accepts "true" or "false" in any letter case, with surrounding
            // whitespace. Values such as "1" or "yes" throw and end the read with BadFormat.
            var tomcatUseHttps = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.ma.tomcatusehttps",
                v => bool.Parse(v), () => null);

            var useWebService = this.GetSettingsValue<bool?>(stagingConfigFileReader,
                "connector.ma.login.usewebservice", v => bool.Parse(v), () => null);

            var domain = this.GetSettingsValue<string>(stagingConfigFileReader,
                "connector.ma.domain", v => v, () => null);

            var tokenLifetimeMinutes =
                this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes",
                    v => int.Parse(v), () => null);

            var tokenGeneratingUsername =
                this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername",
                    v => v, () => null);

            // This key contains "password", so GetSettingsValue hides its value in the verbose
            // log.
            var tokenGeneratingPassword =
                this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword",
                    v => v, () => null);

            var issuer = this.GetSettingsValue<string>(stagingConfigFileReader,
                "connector.ma.sso.issuer", v => v, () => null);

            // This key contains "privatekey", so its value is hidden in the verbose log.
            var serverPrivateKey =
                this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.sso.serverprivatekey",
                    v => v, () => null);

            // This key contains "connectionstring", so its value is hidden in the verbose log.
            var preferencesCustomDatabaseConnectionString =
                this.GetSettingsValue<string>(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring",
                    v => v, () => null);

            // Fifteen values are passed by position; their order must match the constructor's
            // parameter list, not the order in which the keys were read.
            var mindAlignAdaptorConfiguration = new MindAlignAdaptorConfiguration(loginServerHost, loginServerPort,
                mindAlignServerHost, mindAlignServerPort, tomcatHost, tomcatPort, tomcatUseHttps, useWebService, domain,
                tokenLifetimeMinutes, tokenGeneratingUsername, tokenGeneratingPassword, issuer, serverPrivateKey,
                preferencesCustomDatabaseConnectionString);

            return mindAlignAdaptorConfiguration;
        }

        /// <summary>
        /// Loads Foundation API Feature configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="FoundationApiFeatureConfiguration"/>.</returns>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var foundationApiSuperUser = this.GetSettingsValue<string>(stagingConfigFileReader, "foundationapi.superuser", v => v, () => null);
            // Enum.Parse ignores letter case here. It also accepts a numeric string or a
            // comma-separated list of names, so a value can be produced that is not a single named
            // member.
            var foundationApiAuthenticationMode = this.GetSettingsValue<FoundationApiAuthenticationMethod?>(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => default(FoundationApiAuthenticationMethod?));
            var foundationApiPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "foundationapi.service.port", v => int.Parse(v), () => null);
            // The raw text is treated as a thumbprint, with fixed search settings: find by
            // thumbprint in the local machine's personal (My) store.
            var foundationApiCertificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var foundationApiHttps = this.GetSettingsValue<bool?>(stagingConfigFileReader, "foundationapi.service.https", v => bool.Parse(v), () => default(bool?));
            // This key contains "encryptionkey", so its value is hidden in the verbose log.
            var foundationApiEncryptionKey = this.GetSettingsValue<string>(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => null);

            // The section is built from exactly the six values read above, in constructor order.
            var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(foundationApiSuperUser, foundationApiAuthenticationMode, foundationApiPort, foundationApiCertificateSpecification, foundationApiHttps, foundationApiEncryptionKey);
            return foundationApiFeatureConfiguration;
        }

        /// <summary>
        /// Loads General configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="GeneralConfiguration"/>.</returns>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The general section is loaded first in ReadAsync. A failure on its first key
            // therefore stops the read before any other section is touched.
            var logFileLocation = this.GetSettingsValue<string>(stagingConfigFileReader, "logging.filelocation", v => v, () => null);
            // Parsed ignoring letter case, like the other enum keys in this file except the two
            // web client keys.
            var loggingLevel = this.GetSettingsValue<LoggingLevel?>(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => default(LoggingLevel?));
            // The connector type is parsed as an AdaptorType with the same case-insensitive rule.
            var connectorType = this.GetSettingsValue<AdaptorType?>(stagingConfigFileReader, "global.service.connectortype", v => (AdaptorType)Enum.Parse(typeof(AdaptorType), v, true), () => default(AdaptorType?));
            var servicePort = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => null);
            var messageIsTypingEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => null);
            var disableInstantMessaging = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => null);
            var maximumConcurrentDownloads = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => null);
            var maximumConcurrentUploads = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => null);
            var maximumMessageLength = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => null);
            var maximumStoryLength = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => null);
            // The value is taken as written, in kilobytes. No unit conversion or range check
            // happens here.
            var maximumAttachmentSizeKb = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => null);

            // The constructor takes loggingLevel before logFileLocation and puts the attachment
            // size before the message flags, which differs from the read order; keep positions
            // aligned with the parameter list when adding a setting.
            var generalConfiguration = new GeneralConfiguration(loggingLevel, logFileLocation, connectorType, servicePort, maximumConcurrentDownloads, maximumConcurrentUploads, maximumAttachmentSizeKb, disableInstantMessaging, messageIsTypingEnabled, maximumMessageLength, maximumStoryLength);
            return generalConfiguration;
        }

        /// <summary>
        /// Loads Group Chat Adaptor configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="GroupChatAdaptorConfiguration"/>.</returns>
        private GroupChatAdaptorConfiguration LoadGroupChatAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var serverHostName = this.GetSettingsValue<string>(stagingConfigFileReader, "connector.gcc.ocsserverhost", v => v, () => null);
            var serverPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.gcc.ocsserverport", v => int.Parse(v), () => null);
            // Parsed ignoring letter case; any parse failure becomes BadFormat.
            var serverType = this.GetSettingsValue<OcsServerVersion?>(stagingConfigFileReader, "connector.gcc.ocsserverversion", v => (OcsServerVersion)Enum.Parse(typeof(OcsServerVersion), v, true), () => default(OcsServerVersion?));
            // The transport type is parsed ignoring letter case, in the same way as the server
            // version above.
            var transportMethod = this.GetSettingsValue<TransportType?>(stagingConfigFileReader, "connector.gcc.siptransporttype", v => (TransportType)Enum.Parse(typeof(TransportType), v, true), () => default(TransportType?));
            var ldapPath = this.GetSettingsValue<string>(stagingConfigFileReader, "connector.gcc.lookupserveraddress", v => v, () => null);

            var addInsEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.gcc.addins.enabled", v => bool.Parse(v), () => null);
            // Parsing is delegated to StagingConfigurationValueParser.ParseAsDictionary, passed as
            // a method group. Any exception it throws becomes BadFormat.
            var addInsUrlRewriteRules = this.GetSettingsValue<IDictionary<string, string>>(stagingConfigFileReader, "connector.gcc.addins.urlrewriterules", StagingConfigurationValueParser.ParseAsDictionary, () => null);

            var activeDirectoryLdapPath = this.GetSettingsValue<string>(stagingConfigFileReader, "connector.gcc.activedirectory.ldappath", v => v, () => null);
            var activeDirectoryUseResourceForest = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.gcc.activedirectory.useresourceforest", v => bool.Parse(v), () => null);

            // Enum.Parse combines a comma-separated list of names into one value, so several
            // protocols in this key arrive as a single combined value.
            var serviceAuthMethod = this.GetSettingsValue<SipAuthenticationProtocol?>(stagingConfigFileReader, "connector.gcc.sipauthenticationprotocols", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => default(SipAuthenticationProtocol?));

            var ssoIsEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "connector.gcc.sso.enabled", v => bool.Parse(v), () => null);
            // The SSO certificate uses the same fixed thumbprint search settings as the other
            // certificate keys.
            var ssoCertificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "connector.gcc.sso.cert.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var ssoListenPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "connector.gcc.sso.listenport", v => int.Parse(v), () => null);

            // Thirteen values are passed by position, in constructor order.
            var groupChatAdaptorConfiguration = new GroupChatAdaptorConfiguration(serverHostName, serverPort, serverType, transportMethod, ldapPath, addInsEnabled, addInsUrlRewriteRules, activeDirectoryLdapPath, activeDirectoryUseResourceForest, serviceAuthMethod, ssoIsEnabled, ssoCertificateSpecification, ssoListenPort);
            return groupChatAdaptorConfiguration;
        }

        /// <summary>
        /// Loads the Mobile Chat Feature configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="MobileChatFeatureConfiguration"/>.</returns>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The mobile section reads fifteen keys, each with a null default for when the key is
            // missing.
            var webServiceHostname = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.hostname", v => v, () => null);
            var socketServerPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.socketserverport", v => int.Parse(v), () => null);
            var proxyServerChallengeResponseUrl = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => null);
            var proxyServerFileServerBaseUrl = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => null);
            var webServicePort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.webservice.port", v => int.Parse(v), () => null);
            var fileServerPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.fileserver.port", v => int.Parse(v), () => null);
            var securityIsEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "mobile.security.enabled", v => bool.Parse(v), () => null);
            var securityCertificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var multiDeviceServer = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.mds", v => v, () => null);
            var pushPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.push.port", v => int.Parse(v), () => null);
            var ldapPath = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.ldappath", v => v, () => null);
            // Each item from the parsed collection is converted to a platform identifier ignoring
            // letter case. ToList runs the conversion right away inside GetSettingsValue, so an
            // unknown platform name fails here as BadFormat instead of later, when the list is
            // enumerated.
            var pushPlatformIdentifiers = this.GetSettingsValue<List<MobileChatPlatformIdentifier>>(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParser.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);
            // The push notification certificate is found by thumbprint in the same way as the
            // security certificate above.
            var apnsCertificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var apnsHostname = this.GetSettingsValue<string>(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => null);
            var apnsPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => null);

            // Fifteen values are passed by position, in constructor order.
            var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(webServiceHostname, socketServerPort, proxyServerChallengeResponseUrl, proxyServerFileServerBaseUrl, webServicePort, fileServerPort, securityIsEnabled, securityCertificateSpecification, multiDeviceServer, pushPort, ldapPath, pushPlatformIdentifiers, apnsCertificateSpecification, apnsHostname, apnsPort);
            return mobileChatFeatureConfiguration;
        }

        /// <summary>
        /// Loads SharePoint API Feature configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="SharePointFeatureConfiguration"/>.</returns>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Although this key sits under "global.", it is loaded into the SharePoint section.
            var servicePort = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => int.Parse(v), () => null);
            var certificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            // The collection from ParseAsCollection is passed on as returned, without the ToList
            // used for "mobile.platforms".
            var authHosts = this.GetSettingsValue<IEnumerable<string>>(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParser.ParseAsCollection, () => null);

            // The section holds only these three values.
            var sharePointApiConfiguration = new SharePointFeatureConfiguration(servicePort, certificateSpecification, authHosts);
            return sharePointApiConfiguration;
        }

        /// <summary>
        /// Loads Web Client Feature configuration from the staging configuration source.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to load configuration form.</param>
        /// <returns>The loaded <see cref="WebClientFeatureConfiguration"/>.</returns>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The key text must match the file exactly as written here, because the lookup uses
            // this string as is.
            var groupSizeRosterThreshold = this.GetSettingsValue<int?>(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => null);
            var exampleLoginUsername = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => null);
            // The value is kept as a whole number of seconds; no conversion to another unit
            // happens here.
            var savePreferencesInterval = this.GetSettingsValue<int?>(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => null);
            // This key sits under "global.session" but is stored in the web client section.
            var longPollTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => null);
            var defaultLoginUsername = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => null);
            var defaultLoginEmail = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.defaultemail", v => v, () => null);
            var loginSipEnabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.showsipfield", v => bool.Parse(v), () => null);
            var useCaldaVexSso = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => null);
            var helpFooterUrl = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.helpurl", v => v, () => null);
            var homeHeaderUrl = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.homeurl", v => v, () => null);
            var productName = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.productname", v => v, () => null);
            var platformName = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.platformname", v => v, () => null);
            // The private API keys, which also sit under "global.", are gathered into this
            // section.
            var privateApiHttps = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => null);
            var privateApiPort = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => null);
            // The private API certificate uses the same fixed thumbprint search settings as the
            // other certificate keys.
            var privateApiCertificateSpecification = this.GetSettingsValue<CertificateSearchCriteria>(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
            var enableThreading = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => null);
            var enableProfilePictures = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => null);
            var enableVersionSwitching = this.GetSettingsValue<bool?>(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => null);
            // The session timeout is a whole number of seconds parsed by int.Parse; its range is
            // not checked here.
            var sessionTimeout = this.GetSettingsValue<int?>(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => null);
            var secureTextWelcomeMessage = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => null);
            var secureTextWelcomeMessageLink = this.GetSettingsValue<string>(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => null);
            // The third argument is false, so this parse is case-sensitive, unlike the other enum
            // keys. A value that differs from a member name only in letter case fails and becomes
            // BadFormat.
            var theme = this.GetSettingsValue<WebClientTheme?>(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme)Enum.Parse(typeof(WebClientTheme), v, false), () => default(WebClientTheme?));
            // The view is also parsed case-sensitively, with the same failure rule as the theme.
            var view = this.GetSettingsValue<WebClientView?>(stagingConfigFileReader, "gcwa.view", v => (WebClientView)Enum.Parse(typeof(WebClientView), v, false), () => default(WebClientView?));

            // Twenty-three values are passed by position; their order must match the constructor's
            // parameter list exactly.
            var webClientFeatureConfiguration = new WebClientFeatureConfiguration(groupSizeRosterThreshold, exampleLoginUsername, savePreferencesInterval, longPollTimeout, defaultLoginUsername, defaultLoginEmail, loginSipEnabled, useCaldaVexSso, helpFooterUrl, homeHeaderUrl, productName, platformName, privateApiHttps, privateApiPort, privateApiCertificateSpecification, enableThreading, enableProfilePictures, enableVersionSwitching, sessionTimeout, secureTextWelcomeMessage, secureTextWelcomeMessageLink, theme, view);
            return webClientFeatureConfiguration;
        }
    }
}
