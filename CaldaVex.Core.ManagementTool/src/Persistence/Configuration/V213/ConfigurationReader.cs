/*
 * Loads a version-specific staging configuration file through an IReader contract. It first
 * decides whether an environment can be read, then builds a ConfigurationBundle from it. CanRead
 * checks that the file exists and, outside Default read mode, opens the file to compare its
 * version; both IsReadableAsync and ReadAsync go through it. ReadAsync opens the file once, hands
 * the stream to the factory to get a staging reader, then passes that reader to seven loaders,
 * each pulling typed values by key through GetSettingsValue. GetSettingsValue is where the read
 * mode matters: missing keys are fatal in Default mode and fall back to a default otherwise, and
 * values under secret-looking keys are masked in verbose logs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V213.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V213
{
	/// <summary>
	/// Holds no state after construction apart from the three readonly fields, so one instance can
	/// serve repeated checks and reads against different environments.
	/// </summary>
	internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
	{
		/// <summary>
		/// Shared description of the read operation, attached to every rejection and to the
		/// successful status; it embeds the version constant so messages identify which reader
		/// produced them.
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription($"Read configuration v{ConfigurationConstants.Version}");

		/// <summary>
		/// One shared status instance, returned by each successful CanRead both in Default mode and
		/// after a matching version check.
		/// </summary>
		private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

		private const string OperationName = "Read configuration v2.13";

		/// <summary>
		/// Replaces both the raw text and the parsed value in verbose logs when IsSecretSettingsKey
		/// flags the key.
		/// </summary>
		private const string HiddenSettingsValue = "<hidden>";

		/// <summary>
		/// Produces the staging reader from an open stream; it is called once in ReadAsync and,
		/// outside Default mode, once more in CanRead.
		/// </summary>
		private readonly IConfigFileReaderFactory configFileReaderFactory;
		/// <summary>
		/// Default mode makes every key required and skips the version check; any other mode checks
		/// the version and tolerates keys reported as missing.
		/// </summary>
		private readonly ConfigurationReadMode configurationReadMode;
		/// <summary>
		/// Path handed to the environment for the existence check and for opening; it is resolved
		/// to an absolute path only for log and error messages.
		/// </summary>
		private readonly string stagingConfigFilePath;

		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
		{
			this.configFileReaderFactory = configFileReaderFactory;
			this.configurationReadMode = configurationReadMode;
			this.stagingConfigFilePath = stagingConfigFilePath;
		}

		/// <summary>
		/// Uses the relative path "staging.config", so the file is looked up wherever the
		/// environment resolves relative paths.
		/// </summary>
		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
			: this(configFileReaderFactory, configurationReadMode, "staging.config")
		{
		}

		/// <summary>
		/// Runs synchronously and wraps the status in a completed task; in Default mode the file is
		/// not opened, only its existence is checked.
		/// </summary>
		public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
		{
			return Task.FromResult(CanRead(environment));
		}

		/// <summary>
		/// Builds the whole bundle synchronously and returns a completed task; unlike
		/// IsReadableAsync, failures surface as exceptions rather than as a status.
		/// </summary>
		public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
		{
			// The check runs again here, so ReadAsync does not depend on IsReadableAsync having
			// been called; a rejection becomes an ArgumentException thrown before the try block,
			// so it is not wrapped as a read failure.
			var readableStatus = CanRead(environment);
			if (readableStatus.IsReadable == false)
			{
				var message = $"The environment cannot be read by this reader due to '{string.Join(",", readableStatus.RejectedOperations)}'";
				throw new ArgumentException(message);
			}

			try
			{
				Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", ConfigurationConstants.Version, PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath));

				IStagingConfigFileReader stagingConfigFileReader;
				// The stream is disposed right after the factory call, and the loaders below use
				// the reader afterwards, so the returned reader must already hold what it needs
				// without the stream.
				using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
				{
					stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
				}

				// Each loader throws on its first failing key, so a bad value in an earlier
				// section stops the later sections from being read at all.
				var generalConfiguration = LoadGeneralConfiguration(stagingConfigFileReader);
				var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
				var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
				var mindAlignAdaptorConfiguration = LoadMindAlignAdaptorConfiguration(stagingConfigFileReader);
				var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
				var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(stagingConfigFileReader);
				var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(stagingConfigFileReader);

				// The operations reported by CanRead are carried into the result, so callers see
				// the same required and rejected operations as the readability check.
				return Task.FromResult(new ReadResult<ConfigurationBundle>(
					new ConfigurationBundle(
						foundationApiFeatureConfiguration,
						generalConfiguration,
						ucmaAdaptorConfiguration,
						mindAlignAdaptorConfiguration,
						mobileChatFeatureConfiguration,
						sharePointFeatureConfiguration,
						webClientFeatureConfiguration),
					readableStatus.RequiredOperations,
					readableStatus.RejectedOperations));
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Exceptions that already carry a failure reason, such as MissingData from Default
				// mode or BadFormat from a conversion, pass through unchanged so that reason is
				// kept.
				throw;
			}
			catch (Exception ex)
			{
				// Anything else, for example an I/O error while opening the file or a failure
				// inside the factory, is wrapped with the Unknown reason, and the original is kept
				// as the inner exception.
				throw new DataReadException<ReadConfigurationFailureReason>("Failed to read existing configuration. See the inner exception for details.", ex, ReadConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// Maps the optional security-disabled flag to a transport: null stays null, true gives Tcp
		/// and false gives Tls.
		/// </summary>
		private static TransportType? GetTransportType(bool? securityDisabled)
		{
			if (securityDisabled.HasValue == false)
			{
				return null;
			}

			return securityDisabled.Value
				? TransportType.Tcp
				: TransportType.Tls;
		}

		/// <summary>
		/// Matches by case-insensitive substring. For example,
		/// "connector.ma.sso.tokengeneratingpassword" contains "password" and
		/// "connector.ma.custompreferencesdatabaseconnectionstring" contains "connectionstring", so
		/// both are masked. A null or empty key is never treated as secret.
		/// </summary>
		private static bool IsSecretSettingsKey(string settingsKey)
		{
			if (string.IsNullOrEmpty(settingsKey))
			{
				return false;
			}

			// Lowering with the invariant culture keeps the match independent of the machine's
			// locale, so a key spelled "ServerPrivateKey" still matches "privatekey".
			var key = settingsKey.ToLowerInvariant();
			return key.Contains("password") || key.Contains("privatekey") || key.Contains("encryptionkey") || key.Contains("connectionstring");
		}

		public override string ToString()
		{
			return $"[Configuration Reader: Version='{ConfigurationConstants.Version}']";
		}

		/// <summary>
		/// Checks run cheapest first: file existence, then the read mode, and only then opening the
		/// file to read its version.
		/// </summary>
		private ReadableStatus CanRead(IConfigurationEnvironment environment)
		{
			// A missing file is rejected in every mode, and the reason gives the resolved absolute
			// path to show where the lookup happened.
			if (environment.FileExists(this.stagingConfigFilePath) == false)
			{
				var reason = $"Determined that environment cannot be read for version '{ConfigurationConstants.Version}' as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";

				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}

			// In Default mode the file's existence alone counts as readable and the version is not
			// compared, so a file of another version is only caught later if its keys fail to read
			// or parse.
			if (this.configurationReadMode == ConfigurationReadMode.Default)
			{
				return SuccessfulReadableState;
			}

			IStagingConfigFileReader stagingConfigFileReader;

			// Only a DataReadException from opening or parsing becomes a rejection carrying the
			// error. Other exceptions, such as I/O errors from OpenFileForReading, escape CanRead
			// and so escape both IsReadableAsync and ReadAsync, where the call sits before the try
			// block.
			try
			{
				using (var stream = environment.OpenFileForReading(this.stagingConfigFilePath))
				{
					stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stream);
				}
			}
			catch (DataReadException<ReadConfigurationFailureReason> ex)
			{
				var reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";

				return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, ex));
			}

			// The comparison is ordinal, so a version differing only in letter case or by
			// surrounding whitespace is rejected; a null or empty version is shown as "<empty>" in
			// the reason.
			var version = stagingConfigFileReader.GetVersion();
			if (string.Equals(version, ConfigurationConstants.Version, StringComparison.Ordinal) == false)
			{
				var reason =
					$"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match '{ConfigurationConstants.Version}'.";

				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}

			Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", ConfigurationConstants.Version);
			return SuccessfulReadableState;
		}

		/// <summary>
		/// Reads one key and converts it, keeping read failures and conversion failures apart. The
		/// first try block decides between rethrowing and falling back to defaultFunc; the second
		/// turns any conversion error into BadFormat. A nullable default such as default(int?)
		/// makes T nullable, so a missing number comes back as null rather than 0.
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
				// A missing key is tolerated only when the mode is not Default and the reason is
				// MissingData; any other reason, or Default mode, rethrows the original exception
				// unchanged.
				if (this.configurationReadMode == ConfigurationReadMode.Default || ex.FailureReason != ReadConfigurationFailureReason.MissingData)
				{
					throw;
				}

				// The fallback is logged at error level, so tolerated gaps stay visible; a null
				// default is written as "<null>" because ToString cannot be called on it.
				var defaultValue = defaultFunc();
				Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
				return defaultValue;
			}

			// Any exception from conversionFunc lands here. For example, the text "4k" for
			// "global.message.maxlength" makes int.Parse throw a FormatException, which is
			// rewrapped as BadFormat naming the key and the raw text.
			try
			{
				var value = conversionFunc(settingsValue);
				// Secret keys are masked in the verbose log; the mask is cast to object so the
				// conditional can mix it with a parsed value of any T.
				var isSecret = IsSecretSettingsKey(settingsKey);
				Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSecret ? HiddenSettingsValue : settingsValue, isSecret ? (object)HiddenSettingsValue : value);
				return value;
			}
			catch (Exception ex)
			{
				throw new DataReadException<ReadConfigurationFailureReason>($"Failed to parse value '{settingsValue}' for configuration key '{settingsKey}' from settings. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Reads the MindAlign connector keys in a fixed order. Hosts, domain, SSO identity and
		/// keys stay raw strings, ports and token lifetime are parsed as integers, and the two
		/// switches as booleans; each is null when missing outside Default mode.
		/// </summary>
		private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var loginServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", v => v, () => default(string));
			int? loginServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", v => int.Parse(v), () => default(int?));
			var maServerHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", v => v, () => default(string));
			int? maServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", v => int.Parse(v), () => default(int?));
			var tomcatHost = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", v => v, () => default(string));
			int? tomcatPort = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", v => int.Parse(v), () => default(int?));
			bool? useHttps = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", v => bool.Parse(v), () => default(bool?));
			bool? useWebService = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", v => bool.Parse(v), () => default(bool?));
			var domain = GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", v => v, () => default(string));
			int? tokenLifetime = GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", v => int.Parse(v), () => default(int?));
			var tokenGeneratingUsername = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", v => v, () => default(string));
			// This key, and the private key and connection string below, contain secret markers,
			// so IsSecretSettingsKey masks their values in the verbose log.
			var tokenGeneratingPassword = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", v => v, () => default(string));
			var issuer = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", v => v, () => default(string));
			var serverPrivateKey = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", v => v, () => default(string));
			var customPreferencesDatabaseConnectionString = GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", v => v, () => default(string));

			var mindAlignAdaptorConfiguration = new MindAlignAdaptorConfiguration(
				loginServerHost,
				loginServerPort,
				maServerHost,
				maServerPort,
				tomcatHost,
				tomcatPort,
				useHttps,
				useWebService,
				domain,
				tokenLifetime,
				tokenGeneratingUsername,
				tokenGeneratingPassword,
				issuer,
				serverPrivateKey,
				customPreferencesDatabaseConnectionString);

			return mindAlignAdaptorConfiguration;
		}

		/// <summary>
		/// Reads the Foundation API settings; the authentication mode is parsed into its enum, and
		/// the certificate thumbprint is turned into search criteria.
		/// </summary>
		private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var superUsername = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => default(string));
			// Enum.Parse ignores case here, so the text may use any letter case; as with any
			// Enum.Parse call, a numeric string is also accepted.
			var authMethod = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => default(FoundationApiAuthenticationMethod?));
			int? serviceHostPort = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => int.Parse(v), () => default(int?));

			// Wraps the thumbprint text into criteria for a thumbprint search in the local
			// machine's personal (My) store; every certificate key in this reader uses the same
			// pattern.
			var serviceCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			var useHttps = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => bool.Parse(v), () => default(bool?));
			var encryptionKey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => default(string));

			var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(superUsername, authMethod, serviceHostPort, serviceCertificateThumbprint, useHttps, encryptionKey);

			return foundationApiFeatureConfiguration;
		}

		/// <summary>
		/// Reads logging and global service limits. Level and connector type are enums parsed
		/// ignoring case, the limits and ports are integers, and the two message switches are
		/// booleans. The constructor takes these values in a different order from the reads, so
		/// arguments must be matched by parameter, not by read position.
		/// </summary>
		private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var logFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => default(string));
			LoggingLevel? loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), v, true), () => default(LoggingLevel?));
			AdaptorType? adaptorType = GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", v => (AdaptorType)Enum.Parse(typeof(AdaptorType), v, true), () => default(AdaptorType?));
			int? serviceInfoPublicPort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => default(int?));
			bool? isComposingStateEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => default(bool?));
			bool? isInstantMessagingDisabled = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => default(bool?));
			// These two lack an explicit int? declaration but still become int?, because the
			// default function returns int?, which fixes T.
			var maxNumberOfFileDownloads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => default(int?));
			var maxNumberOfFileUploads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => default(int?));
			int? messageMaxLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => default(int?));
			int? storyMaxLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => default(int?));
			int? maxFileSizeKilobytes = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => default(int?));

			var generalConfiguration = new GeneralConfiguration(loggingLevel, logFileLocation, adaptorType, serviceInfoPublicPort, maxNumberOfFileDownloads, maxNumberOfFileUploads, maxFileSizeKilobytes, isInstantMessagingDisabled, isComposingStateEnabled, messageMaxLength, storyMaxLength);

			return generalConfiguration;
		}

		/// <summary>
		/// Reads the UCMA connector keys, including Active Directory discovery and the debug
		/// settings. The logging flag is read before the debug keys but passed last to the
		/// constructor.
		/// </summary>
		private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var isAutoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => default(bool?));
			var autoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => default(string));
			var serverVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), v, true), () => default(UcmaServerVersion?));
			var serverName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => default(string));
			int? serverPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => default(int?));
			int? listenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => default(int?));
			var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));
			var useAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => default(bool?));
			var lookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => default(string));
			var autoDiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => default(bool?));
			var adForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => default(string));
			var adServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => default(string));
			var useDefaultAdPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => default(bool?));
			int? adPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => default(int?));
			var useDefaultAdContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => default(bool?));
			var adContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => default(string));
			var useMultipleForests = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", v => bool.Parse(v), () => default(bool?));
			var adSearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => default(string));
			// Unlike the other text keys, a missing default domain falls back to an empty string
			// rather than null.
			var adDefaultDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);
			var localPreferencesRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => default(string));

			var isLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => bool.Parse(v), () => default(bool?));
			var isDebugMode = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => bool.Parse(v), () => default(bool?));
			// The debug security flag is read as a nullable bool and mapped through
			// GetTransportType, so the configuration stores a transport type instead of the flag
			// itself.
			var transportType = GetTransportType(GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => bool.Parse(v), () => default(bool?)));
			var sipAuthenticationProtocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => default(SipAuthenticationProtocol?));

			var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
				isAutoProvisioningEnabled,
				autoProvisioningApplicationId,
				serverVersion,
				serverName,
				serverPort,
				listenPort,
				certificateSearchCriteria,
				useAutoProvision,
				lookupServerAddress,
				autoDiscover,
				adForestName,
				adServerName,
				useDefaultAdPort,
				adPort,
				useDefaultAdContext,
				adContext,
				useMultipleForests,
				adSearchFilter,
				adDefaultDomain,
				localPreferencesRepository,
				isDebugMode,
				transportType,
				sipAuthenticationProtocol,
				isLoggingEnabled);

			return ucmaAdaptorConfiguration;
		}

		/// <summary>
		/// Reads the mobile chat keys. URLs and hostnames stay text, ports are integers, and the
		/// platform list and certificate thumbprints are converted into typed values.
		/// </summary>
		private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var hostName = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => default(string));
			int? socketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", v => int.Parse(v), () => default(int?));
			var challengeResponseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", v => v, () => default(string));
			var fileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => default(string));
			int? webServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", v => int.Parse(v), () => default(int?));
			int? mobileServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", v => int.Parse(v), () => default(int?));
			var mobileServiceHttpsRequired = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", v => bool.Parse(v), () => default(bool?));
			var certificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));
			var bbMdsUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", v => v, () => default(string));
			int? bbPushPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", v => int.Parse(v), () => default(int?));
			var bb10MdsUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => default(string));
			// Unlike mobile.bb.pushport above, this port is kept as raw text, so any content
			// passes without a BadFormat failure.
			var bb10PushPort = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", v => v, () => default(string));
			var ldapPath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", v => v, () => default(string));
			// ParseAsCollection splits the whole value, and each item is parsed case-insensitively
			// into a platform identifier. One unknown item makes the lambda throw, so the whole
			// key fails as BadFormat rather than that item being skipped.
			var platforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => default(List<MobileChatPlatformIdentifier>));
			var apnsCertificateSearchCriteria = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));
			var apnsHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => default(string));
			int? apnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => default(int?));

			var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(hostName, socketServerPort, challengeResponseUrl, fileServerBaseUrl, webServicePort, mobileServicePort, mobileServiceHttpsRequired, certificateSearchCriteria, bbMdsUrl, bbPushPort, bb10MdsUrl, bb10PushPort, ldapPath, platforms, apnsCertificateSearchCriteria, apnsHostname, apnsPort);

			return mobileChatFeatureConfiguration;
		}

		/// <summary>
		/// Reads the port, certificate and authorised host list for the service whose keys sit
		/// under global.service.gcwasharepointapi and global.authentication.
		/// </summary>
		private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			int? servicePort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => int.Parse(v), () => default(int?));
			var serviceSearchCriteria = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));
			// The parser is passed as a method group, so its own exceptions become BadFormat
			// through GetSettingsValue; a missing key yields a null sequence, not an empty one.
			var authorisedHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => default(IEnumerable<string>));

			var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(servicePort, serviceSearchCriteria, authorisedHosts);

			return sharePointFeatureConfiguration;
		}

		/// <summary>
		/// Reads the web client and private API keys; several keys carry the global prefix yet are
		/// gathered here. The parsed values are passed to the constructor in the same order as they
		/// are read.
		/// </summary>
		private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var authenticationMethod = this.GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => default(WebAuthenticationMethod?));
			var groupSizePresenceThreshold = this.GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => default(int?));
			var exampleUsername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => default(string));
			int? preferencesSaveInterval = this.GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => default(int?));
			int? longPollingInterval = this.GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => default(int?));
			var defaultUsername = this.GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => default(string));
			var useSingleSignOn = this.GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => default(bool?));
			var helpUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => default(string));
			var homeUrl = this.GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => default(string));
			var productName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => default(string));
			var platformName = this.GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => default(string));
			var privateApiUseHttps = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => default(bool?));
			int? privateApiPort = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => default(int?));
			var privateApiSearchCriteria = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));
			var enableThreadedMessages = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => default(bool?));
			var showProfilePictures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => default(bool?));
			var enableEnhancedFeatures = this.GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => default(bool?));
			int? sessionTimeout = this.GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => default(int?));
			var welcomeMessageText = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => default(string));
			var welcomeMessageLink = this.GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => default(string));
			// Unlike the other enum keys, theme and view are parsed case-sensitively, so the text
			// must match a member name's letter case exactly or the key fails as BadFormat.
			var theme = this.GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v, false), () => default(WebClientTheme?));
			var view = this.GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v, false), () => default(WebClientView?));
			var addInsEnabled = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.addins.enabled", v => bool.Parse(v), () => default(bool?));
			// ParseAsDictionary turns this single setting into key-to-value rewrite rules; outside
			// Default mode, a missing key gives a null dictionary.
			var addInRewriteRules = this.GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => default(IDictionary<string, string>));

			var webClientFeatureConfiguration = new WebClientFeatureConfiguration(authenticationMethod, groupSizePresenceThreshold, exampleUsername, preferencesSaveInterval, longPollingInterval, defaultUsername, useSingleSignOn, helpUrl, homeUrl, productName, platformName, privateApiUseHttps, privateApiPort, privateApiSearchCriteria, enableThreadedMessages, showProfilePictures, enableEnhancedFeatures, sessionTimeout, welcomeMessageText, welcomeMessageLink, theme, view, addInsEnabled, addInRewriteRules);

			return webClientFeatureConfiguration;
		}
	}
}
