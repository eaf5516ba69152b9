/*
 * Reads a version 2.14 staging configuration file from an environment and turns its flat key/value
 * settings into a ConfigurationBundle made of seven section objects. ReadAsync first calls
 * CanRead, which requires the file to exist and, outside the Default read mode, opens it and
 * requires its version to be exactly "2.14". ReadAsync then opens the file again, gets a
 * staging-file reader from the factory and passes that reader to seven Load methods in turn. Each
 * Load method reads its keys through GetSettingsValue, which converts the text, hides the values
 * of secret-looking keys in logs and, outside Default mode, substitutes a default for a missing
 * key. The read mode and the file path are fixed at construction and shared by every step.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V214.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V214
{
	/// <summary>
	/// Implements the reader contract from a configuration environment to a bundle; all instance
	/// fields are readonly, so one instance gives the same readability decision for the same
	/// environment contents on every call.
	/// </summary>
	internal sealed class ConfigurationReader 
		: IReader<IConfigurationEnvironment, ConfigurationBundle>
	{
		/// <summary>
		/// OperationName is a const, so using it here before its declaration still yields the full
		/// text; the description tags every rejection and the successful result.
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
		/// <summary>
		/// One shared status object is handed back for every successful check instead of building a
		/// new one each time.
		/// </summary>
		private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);
		/// <summary>
		/// Matched as case-insensitive substrings anywhere in a key, so
		/// "connector.ma.sso.tokengeneratingpassword" counts as sensitive through "password".
		/// </summary>
		private static readonly string[] SensitiveKeyParts = { "password", "privatekey", "encryptionkey", "connectionstring" };

		private const string OperationName = "Read configuration v2.14";
		private readonly IConfigFileReaderFactory configFileReaderFactory;
		/// <summary>
		/// Decides two things: whether CanRead opens the file to check its version, and whether
		/// GetSettingsValue falls back to defaults for missing keys. Both happen only when the mode
		/// is not Default.
		/// </summary>
		private readonly ConfigurationReadMode configurationReadMode;
		/// <summary>
		/// Used for the existence check, for both file opens and for the messages; the environment
		/// resolves it, while the log line expands it against the process's current directory.
		/// </summary>
		private readonly string stagingConfigFilePath;
		
		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
		{
			this.configFileReaderFactory = configFileReaderFactory;
			this.configurationReadMode = configurationReadMode;
			this.stagingConfigFilePath = stagingConfigFilePath;
		}

		/// <summary>
		/// Uses the relative name "staging.config", so the file actually read depends on how the
		/// environment resolves relative paths.
		/// </summary>
		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
			: this(configFileReaderFactory, configurationReadMode, "staging.config")
		{
		}

		/// <summary>
		/// Runs synchronously and wraps the answer in a completed task; outside Default mode this
		/// still opens and parses the file to read its version.
		/// </summary>
		public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
		{
			return Task.FromResult(CanRead(environment));
		}
		
		public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
		{
			// The same check runs here as in IsReadableAsync, so a caller that already asked gets
			// a second check, and a file changed in between is judged again.
			var readableStatus = CanRead(environment);

			if (!readableStatus.IsReadable)
			{
				// Lists every rejection carried by the status, joined with commas, so the caller
				// sees why the environment was refused.
				var message = $"The environment cannot be read for version '2.14' by this reader due to " +
				              $"'{string.Join(",", readableStatus.RejectedOperations)}'";

				// Thrown before the try block, so this ArgumentException reaches the caller
				// unwrapped rather than as a DataReadException.
				throw new ArgumentException(message);
			}

			try
			{
				// Path.GetFullPath runs inside the try, so a path it cannot handle surfaces as a
				// DataReadException with reason Unknown.
				Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "2.14", Path.GetFullPath(stagingConfigFilePath));

				IStagingConfigFileReader configFileReader;
				
				// The file stream is disposed as soon as the reader is built; every
				// GetSettingValue call made by the Load methods happens after that disposal.
				using (var file = environment.OpenFileForReading(stagingConfigFilePath))
				{
					configFileReader = configFileReaderFactory.GetStagingConfigFileReader(file);
				}
			

				// Sections load one after another, and the first key that fails stops the read, so
				// this order decides which section's error is reported when several are bad.
				var generalConfiguration = LoadGeneralConfiguration(configFileReader);
				var foundationApiFeatureConfiguration = LoadFoundationApiFeatureConfiguration(configFileReader);
				var ucmaAdaptorConfiguration = LoadUcmaAdaptorConfiguration(configFileReader);
				var mindAlignAdaptorConfiguration = LoadMindAlignAdaptorConfiguration(configFileReader);
				var mobileChatFeatureConfiguration = LoadMobileChatFeatureConfiguration(configFileReader);
				var sharePointFeatureConfiguration = LoadSharePointFeatureConfiguration(configFileReader);
				var webClientFeatureConfiguration = LoadWebClientFeatureConfiguration(configFileReader);

				// The bundle constructor takes the sections positionally and in a different order
				// than they were loaded (the foundation API section comes first), so any new
				// section needs care with argument order.
				return Task.FromResult(new ReadResult<ConfigurationBundle>(new ConfigurationBundle(
				  foundationApiFeatureConfiguration, generalConfiguration, ucmaAdaptorConfiguration, 
				  mindAlignAdaptorConfiguration, mobileChatFeatureConfiguration, sharePointFeatureConfiguration, 
				  webClientFeatureConfiguration), ReadOperationDescription));
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
			    // Failures already classified (missing data, bad format and so on) pass through
			    // unchanged so their reason is kept.
			    throw;
			}
			catch (Exception ex)
			{
				// Anything else, such as I/O or factory errors, is wrapped with reason Unknown and
				// the original kept as the inner exception.
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Encountered an error when trying to read configuration. See the inner exception for details.",
					ex, ReadConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		/// A null input stays null. True maps to Tcp and false maps to Tls, so the key
		/// "security.disabled" turns transport security off.
		/// </summary>
		private static TransportType? GetTransportType(bool? securityDisabled)
		{
			if (!securityDisabled.HasValue)
			{
				return null;
			}

			return securityDisabled.Value ? TransportType.Tcp : TransportType.Tls;
		}

		public override string ToString()
		{
			// Fixed text naming only the version, used when the reader appears in logs or
			// messages.
			return "[Configuration Reader: Version='2.14']";
		}

		/// <summary>
		/// Checks run cheapest first: file existence, then the read mode, and only then opening and
		/// parsing the file. Each negative outcome becomes a rejection status rather than an
		/// exception.
		/// </summary>
		private ReadableStatus CanRead(IConfigurationEnvironment environment)
		{
			if (!environment.FileExists(stagingConfigFilePath))
			{
				// TryGetAbsolutePath is used only to make the message clearer; the check itself
				// uses the path as given.
				var message = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}'.";
				
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
			}

			// In Default mode, existence alone is enough, so a file of any version is accepted
			// here and later problems show up only when ReadAsync reads keys.
			if (configurationReadMode == ConfigurationReadMode.Default)
			{
				return SuccessfulReadableState;
			}
			
			IStagingConfigFileReader configFileReader;

			try
			{
				// Only DataReadException from opening or parsing becomes a rejection; any other
				// exception propagates out of CanRead, and therefore out of IsReadableAsync and
				// ReadAsync, as is.
				using (var file = environment.OpenFileForReading(stagingConfigFilePath))
				{
					configFileReader = configFileReaderFactory.GetStagingConfigFileReader(file);
				}
			}
			catch (DataReadException<ReadConfigurationFailureReason> exception)
			{
				var message = $"Determined that environment cannot be read as the configuration file at " +
				              $"'{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}' cannot be opened.";

				return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, message, exception));
			}
			
			// The version comes from the reader after the stream has been disposed, like the
			// settings read later in ReadAsync.
			var version = configFileReader.GetVersion();

			// The comparison is ordinal and exact, so "2.14 " with a trailing space or "2.140" is
			// rejected just like "2.13".
			if (!string.Equals(version, "2.14", StringComparison.Ordinal))
			{
				// A null or empty version is shown as "<empty>" so the message never ends with
				// empty quotes.
				var message = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match " +
				              $"'2.14'.";

				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, message));
			}

			Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "2.14");
			return SuccessfulReadableState;
		}

		/// <summary>
		/// Null yields false. Examples: "foundationapi.authentication.encryptionkey" and
		/// "connector.ma.custompreferencesdatabaseconnectionstring" are sensitive, while
		/// "mobile.hostname" is not.
		/// </summary>
		private static bool IsSensitiveKey(string settingsKey)
		{
			return settingsKey != null && SensitiveKeyParts.Any(part => settingsKey.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0);
		}

		/// <summary>
		/// Reads one key as text, converts it with conversionFunc, logs the result with secrets
		/// masked, and returns it. Missing-key failures become defaultFunc's value only outside
		/// Default mode, and conversion failures become BadFormat errors.
		/// </summary>
		private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
		{
			string valueStr;

			try
			{
				valueStr = stagingConfigFileReader.GetSettingValue(settingsKey);
			}
			catch (DataReadException<ReadConfigurationFailureReason> ex)
			{
				// Example: in a non-Default mode, a missing "global.message.maxlength" yields null
				// and logs "<null>". In Default mode, or for any reason other than MissingData,
				// the original exception is rethrown.
				if (configurationReadMode != ConfigurationReadMode.Default && ex.FailureReason == ReadConfigurationFailureReason.MissingData)
				{
					// The default is computed only when needed; every key here defaults to null
					// except the UCMA default-domain key, which defaults to an empty string.
					var defaultValue = defaultFunc.Invoke();

					Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());

					return defaultValue;
				}

				// A bare throw keeps the original stack trace and failure reason.
				throw;
			}

			try
			{
				// The converters are built-in parsers: int.Parse uses the current culture, and
				// bool.Parse accepts "true"/"false" in any letter case with surrounding
				// whitespace. A null value from the reader makes these parsers throw, which the
				// catch below turns into BadFormat.
				var value = conversionFunc.Invoke(valueStr);

				var isSensitive = IsSensitiveKey(settingsKey);
				// Both the raw text and the parsed value are replaced by "<hidden>" for sensitive
				// keys; the value is boxed to object so both branches of the conditional share one
				// type.
				Logger.Verbose("Loaded configuration key '{0}' from settings as '{1}' and parsed as '{2}'.", settingsKey, isSensitive ? "<hidden>" : valueStr, isSensitive ? "<hidden>" : (object) value);

				return value;
			}
			catch (Exception ex)
			{
				// Every exception thrown inside this try is reported as BadFormat, including one
				// from the logging call, and the message quotes the raw value and the key.
				throw new DataReadException<ReadConfigurationFailureReason>(
					$"Failed to parse value '{valueStr}' for configuration key '{settingsKey}' from settings. " +
					"See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Reads fifteen keys under "connector.ma.". Hosts, domain and SSO fields stay strings,
		/// ports and the token lifetime become int?, and the HTTPS and web-service flags become
		/// bool?.
		/// </summary>
		private MindAlignAdaptorConfiguration LoadMindAlignAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var mindAlignLoginLoginserverhost = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverhost", (v) => v, () => null);
			var mindAlignLoginLoginserverport = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.loginserverport", (v) => int.Parse(v), () => (int?)null);
			var mindAlignServerhost = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverhost", (v) => v, () => null);
			var mindAlignServerport = GetSettingsValue(stagingConfigFileReader, "connector.ma.serverport", (v) => int.Parse(v), () => (int?)null);
			var mindAlignTomcathost = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcathost", (v) => v, () => null);
			var mindAlignTomcatport = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatport", (v) => int.Parse(v), () => (int?)null);
			var mindAlignTomcatusehttps = GetSettingsValue(stagingConfigFileReader, "connector.ma.tomcatusehttps", (v) => bool.Parse(v), () => (bool?)null);
			var mindAlignLoginUsewebservice = GetSettingsValue(stagingConfigFileReader, "connector.ma.login.usewebservice", (v) => bool.Parse(v), () => (bool?)null);
			var mindAlignDomain = GetSettingsValue(stagingConfigFileReader, "connector.ma.domain", (v) => v, () => null);
			var mindAlignTokenlifetimeMinutes = GetSettingsValue(stagingConfigFileReader, "connector.ma.tokenlifetime.minutes", (v) => int.Parse(v), () => (int?)null);
			var mindAlignSsoTokengeneratingusername = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingusername", (v) => v, () => null);
			// The key contains "password", so its value is masked in the verbose log.
			var mindAlignsSsoTokengeneratingpassword = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.tokengeneratingpassword", (v) => v, () => null);
			var mindAlignSsoIssuer = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.issuer", (v) => v, () => null);
			// The key contains "privatekey", so its value is masked in the verbose log.
			var mindAlignSsoServerprivatekey = GetSettingsValue(stagingConfigFileReader, "connector.ma.sso.serverprivatekey", (v) => v, () => null);
			var mindAlignCustompreferencesdatabaseconnectionstring = GetSettingsValue(stagingConfigFileReader, "connector.ma.custompreferencesdatabaseconnectionstring", (v) => v, () => null);

			// The constructor takes fifteen positional arguments, several of them the same type
			// (string or int?), so a swapped pair still compiles; keep this order in step with the
			// model's parameters.
			var mindAlignAdaptorConfiguration = new MindAlignAdaptorConfiguration(mindAlignLoginLoginserverhost,
				mindAlignLoginLoginserverport, mindAlignServerhost, mindAlignServerport, mindAlignTomcathost, mindAlignTomcatport,
				mindAlignTomcatusehttps, mindAlignLoginUsewebservice, mindAlignDomain, mindAlignTokenlifetimeMinutes,
				mindAlignSsoTokengeneratingusername, mindAlignsSsoTokengeneratingpassword, mindAlignSsoIssuer,
				mindAlignSsoServerprivatekey, mindAlignCustompreferencesdatabaseconnectionstring
				);

			return mindAlignAdaptorConfiguration;
		}


		/// <summary>
		/// Reads the six foundation API keys; the authentication mode is parsed ignoring case, and
		/// the certificate thumbprint is wrapped as search criteria rather than kept as text.
		/// </summary>
		private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var foundationApiSuperuser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", (v) => v, () => null);
			// Enum.Parse with ignoreCase true accepts names in any letter case and also numeric
			// strings; an unknown name throws and becomes BadFormat.
			var foundationApiServiceAuthenticationMode = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", (v) => (FoundationApiAuthenticationMethod?) Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => (FoundationApiAuthenticationMethod?) null);
			var foundationApiServicePort = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", (v) => int.Parse(v), () => (int?)null);
			// The thumbprint text becomes criteria that find a certificate by thumbprint in the
			// local machine's personal (My) store; the other thumbprint keys in this file use the
			// same criteria.
			var foundationApiServiceCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var foundationApiServiceHttps = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", (v) => bool.Parse(v), () => (bool?)null);
			// The key contains "encryptionkey", so its value is masked in the verbose log.
			var foundationApiAuthenticationEncryptionkey = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", (v) => v, () => null);

			var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(foundationApiSuperuser,
				foundationApiServiceAuthenticationMode, foundationApiServicePort, 
				foundationApiServiceCertificateThumbprint, foundationApiServiceHttps, foundationApiAuthenticationEncryptionkey);
			return foundationApiFeatureConfiguration;
		}

		/// <summary>
		/// Reads the eleven general keys: logging file and level, connector type, service-info
		/// port, messaging flags, transfer limits, and message and story lengths.
		/// </summary>
		private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var loggingFilelocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", (v) => v, () => null);
			var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", (v) => (LoggingLevel?) Enum.Parse(typeof(LoggingLevel), v, true), () => (LoggingLevel?) null);
			// Parsed into AdaptorType ignoring case; the value names which adaptor is active,
			// while every adaptor section is still read in full.
			var globalServiceConnectortype = GetSettingsValue(stagingConfigFileReader, "global.service.connectortype", (v) => (AdaptorType?) Enum.Parse(typeof(AdaptorType), v, true), () => (AdaptorType?) null);
			var globalServiceServiceinfoPort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", (v) => int.Parse(v), () => (int?)null);
			var globalMessageComposingstateenabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", (v) => bool.Parse(v), () => (bool?)null);
			var globalMessageDisableim = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", (v) => bool.Parse(v), () => (bool?)null);
			var globalFiletransferDownloadMaxconcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", (v) => int.Parse(v), () => (int?)null);
			var globalFiletransferUploadMaxconcurrent = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", (v) => int.Parse(v), () => (int?)null);
			var globalMessageMaxlength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", (v) => int.Parse(v), () => (int?)null);
			var globalStoryMaxlength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", (v) => int.Parse(v), () => (int?)null);
			var globalFiletransferUploadMaxsizeKb = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", (v) => int.Parse(v), () => (int?)null);


			// The constructor order differs from the read order here (level before file location),
			// so match arguments by name when changing either list.
			var generalConfiguration = new GeneralConfiguration(loggingLevel,
				loggingFilelocation, globalServiceConnectortype, globalServiceServiceinfoPort, globalFiletransferDownloadMaxconcurrent,
				globalFiletransferUploadMaxconcurrent, globalFiletransferUploadMaxsizeKb, globalMessageDisableim, 
				globalMessageComposingstateenabled, globalMessageMaxlength, globalStoryMaxlength);
			return generalConfiguration;
		}

		/// <summary>
		/// Reads twenty-three keys under "connector.ucma." and "debug.connector.ucma."; strings,
		/// ints, bools and three enums are parsed as in the other sections.
		/// </summary>
		private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var ucmaAutoprovisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaAutoprovisioningApplicationid = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", (v) => v, () => null);
			var ucmaServerversion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", (v) => (UcmaServerVersion?) Enum.Parse(typeof(UcmaServerVersion), v, true), () => (UcmaServerVersion?) null);
			var ucmaServername = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", (v) => v, () => null);
			var ucmaServerport = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", (v) => int.Parse(v), () => (int?)null);
			var ucmaListenport = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", (v) => int.Parse(v), () => (int?)null);
			var ucmaCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var ucmaGroupchatAutoprovision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaGroupchatLookupserveraddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", (v) => v, () => null);
			var ucmaActivedirectoryAutodiscover = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaActivedirectoryForestname = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", (v) => v, () => null);
			var ucmaActivedirectoryServername = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", (v) => v, () => null);
			var ucmaActivedirectoryUsedefaultport = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaActivedirectoryPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", (v) => int.Parse(v), () => (int?)null);
			var ucmaActivedirectoryUsedefaultnamingcontext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaActivedirectoryNamingcontext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", (v) => v, () => null);
			var ucmaActivedirectyUsemultipleforests = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usemultipleforests", (v) => bool.Parse(v), () => (bool?)null);
			var ucmaActivedirectorySearchfilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", (v) => v, () => null);
			// This is the only key in the file whose default is an empty string instead of null,
			// so outside Default mode a missing value reaches the model as "".
			var ucmaActivedirectoryDefaultdomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", (v) => v, () => string.Empty);
			var ucmaLocalpreferencesrepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", (v) => v, () => null);
			var ucmaGroupchatLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", (v) => bool.Parse(v), () => (bool?)null);
			var debugUcmaEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", (v) => bool.Parse(v), () => (bool?)null);
			// bool.Parse runs inside GetSettingsValue before the mapping, so a value like "yes"
			// fails as BadFormat and never reaches GetTransportType.
			var debugUcmaSecurityDisabled = GetTransportType(GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", (v) => bool.Parse(v), () => (bool?)null));
			var debugUcmaSipauthenticationprotocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", (v) => (SipAuthenticationProtocol?) Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => (SipAuthenticationProtocol?)null);

			// Twenty-four positional arguments; the group chat logging flag is read before the
			// debug keys but passed last.
			var ucmaAdaptorConfiguration = new UcmaAdaptorConfiguration(
				ucmaAutoprovisioningEnabled, ucmaAutoprovisioningApplicationid, ucmaServerversion, ucmaServername, ucmaServerport, 
				ucmaListenport, ucmaCertificateThumbprint, ucmaGroupchatAutoprovision, ucmaGroupchatLookupserveraddress, 
				ucmaActivedirectoryAutodiscover, ucmaActivedirectoryForestname, ucmaActivedirectoryServername, ucmaActivedirectoryUsedefaultport, 
				ucmaActivedirectoryPort, ucmaActivedirectoryUsedefaultnamingcontext, ucmaActivedirectoryNamingcontext, 
				ucmaActivedirectyUsemultipleforests, ucmaActivedirectorySearchfilter, ucmaActivedirectoryDefaultdomain, ucmaLocalpreferencesrepository, 
				debugUcmaEnabled, debugUcmaSecurityDisabled, debugUcmaSipauthenticationprotocol, ucmaGroupchatLoggingEnabled);
			return ucmaAdaptorConfiguration;
		}

		/// <summary>
		/// Reads nineteen mobile keys, including two collection-valued or enum-valued platform
		/// settings and two certificate thumbprints.
		/// </summary>
		private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var mobileHostname = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", (v) => v, () => null);
			var mobileSocketserverport = GetSettingsValue(stagingConfigFileReader, "mobile.socketserverport", (v) => int.Parse(v), () => (int?)null);
			var mobileProxyChallengeresponseurl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.challengeresponseurl", (v) => v, () => null);
			var mobileProxyFileserverbaseurl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", (v) => v, () => null);
			var mobileWebservicePort = GetSettingsValue(stagingConfigFileReader, "mobile.webservice.port", (v) => int.Parse(v), () => (int?)null);
			var mobileFileserverPort = GetSettingsValue(stagingConfigFileReader, "mobile.fileserver.port", (v) => int.Parse(v), () => (int?)null);
			var mobileSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.security.enabled", (v) => bool.Parse(v), () => (bool?)null);
			var mobileSecurityCertificatethumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.security.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var mobileBbMdsurl = GetSettingsValue(stagingConfigFileReader, "mobile.bb.mdsurl", (v) => v, () => null);
			var mobileBbPushport = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushport", (v) => int.Parse(v), () => (int?)null);
			var mobileBb10Mdsurl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", (v) => v, () => null);
			// Unlike the other port keys, this value is kept as a raw string and is not parsed as
			// an int.
			var mobileBb10Pushport = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushport", (v) => v, () => null);
			var mobileLdappath = GetSettingsValue(stagingConfigFileReader, "mobile.ldappath", (v) => v, () => null);
			// The text is split by the shared collection parser and each item is parsed as a
			// platform enum ignoring case; a single unknown item makes the whole key fail as
			// BadFormat.
			var mobilePlatforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier) Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => null);
			var mobileApnsCertificatethumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var mobileApnsHostname = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", (v) => v, () => null);
			var mobileApnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", (v) => int.Parse(v), () => (int?)null);
			// Both push-mode keys use the same enum, parsed ignoring case.
			var mobileBbPushmode = GetSettingsValue(stagingConfigFileReader, "mobile.bb.pushmode", (v) => (BlackBerryPushConnectionType?) Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => (BlackBerryPushConnectionType?)null);
			var mobileBb10Pushmode = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", (v) => (BlackBerryPushConnectionType?) Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => (BlackBerryPushConnectionType?)null);

			var mobileChatFeatureConfiguration = new MobileChatFeatureConfiguration(mobileHostname, mobileSocketserverport, 
				mobileProxyChallengeresponseurl, mobileProxyFileserverbaseurl, mobileWebservicePort, mobileFileserverPort, 
				mobileSecurityEnabled, mobileSecurityCertificatethumbprint, mobileBbMdsurl, mobileBbPushport, mobileBb10Mdsurl, 
				mobileBb10Pushport, mobileLdappath, mobilePlatforms, mobileApnsCertificatethumbprint, mobileApnsHostname, 
				mobileApnsPort, mobileBbPushmode, mobileBb10Pushmode);
			return mobileChatFeatureConfiguration;
		}

		/// <summary>
		/// Reads three keys: the port, the certificate thumbprint and the list of authorized hosts,
		/// which stays a collection of strings from the shared parser.
		/// </summary>
		private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var gcwaSharepointapiPort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", (v) => int.Parse(v), () => (int?)null);
			var gcwaSharepointapiCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var globalAuthenticationAuthorizedhosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", (v) => StagingConfigurationValueParserSerializer.ParseAsCollection(v), () => null);

			var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(gcwaSharepointapiPort, gcwaSharepointapiCertificateThumbprint, globalAuthenticationAuthorizedhosts);
			return sharePointFeatureConfiguration;
		}

		/// <summary>
		/// Reads twenty-six web client keys, including the private API port, HTTPS flag,
		/// certificate and add-in settings, all passed on in one constructor call.
		/// </summary>
		private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			var gcwaAuthenticationmethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", (v) => (WebAuthenticationMethod?) Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => (WebAuthenticationMethod?)null);
			var gcwaGroupsizepresencethreshhold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", (v) => int.Parse(v), () => (int?)null);
			var gcwaExampleusername = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", (v) => v, () => null);
			var gcwaSaveprefsintervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", (v) => int.Parse(v), () => (int?)null);
			// The value comes from a "global.session" key even though the variable and constructor
			// slot belong to the web client section.
			var gcwaLongpollintervalSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", (v) => int.Parse(v), () => (int?)null);
			var gcwaLoginDefaultusername = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", (v) => v, () => null);
			var gcwaLoginUsesso = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", (v) => bool.Parse(v), () => (bool?)null);
			var gcwaHelpurl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", (v) => v, () => null);
			var gcwaHomeurl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", (v) => v, () => null);
			var gcwaProductname = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", (v) => v, () => null);
			var gcwaPlatformname = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", (v) => v, () => null);
			var globalServicePrivateapiHttps = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", (v) => bool.Parse(v), () => (bool?)null);
			var globalServicePrivateapiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", (v) => int.Parse(v), () => (int?)null);
			var globalServicePrivateapiCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", (v) => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => null);
			var gcwaEnablethreading = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", (v) => bool.Parse(v), () => (bool?)null);
			var gcwaEnableprofilepictures = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", (v) => bool.Parse(v), () => (bool?)null);
			var gcwaEnableversionswitching = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", (v) => bool.Parse(v), () => (bool?)null);
			var globalSessionTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", (v) => int.Parse(v), () => (int?)null);
			var gcwaWelcomemessagetext = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", (v) => v, () => null);
			var gcwaWelcomemessagelink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", (v) => v, () => null);
			// Unlike the other enum keys, theme and view call Enum.Parse without ignoreCase, so
			// the text must match the member name's letter case exactly.
			var gcwaTheme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", (v) => (WebClientTheme?) Enum.Parse(typeof(WebClientTheme), v), () => (WebClientTheme?) null);
			var gcwaView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", (v) => (WebClientView?) Enum.Parse(typeof(WebClientView), v), () => (WebClientView?) null);
			var addinsEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.addins.enabled", (v) => bool.Parse(v), () => (bool?)null);
			// Parsed into a dictionary by the shared parser; a malformed value surfaces as
			// BadFormat through GetSettingsValue.
			var addinsRewriterules = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.addins.urlrewriterules", (v) => StagingConfigurationValueParserSerializer.ParseAsDictionary(v), () => null);
			var gcwaLogoutwhenidle = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", (v) => bool.Parse(v), () => (bool?)null);
			var gcwaIdletimeout = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", (v) => int.Parse(v), () => (int?)null);

			// Twenty-six positional arguments with many repeated types (bool?, int?, string), so
			// the order must track the model's constructor exactly.
			var webClientFeatureConfiguration = new WebClientFeatureConfiguration(gcwaAuthenticationmethod, gcwaGroupsizepresencethreshhold, 
				gcwaExampleusername, gcwaSaveprefsintervalSeconds, gcwaLongpollintervalSeconds, gcwaLoginDefaultusername, 
				gcwaLoginUsesso, gcwaHelpurl, gcwaHomeurl, gcwaProductname, gcwaPlatformname, globalServicePrivateapiHttps, 
				globalServicePrivateapiPort, globalServicePrivateapiCertificateThumbprint, gcwaEnablethreading, 
				gcwaEnableprofilepictures, gcwaEnableversionswitching, globalSessionTimeoutSeconds, gcwaWelcomemessagetext, 
				gcwaWelcomemessagelink, gcwaTheme, gcwaView, addinsEnabled, addinsRewriterules, gcwaLogoutwhenidle, gcwaIdletimeout);

			return webClientFeatureConfiguration;
		}
	}
}
