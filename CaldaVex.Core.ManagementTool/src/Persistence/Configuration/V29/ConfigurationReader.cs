/*
 * Reads a version 2.9 staging configuration file from an IConfigurationEnvironment and turns it
 * into a ConfigurationBundle made of seven feature sections. CanRead decides whether the
 * environment qualifies: the file must exist and, unless the read mode is Default, its declared
 * version must equal "2.9" exactly. ReadAsync repeats that check, opens the file once through the
 * environment, and passes the stream to the factory to get an IStagingConfigFileReader. Each Load
 * method then pulls its keys one at a time through GetSettingsValue. The read mode decides how
 * GetSettingsValue treats a missing key: it fails in Default mode and becomes a null default in
 * any other mode. Failures leave ReadAsync as DataReadException, and any that does not already
 * have that type is wrapped with the BadFormat reason.
 */
namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V29
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using CaldaVex.Core.Common.Data;
    using CaldaVex.Core.Common.Logging;
    using CaldaVex.Core.ManagementTool.Persistence.Configuration.V29.Model;

    /// <summary>
    /// The <see cref="ConfigurationReader"/> is a <see cref="IReader{IConfigurationEnvironment,ConfigurationBundle}"/> that reads the configuration
    /// in the environment.
    /// </summary>
    internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
    {
        /// <summary>
        /// An operation name for the read operations performed by this reader.
        /// </summary>
        private const string OperationName = "Read configuration v2.9";

        /// <summary>
        /// The read operation description for this version's read operations.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription
            = new ReadOperationDescription(OperationName);

        /// <summary>
        /// A singleton instance of the <see cref="ReadableStatus"/> for a successful read operation.
        /// </summary>
        private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

        /// <summary>
        /// The configuration keys whose values must not be written to the log.
        /// </summary>
        private static readonly HashSet<string> SensitiveSettingsKeys = new HashSet<string>(StringComparer.Ordinal)
        {
            "connector.ma.sso.tokengeneratingpassword",
            "connector.ma.sso.serverprivatekey",
            "connector.ma.custompreferencesdatabaseconnectionstring",
            "foundationapi.authentication.encryptionkey",
        };

        /// <summary>
        /// A <see cref="IConfigFileReaderFactory"/> used to create a <see cref="IStagingConfigFileReader"/> for the configuration file.
        /// </summary>
        private readonly IConfigFileReaderFactory configFileReaderFactory;

        /// <summary>
        /// The read mode for the configuration file.
        /// </summary>
        private readonly ConfigurationReadMode configurationReadMode;

        /// <summary>
        /// The file path of the configuration file that backs this configuration.
        /// </summary>
        private readonly string stagingConfigFilePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// A <see cref="IConfigFileReaderFactory"/> used to create a <see cref="IStagingConfigFileReader"/> for the configuration file.
        /// </param>
        /// <param name="configurationReadMode">
        /// Read mode for the configuration data.
        /// </param>
        /// <param name="stagingConfigFilePath">
        /// The file path of the configuration file that backs this configuration.
        /// </param>
        public ConfigurationReader(
            IConfigFileReaderFactory configFileReaderFactory,
            ConfigurationReadMode configurationReadMode,
            string stagingConfigFilePath)
        {
            // The three values are stored as given, without checks, and never change afterwards;
            // CanRead and ReadAsync read the factory, mode and path on every call.
            this.configFileReaderFactory = configFileReaderFactory;
            this.configurationReadMode = configurationReadMode;
            this.stagingConfigFilePath = stagingConfigFilePath;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigurationReader"/> class.
        /// </summary>
        /// <param name="configFileReaderFactory">
        /// A <see cref="IConfigFileReaderFactory"/> used to create a <see cref="IStagingConfigFileReader"/> for the configuration file.
        /// </param>
        /// <param name="configurationReadMode">
        /// Read mode for the configuration data.
        /// </param>
        public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
            : this(configFileReaderFactory, configurationReadMode, "staging.config")
        {
        }

        /// <inheritdoc />
        public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
        {
            // CanRead runs synchronously on the caller's thread, file access included, and its
            // status is returned as an already-completed task.
            return Task.FromResult(this.CanRead(environment));
        }

        /// <inheritdoc />
        public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
        {
            // The readability check runs again here, so ReadAsync does not depend on
            // IsReadableAsync having been called first; in non-Default modes this means the file
            // is opened and handed to the factory twice.
            ReadableStatus readableState = this.CanRead(environment);
            if (!readableState.IsReadable)
            {
                // The rejection reasons are joined with commas into the message so the caller sees
                // why the environment was refused.
                string message = "The environment cannot be read by this reader due to '" + string.Join(",", readableState.RejectedOperations) + "'";
                // This throw sits before the try block, so it leaves as a plain ArgumentException
                // and is not wrapped as a BadFormat read failure. Exceptions escaping CanRead also
                // pass through unwrapped.
                throw new ArgumentException(message);
            }

            try
            {
                // Path.GetFullPath resolves a relative path against the process's current
                // directory and is used only for this log line; because it is inside the try, any
                // exception it raises is still wrapped as BadFormat.
                Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "2.9", Path.GetFullPath(this.stagingConfigFilePath));

                IStagingConfigFileReader stagingConfigFileReader;
                // The stream is disposed as soon as the factory returns, yet every Load call below
                // uses the reader afterwards, so the reader the factory builds must not need the
                // stream to stay open.
                using (Stream configFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
                }

                // Sections load in this fixed order and the first key that fails ends the whole
                // read, so later sections are never visited. The order here also differs from the
                // constructor argument order below, which puts the Foundation API section first.
                var generalConfiguration = this.LoadGeneralConfiguration(stagingConfigFileReader);
                var foundationApiConfiguration = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
                var ucmaAdaptorConfiguration = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
                var mindAlignAdaptorConfiguration = this.LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
                var mobileChatFeatureConfiguration = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
                var sharePointFeatureConfiguration = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
                var webClientFeatureConfiguration = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
                // All work is already done synchronously, so the bundle and the shared operation
                // description go back in a completed task.
                return Task.FromResult(new ReadResult<ConfigurationBundle>(
                    new ConfigurationBundle(
                    foundationApiConfiguration,
                    generalConfiguration,
                    ucmaAdaptorConfiguration,
                    mindAlignAdaptorConfiguration,
                    mobileChatFeatureConfiguration,
                    sharePointFeatureConfiguration,
                    webClientFeatureConfiguration),
                    ReadOperationDescription));
            }
            catch (DataReadException<ReadConfigurationFailureReason>)
            {
                // A DataReadException raised earlier, such as a MissingData failure from
                // GetSettingsValue in Default mode, is rethrown unchanged so its specific failure
                // reason is kept and not replaced by BadFormat.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure, for example from opening the stream, from the factory or from
                // a configuration constructor, is reported as BadFormat with the original
                // exception kept as the inner exception.
                throw new DataReadException<ReadConfigurationFailureReason>(
                    "Encountered an error when trying to read configuration. See the inner exception for details.",
                    exception,
                    ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // A constant label that depends on no instance field, so every instance prints the
            // same text whatever its path or mode.
            return "[Configuration Reader: Version='2.9']";
        }

        /// <summary>
        /// Conversion function from securityDisabled boolean to the Transport Type
        /// </summary>
        /// <param name="securityDisabled">Whether security is disabled or not</param>
        /// <returns>Transport Type enum based on securityDisabled setting, else null if securityDisabled not set</returns>
        private static TransportType? GetTransportType(bool? securityDisabled)
        {
            // A null input means the key was missing and GetSettingsValue supplied the null
            // default, so no transport type is chosen.
            if (securityDisabled == null)
            {
                // Returning null leaves the choice to whatever consumes UcmaAdaptorConfiguration,
                // not this reader.
                return null;
            }

            // true maps to Tcp and false maps to Tls. For example,
            // "debug.connector.ucma.security.disabled" = "True" gives TransportType.Tcp.
            return securityDisabled.Value ? TransportType.Tcp : TransportType.Tls;
        }

        /// <summary>
        /// Checks if this configuration can be read.
        /// </summary>
        /// <param name="environment">
        /// The environment.
        /// </param>
        /// <returns>
        /// A <see cref="ReadableStatus"/> for the read.
        /// </returns>
        private ReadableStatus CanRead(IConfigurationEnvironment environment)
        {
            // Existence is checked first and applies in every read mode; the environment decides
            // how the relative path is resolved.
            if (!environment.FileExists(this.stagingConfigFilePath))
            {
                // The message uses PathResolver only to show the path; the result is a rejection
                // and no exception is thrown.
                string reason = "Determined that environment cannot be read for version '2.9' as no staging configuration file exists at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // In Default mode an existing file is enough: the version inside is not read, so a
            // file of another version is accepted here and fails later only if a key is missing or
            // cannot be converted.
            if (this.configurationReadMode == ConfigurationReadMode.Default)
            {
                return SuccessfulReadableState;
            }

            // The variable starts as null and is assigned only inside the try; the catch below
            // returns, so execution reaches the version check only after a successful assignment.
            var configFileReader = default(IStagingConfigFileReader);
            try
            {
                // The stream is disposed right after the factory call, as in ReadAsync, and
                // GetVersion is called after disposal.
                using (Stream stagingConfigFileStream = environment.OpenFileForReading(this.stagingConfigFilePath))
                {
                    configFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigFileStream);
                }
            }
            catch (DataReadException<ReadConfigurationFailureReason> exception)
            {
                // Only a DataReadException carrying ReadConfigurationFailureReason becomes a
                // rejection with the error attached; any other exception type thrown while opening
                // or parsing propagates out of CanRead and out of both public methods.
                string error = "Determined that environment cannot be read as the configuration file at '" + PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath) + "' cannot be opened.";
                return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, error, exception));
            }

            string configFileVersion = configFileReader.GetVersion();
            // The comparison is ordinal and exact, so "2.9" passes while "2.90", " 2.9" or a null
            // version fail. A null or empty version appears as "<empty>" in the reason.
            if (!string.Equals(configFileVersion, "2.9", StringComparison.Ordinal))
            {
                string reason = "Determined that environment cannot be read as the staging file configuration version '" + (string.IsNullOrEmpty(configFileVersion) ? "<empty>" : configFileVersion) + "' does not match '2.9'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // The logged version is the constant "2.9" and not the value read, though the check
            // just above has proved they are equal.
            Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "2.9");
            // Both success paths return the same static ReadableStatus instance instead of
            // building a new one.
            return SuccessfulReadableState;
        }

        /// <summary>
        /// Retrieves a configuration value from the specified staging configuration file reader.
        /// </summary>
        /// <typeparam name="T">
        /// The expected type of the configuration value.
        /// </typeparam>
        /// <param name="stagingConfigFileReader">
        /// The staging configuration file reader.
        /// </param>
        /// <param name="settingsKey">
        /// The key that identifies the configuration value to obtain.
        /// </param>
        /// <param name="conversionFunc">
        /// A <see cref="Func{T1,TResult}"/> that converts a <see cref="string"/> value to the expected type.
        /// </param>
        /// <param name="defaultFunc">
        /// A <see cref="Func{TResult}"/> that returns the default value to use if the configuration value does not exist and the read mode allows defaults.
        /// </param>
        /// <returns>
        /// The expected configuration value; or the defined default.
        /// </returns>
        private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
        {
            // Reading and conversion sit in separate try blocks so a missing key can be defaulted
            // while a present but unparsable value always fails.
            string configValueAsString;
            try
            {
                // The file reader reports problems with a key by throwing DataReadException; the
                // failure reason tells a missing key apart from other errors.
                configValueAsString = stagingConfigFileReader.GetSettingValue(settingsKey);
            }
            catch (DataReadException<ReadConfigurationFailureReason> dataReadException)
            {
                // In Default mode every read error is rethrown; in other modes only MissingData is
                // recovered. For example, with "mobile.push.port" absent and a non-Default mode,
                // defaultFunc gives null and null is returned; in Default mode the same absence
                // rethrows with MissingData, which ReadAsync passes on unchanged.
                if (this.configurationReadMode == ConfigurationReadMode.Default
                    || dataReadException.FailureReason != ReadConfigurationFailureReason.MissingData)
                {
                    throw;
                }

                T resultDefault = defaultFunc();
                // The fallback is logged at Error level even though reading continues. Every
                // default passed in from this class is () => null, so the message always shows
                // "<null>" for these keys.
                Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, resultDefault == null ? "<null>" : resultDefault.ToString());
                return resultDefault;
            }

            // A conversion failure is never defaulted, whatever the read mode. For example
            // "connector.ma.serverport" = "abc" makes int.Parse throw FormatException, which
            // becomes a BadFormat DataReadException below.
            try
            {
                T result = conversionFunc(configValueAsString);
                // The lookup is ordinal and case-sensitive, so a key hides its value only if it is
                // spelled exactly as in SensitiveSettingsKeys.
                bool isSensitive = SensitiveSettingsKeys.Contains(settingsKey);
                // Both the raw text and the parsed value are replaced by "<hidden>" for sensitive
                // keys; the cast to object lets the conditional combine a string with a value of
                // type T.
                Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : configValueAsString, isSensitive ? (object)"<hidden>" : result);
                return result;
            }
            catch (Exception exception)
            {
                // The catch takes any exception, including one thrown by the conversion or by the
                // logger, and reports it as BadFormat with the key and raw text in the message.
                throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{configValueAsString}' for configuration key '{settingsKey}' from settings. See the inner exception for details.", exception, ReadConfigurationFailureReason.BadFormat);
            }
        }

        /// <summary>
        /// Loads a MindAlign Adaptor configuration from configuration file
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="MindAlignAdaptorConfiguration"/>.</returns>
        private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Plain string settings use an identity conversion, so any text, including an empty
            // string, is accepted as it is.
            var loginServerHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.loginserverhost",
                str => str,
                () => null);

            // The (int?) cast makes T a nullable int so that the () => null default compiles.
            // int.Parse allows a sign and surrounding whitespace but checks no range, so "-1" or
            // "99999" for a port is accepted here.
            var loginServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.loginserverport",
                str => (int?)int.Parse(str),
                () => null);

            var serverHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.serverhost",
                str => str,
                () => null);

            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.serverport",
                str => (int?)int.Parse(str),
                () => null);

            var tomcatHost = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcathost",
                str => str,
                () => null);

            var tomcatPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcatport",
                str => (int?)int.Parse(str),
                () => null);

            // bool.Parse accepts "True" or "false" in any case, with surrounding whitespace;
            // values such as "1" or "yes" throw and the read fails as BadFormat.
            var tomcatUseHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tomcatusehttps",
                str => (bool?)bool.Parse(str),
                () => null);

            var useWebService = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.login.usewebservice",
                str => (bool?)bool.Parse(str),
                () => null);

            var domain = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.domain",
                str => str,
                () => null);

            var tokenLifeTimeMinutes = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.tokenlifetime.minutes",
                str => (int?)int.Parse(str),
                () => null);

            var tokenGeneratingUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.tokengeneratingusername",
                str => str,
                () => null);

            // This key and serverprivatekey below are listed in SensitiveSettingsKeys, so their
            // values are replaced by "<hidden>" in the verbose log.
            var tokenGeneratingPassword = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.tokengeneratingpassword",
                str => str,
                () => null);

            var serverIssuer = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.issuer",
                str => str,
                () => null);

            var serverPrivateKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.sso.serverprivatekey",
                str => str,
                () => null);

            // The connection string key is also listed as sensitive, so its value never reaches
            // the verbose log line either.
            var customPreferencesDatabaseConnection = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ma.custompreferencesdatabaseconnectionstring",
                str => str,
                () => null);

            // The constructor takes its arguments by position, so the order here must match
            // MindAlignAdaptorConfiguration's parameter list; several neighbours share a type,
            // such as the string hosts or the int? ports, and a swap would still compile.
            var result = new MindAlignAdaptorConfiguration(loginServerHost, loginServerPort, serverHost, serverPort, tomcatHost, tomcatPort, tomcatUseHttps, useWebService, domain, tokenLifeTimeMinutes, tokenGeneratingUsername, tokenGeneratingPassword, serverIssuer, serverPrivateKey, customPreferencesDatabaseConnection);

            return result;
        }

        /// <summary>
        /// Loads a Foundation API feature configuration from staging configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="FoundationApiFeatureConfiguration"/>.</returns>
        private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var superUser = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.superuser",
                str => str,
                () => null);

            // Enum.Parse ignores case here and also accepts a numeric string such as "7", even
            // when no member has that value.
            var authenticationMode = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.authenticationmode",
                value => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), value, ignoreCase: true),
                () => null);

            var port = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.port",
                str => (int?)int.Parse(str),
                () => null);

            // The thumbprint is only wrapped in search criteria for the LocalMachine "My" store;
            // no certificate is looked up while reading, so a thumbprint that matches nothing
            // still loads.
            var certificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.certificate.thumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var useHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.service.https",
                str => (bool?)bool.Parse(str),
                () => null);

            // The encryption key is listed in SensitiveSettingsKeys, so the verbose log hides it.
            var accessTokenEncryptionKey = this.GetSettingsValue(
                stagingConfigFileReader,
                "foundationapi.authentication.encryptionkey",
                str => str,
                () => null);

            // Unset settings reach the constructor as null, so FoundationApiFeatureConfiguration
            // receives nulls outside Default mode.
            var result = new FoundationApiFeatureConfiguration(superUser, authenticationMode, port, certificateSearchCriteria, useHttps, accessTokenEncryptionKey);

            return result;
        }

        /// <summary>
        /// Load general configuration from the configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="GeneralConfiguration"/>.</returns>
        private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Each general setting is optional outside Default mode; every key falls back to null,
            // and the assembled GeneralConfiguration then holds null for it.
            var logConfigFile = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.filelocation",
                str => str,
                () => null);
            var loggingLevel = this.GetSettingsValue(
                stagingConfigFileReader,
                "logging.level",
                value => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), value, ignoreCase: true),
                () => null);
            // The connector type text is parsed into AdaptorType ignoring case; an unknown name
            // fails the whole read as BadFormat.
            var serviceWrapper = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.connectortype",
                value => (AdaptorType?)Enum.Parse(typeof(AdaptorType), value, ignoreCase: true),
                () => null);
            var serviceInfoPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.serviceinfo.port",
                str => (int?)int.Parse(str),
                () => null);
            var composingStateEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.composingstateenabled",
                str => (bool?)bool.Parse(str),
                () => null);
            var disableIm = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.disableim",
                str => (bool?)bool.Parse(str),
                () => null);
            // The concurrency limits are parsed as plain integers with no lower bound, so zero or
            // negative values pass through unchanged.
            var fileDownloadMaxConcurrent = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.download.maxconcurrent",
                str => (int?)int.Parse(str),
                () => null);
            var fileUploadMaxConcurrent = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxconcurrent",
                str => (int?)int.Parse(str),
                () => null);
            var maxMsgLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.message.maxlength",
                str => (int?)int.Parse(str),
                () => null);
            var maxStoryLength = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.story.maxlength",
                str => (int?)int.Parse(str),
                () => null);
            // The size is taken as written under a key named in kilobytes; no unit conversion is
            // done here.
            var maxFileSizeKb = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.filetransfer.upload.maxsize.kb",
                str => (int?)int.Parse(str),
                () => null);
            // The read order and the argument order differ here, for example loggingLevel comes
            // before logConfigFile and maxFileSizeKb follows the upload limit, so the mapping must
            // be checked against GeneralConfiguration's parameter list when edited.
            var result = new GeneralConfiguration(
                loggingLevel,
                logConfigFile,
                serviceWrapper,
                serviceInfoPort,
                fileDownloadMaxConcurrent,
                fileUploadMaxConcurrent,
                maxFileSizeKb,
                disableIm,
                composingStateEnabled,
                maxMsgLength,
                maxStoryLength);

            return result;
        }

        /// <summary>
        /// Load Ucma Adapter configuration from the configuration file.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="UcmaAdaptorConfiguration"/>.</returns>
        private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // All UCMA settings follow the same pattern: a missing key becomes null outside
            // Default mode, and a malformed one always fails the read.
            var autoProvisioningEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.enabled",
                str => (bool?)bool.Parse(str),
                () => null);
            var applicationId = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.autoprovisioning.applicationid",
                str => str,
                () => null);
            // The server version is parsed into UcmaServerVersion ignoring case; a numeric string
            // is also accepted by Enum.Parse.
            var serverVersion = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverversion",
                value => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), value, ignoreCase: true),
                () => null);
            var serverName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.servername",
                str => str,
                () => null);
            var serverPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.serverport",
                str => (int?)int.Parse(str),
                () => null);
            var connectionPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.listenport",
                str => (int?)int.Parse(str),
                () => null);
            // As with the other thumbprints, only LocalMachine "My" search criteria are built
            // here; finding the certificate is left to whoever consumes them.
            var securityCert = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.certificatethumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);
            var groupChatAutoProvisioningEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.autoprovision",
                str => (bool?)bool.Parse(str),
                () => null);
            var lookUpAddress = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.groupchat.lookupserveraddress",
                str => str,
                () => null);
            var activeDirectoryServerDiscovery = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.autodiscover",
                str => (bool?)bool.Parse(str),
                () => null);
            var activeDirectoryForestName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.forestname",
                str => str,
                () => null);
            var activeDirectoryServerName = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.servername",
                str => str,
                () => null);
            var activeDirectoryUseDefaultPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultport",
                str => (bool?)bool.Parse(str),
                () => null);
            // The port is read even when usedefaultport is true; this reader does not relate the
            // two settings.
            var activeDirectoryPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.port",
                str => (int?)int.Parse(str),
                () => null);
            var activeDirectoryUseDefaultNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usedefaultnamingcontext",
                str => (bool?)bool.Parse(str),
                () => null);
            var activeDirectoryNamingContext = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.namingcontext",
                str => str,
                () => null);
            var activeDirectoryUseMultipleForests = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.usemultipleforests",
                str => (bool?)bool.Parse(str),
                () => null);
            var activeDirectorySearchFilter = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.activedirectory.searchfilter",
                str => str,
                () => null);
            var localPreferencesRepository = this.GetSettingsValue(
                stagingConfigFileReader,
                "connector.ucma.localpreferencesrepository",
                str => str,
                () => null);
            var multiWayChatLoggingEnabled = this.GetSettingsValue(
            stagingConfigFileReader,
            "connector.ucma.groupchat.logging.enabled",
            str => (bool?)bool.Parse(str),
            () => null);
            var debugEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.enabled",
                str => (bool?)bool.Parse(str),
                () => null);
            // The boolean is converted straight away, so this variable holds a TransportType? and
            // not a bool: True gives Tcp, False gives Tls, and a missing key stays null.
            var securityDisabled = GetTransportType(this.GetSettingsValue(
                 stagingConfigFileReader,
                 "debug.connector.ucma.security.disabled",
                 str => (bool?)bool.Parse(str),
                 () => null));
            // The SIP authentication protocol uses a case-insensitive enum parse, like the other
            // enum settings in this section.
            var sipAuthenticationProtocol = this.GetSettingsValue(
                stagingConfigFileReader,
                "debug.connector.ucma.sipauthenticationprotocol",
                value => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), value, ignoreCase: true),
                () => null);

            // The constructor takes its 23 arguments by position; multiWayChatLoggingEnabled is
            // read mid-method but passed last, so its place in the list must stay in line with
            // UcmaAdaptorConfiguration's parameters.
            var result = new UcmaAdaptorConfiguration(
                autoProvisioningEnabled,
                applicationId,
                serverVersion,
                serverName,
                serverPort,
                connectionPort,
                securityCert,
                groupChatAutoProvisioningEnabled,
                lookUpAddress,
                activeDirectoryServerDiscovery,
                activeDirectoryForestName,
                activeDirectoryServerName,
                activeDirectoryUseDefaultPort,
                activeDirectoryPort,
                activeDirectoryUseDefaultNamingContext,
                activeDirectoryNamingContext,
                activeDirectoryUseMultipleForests,
                activeDirectorySearchFilter,
                localPreferencesRepository,
                debugEnabled,
                securityDisabled,
                sipAuthenticationProtocol,
                multiWayChatLoggingEnabled);

            return result;
        }

        /// <summary>
        /// Loads a Mobile Chat feature configuration from staging configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="MobileChatFeatureConfiguration"/>.</returns>
        private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // Mobile settings are read one by one in the order below; if any value fails to parse,
            // the mobile section and every section after it are never built.
            var hostName = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.hostname",
                str => str,
                () => null);

            var socketServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.socketserverport",
                str => (int?)int.Parse(str),
                () => null);

            var challengeResponseURL = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.challengeresponseurl",
                str => str,
                () => null);

            var fileServerBaseURL = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.proxy.fileserverbaseurl",
                str => str,
                () => null);

            var webServicePort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.webservice.port",
                str => (int?)int.Parse(str),
                () => null);

            var fileServerPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.fileserver.port",
                str => (int?)int.Parse(str),
                () => null);

            // Only the flag is read here; the certificate criteria below load whether or not
            // security is enabled.
            var securityEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.security.enabled",
                str => (bool?)bool.Parse(str),
                () => null);

            var securityCertificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.security.certificatethumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var mds = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.mds",
                str => str,
                () => null);

            var pushPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.push.port",
                str => (int?)int.Parse(str),
                () => null);

            var ldapPath = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.ldappath",
                str => str,
                () => null);

            // Each item from ParseAsCollection is parsed as a MobileChatPlatformIdentifier
            // ignoring case. ToList forces this inside the conversion, so an unknown platform name
            // throws within GetSettingsValue's try and becomes BadFormat instead of failing later
            // during enumeration.
            var platforms = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.platforms",
                platformsString =>
                    StagingConfigurationValueParserSerializer.ParseAsCollection(platformsString)
                        .Select(platformString =>
                            (MobileChatPlatformIdentifier)Enum.Parse(
                                typeof(MobileChatPlatformIdentifier),
                                platformString,
                                true /* ignoreCase */))
                        .ToList(),
                () => null);

            // The push certificate thumbprint is wrapped in the same LocalMachine "My" search
            // criteria as the other certificates.
            var apnCertSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.certificatethumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var apnHostName = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.hostname",
                str => str,
                () => null);

            var apnPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "mobile.apns.port",
                str => (int?)int.Parse(str),
                () => null);

            // The constructor takes its arguments by position, so this order must match
            // MobileChatFeatureConfiguration's parameter list.
            var result = new MobileChatFeatureConfiguration(hostName, socketServerPort, challengeResponseURL, fileServerBaseURL, webServicePort, fileServerPort, securityEnabled, securityCertificateSearchCriteria, mds, pushPort, ldapPath, platforms, apnCertSearchCriteria, apnHostName, apnPort);

            return result;
        }

        /// <summary>
        /// Loads a SharePoint feature configuration from staging configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="SharePointFeatureConfiguration"/>.</returns>
        private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            var port = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.port",
                str => (int?)int.Parse(str),
                () => null);

            var certificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.gcwasharepointapi.certificate.thumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            // The method group serves as the conversion, so T is inferred from ParseAsCollection's
            // return type and the null default fits without a cast.
            var authorizedHosts = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.authentication.authorizedhosts",
                StagingConfigurationValueParserSerializer.ParseAsCollection,
                () => null);

            var result = new SharePointFeatureConfiguration(port, certificateSearchCriteria, authorizedHosts);

            return result;
        }

        /// <summary>
        /// Loads a Web Client feature configuration from staging configuration.
        /// </summary>
        /// <param name="stagingConfigFileReader">The <see cref="IStagingConfigFileReader"/> to read data.</param>
        /// <returns>The <see cref="WebClientFeatureConfiguration"/>.</returns>
        private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
        {
            // The authentication method is parsed ignoring case, unlike theme and view further
            // down.
            var authenticationMethod = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.authenticationmethod",
                value => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), value, ignoreCase: true),
                () => null);

            var groupSizePresenceThreshhold = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.groupsizepresencethreshhold",
                str => (int?)int.Parse(str),
                () => null);

            var exampleUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.exampleusername",
                str => str,
                () => null);

            var savePreferencesInterval = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.saveprefsinterval.seconds",
                str => (int?)int.Parse(str),
                () => null);

            // This key has the global prefix but is read here and passed to the web client
            // section.
            var sessionLongpollSeconds = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.longpoll.seconds",
                str => (int?)int.Parse(str),
                () => null);

            var defaultUsername = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.defaultusername",
                str => str,
                () => null);

            var useSingleSignOn = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.usesso",
                str => (bool?)bool.Parse(str),
                () => null);

            var helpUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.helpurl",
                str => str,
                () => null);

            var homeUrl = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.homeurl",
                str => str,
                () => null);

            var productName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.productname",
                str => str,
                () => null);

            var platformName = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.platformname",
                str => str,
                () => null);

            // This and the next two keys, under the privateapi prefix, set the endpoint of the web
            // client service: HTTPS flag, port and certificate criteria.
            var useHttps = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.https",
                str => (bool?)bool.Parse(str),
                () => null);

            var serviceEndpointPort = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.port",
                str => (int?)int.Parse(str),
                () => null);

            var certificateSearchCriteria = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.certificate.thumbprint",
                str => new CertificateSearchCriteria(str, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
                () => null);

            var threading = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enablethreading",
                str => (bool?)bool.Parse(str),
                () => null);

            var profilePictureAvailable = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableprofilepictures",
                str => (bool?)bool.Parse(str),
                () => null);

            var versionSwitchingAvailable = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.enableversionswitching",
                str => (bool?)bool.Parse(str),
                () => null);

            // The timeout is read as whole seconds; no range is enforced, so zero or negative
            // values pass through.
            var sessionTimeout = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.session.timeout.seconds",
                str => (int?)int.Parse(str),
                () => null);

            var welcomeMessageText = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagetext",
                str => str,
                () => null);

            var welcomeMessageLink = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.welcomemessagelink",
                str => str,
                () => null);

            // Theme and view are parsed with ignoreCase false, so a value that differs from a
            // member name only in letter case throws and fails the whole read as BadFormat.
            var theme = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.theme",
                value => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), value, ignoreCase: false),
                () => null);

            var view = this.GetSettingsValue(
                stagingConfigFileReader,
                "gcwa.view",
                value => (WebClientView?)Enum.Parse(typeof(WebClientView), value, ignoreCase: false),
                () => null);

            var addinFeatureEnabled = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.addins.enabled",
                str => (bool?)bool.Parse(str),
                () => null);

            // ParseAsDictionary is passed as a method group, so the rewrite rules take whatever
            // dictionary type it returns, and null when the key is missing outside Default mode.
            var addinFeatureUrlRewriteRules = this.GetSettingsValue(
                stagingConfigFileReader,
                "global.service.privateapi.addins.urlrewriterules",
                StagingConfigurationValueParserSerializer.ParseAsDictionary,
                () => null);

            // The constructor takes 24 positional arguments; many neighbours share a type, so a
            // swap would still compile and must be checked by hand against
            // WebClientFeatureConfiguration.
            var result = new WebClientFeatureConfiguration(
                    authenticationMethod,
                    groupSizePresenceThreshhold,
                    exampleUsername,
                    savePreferencesInterval,
                    sessionLongpollSeconds,
                    defaultUsername,
                    useSingleSignOn,
                    helpUrl,
                    homeUrl,
                    productName,
                    platformName,
                    useHttps,
                    serviceEndpointPort,
                    certificateSearchCriteria,
                    threading,
                    profilePictureAvailable,
                    versionSwitchingAvailable,
                    sessionTimeout,
                    welcomeMessageText,
                    welcomeMessageLink,
                    theme,
                    view,
                    addinFeatureEnabled,
                    addinFeatureUrlRewriteRules);

            // This is the last section ReadAsync loads; after it returns, all seven sections are
            // ready for the bundle.
            return result;
        }
    }
}
