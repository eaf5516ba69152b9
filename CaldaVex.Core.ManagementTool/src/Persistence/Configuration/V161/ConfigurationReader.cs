using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V161.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V161
{
	/// <summary>
	/// A reader capable of reading the version v16.1 staging configuration.
	/// </summary>
	internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
	{
		/// <summary>
		/// The read operation description 
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription("Read configuration v16.1");

		/// <summary>
		/// A successful readable status.
		/// </summary>
		private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

		/// <summary>
		/// The operation name.
		/// </summary>
		private const string OperationName = "Read configuration v16.1";

		#region Fields

		/// <summary>
		/// The configuration file reader factory.
		/// </summary>
		private readonly IConfigFileReaderFactory configFileReaderFactory;

		/// <summary>
		/// The mode that dictates whether we should be reading in whatever configuration value exists, or should fail on first unrecognised/invalid value.
		/// </summary>
		private readonly ConfigurationReadMode configurationReadMode;

		/// <summary>
		/// The file path of the staging configuration file.
		/// </summary>
		private readonly string stagingConfigFilePath;

		#endregion

		/// <summary>
		/// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
		/// </summary>
		/// <param name="configFileReaderFactory">The configuration file reader factory.</param>
		/// <param name="stagingConfigFilePath">The file path of the staging configuration file.</param>
		/// <param name="configurationReadMode">the configuration read mode.</param>
		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode, string stagingConfigFilePath)
		{
			// The staging file path is kept exactly as given. A relative path is resolved against
			// the process's current directory each time the file is used, not when the reader is
			// built.
			this.configFileReaderFactory = configFileReaderFactory;
			// The read mode controls two things: whether CanRead checks the file version, and
			// whether missing keys may fall back to defaults.
			this.configurationReadMode = configurationReadMode;
			this.stagingConfigFilePath = stagingConfigFilePath;
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="ConfigurationReader"/> class.
		/// </summary>
		/// <param name="configFileReaderFactory">The configuration file reader factory.</param>
		/// <param name="configurationReadMode">the configuration read mode.</param>
		public ConfigurationReader(IConfigFileReaderFactory configFileReaderFactory, ConfigurationReadMode configurationReadMode)
			: this(configFileReaderFactory, configurationReadMode, "staging.config")
		{
		}

		/// <summary>
		/// Answers whether the reader can read data from the parameter.
		/// </summary>
		/// <returns>
		/// A <see cref="Task{TResult}"/> that will eventually provide headline as to whether the given parameter can be read.
		/// </returns>
		/// <param name="environment">The environment of which to examine the data.</param>
		public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
		{
			// CanRead runs synchronously, including any file access, and its result is wrapped in
			// a task that has already completed.
			return Task.FromResult(CanRead(environment));
		}

		/// <summary>
		/// Asynchronously reads the data from the given <paramref name="environment"/>.
		/// </summary>
		/// <returns>
		/// An awaitable <see cref="T:System.Threading.Tasks.Task`1" />.
		/// </returns>
		/// <param name="environment">The environment decribing the location from which to read the data.</param>
		/// <exception cref="ArgumentException">Thrown if the reader cannot read the given object.</exception>
		/// <exception cref="DataReadException{TRejectionReason}">Thrown when the reading fails.</exception>
		public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
		{
			// Readability is checked again here, so ReadAsync does not depend on the caller having
			// called IsReadableAsync first.
			var readableStatus = CanRead(environment);
			if (!readableStatus.IsReadable)
			{
				// The message joins every rejection with a comma; CanRead returns at most one
				// rejection.
				var message = "The environment cannot be read by this reader due to '" + string.Join(",", readableStatus.RejectedOperations) + "'";
				// This ArgumentException is thrown before the try block, so it is never wrapped as
				// a DataReadException.
				throw new ArgumentException(message);
			}

			try
			{
				// Path.GetFullPath is called inside the try, so an invalid path raises an
				// exception that the handler below wraps as BadFormat.
				Logger.Verbose("Reading version '{0}' configuration from file at '{1}'.", "16.1", Path.GetFullPath(stagingConfigFilePath));
				IStagingConfigFileReader configFileReader;
				// The stream is disposed as soon as the file reader is built, so the factory must
				// read everything it needs while the stream is open; the returned reader is then
				// queried after the stream has closed.
				using (var configFileStream = environment.OpenFileForReading(stagingConfigFilePath))
				{
					// Any error raised here, including a factory failure, falls through to the
					// catch blocks below. A DataReadException keeps its own failure reason; any
					// other exception is wrapped as BadFormat.
					configFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
				}

				// The sections are loaded one after another from the same reader, and the first
				// key that cannot be read or parsed stops the whole read. No partial bundle is
				// ever returned.
				var generalConfig = LoadGeneralConfiguration(configFileReader);
				var foundationApiConfig = LoadFoundationApiFeatureConfiguration(configFileReader);
				var ucmaConfig = LoadUcmaAdaptorConfiguration(configFileReader);
				var mobileChatConfig = LoadMobileChatFeatureConfiguration(configFileReader);
				var sharePointConfig = LoadSharePointFeatureConfiguration(configFileReader);
				var webClientConfig = LoadWebClientFeatureConfiguration(configFileReader);
				var addInsConfig = LoadAddInsConfiguration(configFileReader);

				// The constructor takes the foundation API section first and the general section
				// second, which is not the order the sections are loaded in. Check the argument
				// order carefully if a section is added.
				var configBundle = new ConfigurationBundle(foundationApiConfig, generalConfig, ucmaConfig, mobileChatConfig, sharePointConfig, webClientConfig, addInsConfig);
				return Task.FromResult(new ReadResult<ConfigurationBundle>(configBundle, ReadOperationDescription));
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// A DataReadException is rethrown unchanged so its failure reason, such as
				// MissingData from a key lookup, is not flattened into BadFormat by the general
				// handler below.
				throw;
			}
			catch (Exception ex)
			{
				// Every other exception, such as an I/O error while opening the file, is reported
				// as BadFormat, with the original exception kept as the inner exception.
				throw new DataReadException<ReadConfigurationFailureReason>("Encountered an error when trying to read configuration. See the inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Returns a <see cref="string"/> representation of this object.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> representation of this object.
		/// </returns>
		public override string ToString()
		{
			// This text names the version so that log lines about readers can be told apart.
			return "[Configuration Reader: Version='16.1']";
		}

		/// <summary>
		/// Determines if the reader can read the configuration within the given environment.
		/// </summary>
		/// <param name="environment">The environment of which to examine the data.</param>
		/// <returns>A <see cref="ReadableStatus"/>.</returns>
		private ReadableStatus CanRead(IConfigurationEnvironment environment)
		{
			// First check if the file exists
			if (!environment.FileExists(stagingConfigFilePath))
			{
				// TryGetAbsolutePath is used for the message, so a bad path should not stop the
				// rejection from being built.
				var rejectionReason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}'.";
				// A missing file gives a plain rejection with no attached exception, unlike the
				// open failure below.
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}

			// In Default mode the reader accepts any file that exists and never checks its
			// version, so a file of another version is only caught later, when a key is missing or
			// fails to parse.
			if (configurationReadMode == ConfigurationReadMode.Default)
			{
				// This returns the shared, immutable successful status instead of building a new
				// one.
				return SuccessfulReadableState;
			}

			// Now check that that version of the staging config is correct (the version key is stored in the staging config file as of V161)
			IStagingConfigFileReader configFileReader;
			// The file is opened a second time here, just to read its version. ReadAsync opens it
			// again, so the file can change between this check and the actual read.
			try
			{
				using (var configFileStream = environment.OpenFileForReading(stagingConfigFilePath))
				{
					configFileReader = configFileReaderFactory.GetStagingConfigFileReader(configFileStream);
				}
			}
			catch (DataReadException<ReadConfigurationFailureReason> readEx)
			{
				var rejectionReason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(stagingConfigFilePath)}' cannot be opened.";
				// The read error is attached to the rejection, so callers can see why the file
				// could not be opened.
				return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, rejectionReason, readEx));
			}

			// The version key is compared ordinally and exactly, so values such as "16.1.0" or "
			// 16.1" are rejected.
			var version = configFileReader.GetVersion();
			if (!string.Equals(version, "16.1", StringComparison.Ordinal))
			{
				// A null or empty version is shown as "<empty>", so the rejection text never ends
				// in a blank pair of quotes.
				var rejectionReason = $"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(version) ? "<empty>" : version)}' does not match '16.1'.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, rejectionReason));
			}

			// Logged only on the path where the version was actually checked.
			Logger.Verbose("Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.", "16.1");

			// The same shared success status is returned whether or not the version was checked.
			return SuccessfulReadableState;
		}

		/// <summary>
		/// Gets a settings value read from the staging configuration file, converted from text to the given type.
		/// </summary>
		/// <typeparam name="T">The type to convert the configuration value to.</typeparam>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <param name="settingsKey">The configuration key.</param>
		/// <param name="conversionFunc">The conversion method to convert from <see cref="string"/> to <typeparamref name="T"/>.</param>
		/// <param name="defaultFunc">The fallback function to generate a default value for when a configuration key cannot be found.</param>
		/// <returns>
		/// A value.
		/// </returns>
		/// <exception cref="DataReadException{TRejectionReason}">Thrown if the value cannot be read or parsed from the file.
		/// </exception>
		private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
		{
			string stringValue;
			try
			{
				// Lookup failures arrive as DataReadException carrying a failure reason; that
				// reason decides below whether a default may be used.
				stringValue = stagingConfigFileReader.GetSettingValue(settingsKey);
			}
			catch (DataReadException<ReadConfigurationFailureReason> ex)
			{
				// Only attempt to load the default if told to do so and we know its because the key is missing - otherwise re-throw the error
				if (configurationReadMode == ConfigurationReadMode.Default || ex.FailureReason != ReadConfigurationFailureReason.MissingData)
				{
					// A missing key falls back to its default only outside Default mode. In
					// Default mode, or for any failure other than MissingData, the original
					// exception is rethrown unchanged.
					throw;
				}

				// The default is logged at error level even though the read goes on, so every
				// substituted key leaves a visible trace in the log. A null default is logged as
				// "<null>".
				var defaultValue = defaultFunc();
				Logger.Error("Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.", settingsKey, defaultValue == null ? "<null>" : defaultValue.ToString());
				// The default is returned as it is, without going through conversionFunc, so its
				// type must already be T.
				return defaultValue;
			}

			try
			{
				// Every conversion failure is wrapped as BadFormat, whatever its cause: for
				// example FormatException from int.Parse("abc"), OverflowException from
				// int.Parse("99999999999"), or ArgumentException from an unknown enum name.
				var typedValue = conversionFunc(stringValue);
				// Only the key is logged at verbose level, so secrets such as the license token or
				// the shared secret stay out of the log.
				Logger.Verbose("Loaded configuration key '{0}' from settings.", settingsKey);
				return typedValue;
			}
			catch (Exception ex)
			{
				// The raw text goes into the message unchanged, so a secret value that fails to
				// parse will appear in the exception text.
				throw new DataReadException<ReadConfigurationFailureReason>("Failed to parse value '" + stringValue + "' for configuration key '" + settingsKey + "' from settings. See inner exception for details.", ex, ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Loads the foundation API feature configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The foundation API feature configuration.</returns>
		/// <exception cref="DataReadException{TRejectionReason}">Thrown if the configuration cannot be read.
		/// </exception>
		private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read superuser username
			var foundationApiSuperUser = GetSettingsValue(stagingConfigFileReader, "foundationapi.superuser", v => v, () => default(string));

			// Read authentication mode
			var foundationApiAuthenticationMethod = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.authenticationmode", v => (FoundationApiAuthenticationMethod?)Enum.Parse(typeof(FoundationApiAuthenticationMethod), v, true), () => default(FoundationApiAuthenticationMethod?));

			// Read port
			var foundationApiPort = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.port", v => int.Parse(v), () => default(int?));

			// Read certificate thumbprint
			var foundationApiCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read HTTPS enabled
			var foundationApiSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "foundationapi.service.https", v => bool.Parse(v), () => default(bool?));

			// Read the authentication encryption key
			var foundationApiJwtSharedSecret = GetSettingsValue(stagingConfigFileReader, "foundationapi.authentication.encryptionkey", v => v, () => default(string));

			// Construct the configuration object
			var foundationApiFeatureConfiguration = new FoundationApiFeatureConfiguration(foundationApiSuperUser, foundationApiAuthenticationMethod, foundationApiPort, foundationApiCertificateThumbprint, foundationApiSecurityEnabled, foundationApiJwtSharedSecret);

			// Keys that fell back to defaults reach this object as null unless a non-null default
			// was supplied.
			return foundationApiFeatureConfiguration;
		}

		/// <summary>
		/// Loads the general configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The general configuration.</returns>
		private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read the logging file location
			var loggingFileLocation = GetSettingsValue(stagingConfigFileReader, "logging.filelocation", v => v, () => default(string));

			// Read the logging level
			var loggingLevel = GetSettingsValue(stagingConfigFileReader, "logging.level", v => (LoggingLevel?)Enum.Parse(typeof(LoggingLevel), v, true), () => default(LoggingLevel?));

			// BEM: Read the port
			var bemServicePort = GetSettingsValue(stagingConfigFileReader, "global.service.serviceinfo.port", v => int.Parse(v), () => default(int?));

			// BEM: Read the typing message setting
			var messagingTypingIndicatorEnabled = GetSettingsValue(stagingConfigFileReader, "global.message.composingstateenabled", v => bool.Parse(v), () => default(bool?));

			// BEM: Read the disable IM setting
			var bemDisableIm = GetSettingsValue(stagingConfigFileReader, "global.message.disableim", v => bool.Parse(v), () => default(bool?));

			// BEM: Read the concurrent download count
			var numberOfConcurrentDownloads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.download.maxconcurrent", v => int.Parse(v), () => default(int?));

			// BEM: Read the concurrent upload count
			var numberOfConcurrentUploads = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxconcurrent", v => int.Parse(v), () => default(int?));

			// BEM: Read the maximum allowable message length
			var maximumMessageLength = GetSettingsValue(stagingConfigFileReader, "global.message.maxlength", v => int.Parse(v), () => default(int?));

			// BEM: Read the maximum allowable story length
			var maximumStoryLength = GetSettingsValue(stagingConfigFileReader, "global.story.maxlength", v => int.Parse(v), () => default(int?));

			// BEM: Read the maximum file size to upload
			var maxFileTransferUploadSizeKb = GetSettingsValue(stagingConfigFileReader, "global.filetransfer.upload.maxsize.kb", v => int.Parse(v), () => default(int?));

			// Read license token
			var licenseToken = GetSettingsValue(stagingConfigFileReader, "global.license.token", v => v, () => default(string));

			// Construct the configuration object
			var generalConfiguration = new GeneralConfiguration(loggingLevel, loggingFileLocation, bemServicePort, numberOfConcurrentDownloads, numberOfConcurrentUploads, maxFileTransferUploadSizeKb, bemDisableIm, messagingTypingIndicatorEnabled, maximumMessageLength, maximumStoryLength, licenseToken);

			// The general section is loaded first, so a missing logging key fails the read before
			// any other section is touched.
			return generalConfiguration;
		}

		/// <summary>
		/// Loads the UCMA adaptor configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The UCMA adaptor configuration.</returns>
		private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read auto provisioning enabled
			var ucmaAutoProvisioningEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.enabled", v => bool.Parse(v), () => default(bool?));

			// Read auto provisioning application group ID
			var ucmaAutoProvisioningApplicationId = GetSettingsValue(stagingConfigFileReader, "connector.ucma.autoprovisioning.applicationid", v => v, () => default(string));

			// Read UCMA server version
			var ucmaServerVersion = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverversion", v => (UcmaServerVersion?)Enum.Parse(typeof(UcmaServerVersion), v, true), () => default(UcmaServerVersion?));

			// Read server domain name
			var ucmaServerDomainName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.servername", v => v, () => default(string));

			// Read UCMA server port
			var ucmaServerPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.serverport", v => int.Parse(v), () => default(int?));

			// Read UCMA listen port
			var ucmaListenPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.listenport", v => int.Parse(v), () => default(int?));

			// Read the certificate thumbprint
			var ucmaCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "connector.ucma.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read autoprovision group chat
			var ucmaGroupChatAutoProvision = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.autoprovision", v => bool.Parse(v), () => default(bool?));

			// Read group chat lookup server address
			var ucmaGroupChatLookupServerAddress = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.lookupserveraddress", v => v, () => default(string));

			// Read auto discover AD config
			var ucmaActiveDirectoryAutoDiscoverSetting = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.autodiscover", v => bool.Parse(v), () => default(bool?));

			// Read AD forest name
			var ucmaActiveDirectoryForestName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.forestname", v => v, () => default(string));

			// Read AD server name
			var ucmaActiveDirectoryServerName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.servername", v => v, () => default(string));

			// Read AD 'use default port' setting
			var ucmaActiveDirectoryUseDefaultPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultport", v => bool.Parse(v), () => default(bool?));

			// Read AD port
			var ucmaActiveDirectoryPort = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.port", v => int.Parse(v), () => default(int?));

			// Read AD 'use default Naming context' setting
			var ucmaActiveDirectoryUseDefaultNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.usedefaultnamingcontext", v => bool.Parse(v), () => default(bool?));

			// Read AD naming context
			var ucmaActiveDirectoryNamingContext = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.namingcontext", v => v, () => default(string));

			// Read AD search filter
			var ucmaActiveDirectorySearchFilter = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.searchfilter", v => v, () => default(string));

			// Read AD 'custom domain for search' setting
			var ucmaActiveDirectoryCustomSearchDomain = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", v => v, () => string.Empty);

			// Read local preference repository
			var ucmaLocalPreferenceRepository = GetSettingsValue(stagingConfigFileReader, "connector.ucma.localpreferencesrepository", v => v, () => default(string));

			// Read chat conference logging enabled
			var ucmaGroupChatLoggingEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.groupchat.logging.enabled", v => bool.Parse(v), () => default(bool?));

			// Read debug connector UCMA enabled
			var ucmaDebugEnabled = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.enabled", v => bool.Parse(v), () => default(bool?));

			// Read debug connector UCMA security enabled
			var ucmaSecurityEnabled = ! GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.security.disabled", v => bool.Parse(v), () => default(bool?));

			// Read debug SIP authentication protocol 
			var ucmaSipAuthProtocol = GetSettingsValue(stagingConfigFileReader, "debug.connector.ucma.sipauthenticationprotocol", v => (SipAuthenticationProtocol?)Enum.Parse(typeof(SipAuthenticationProtocol), v, true), () => default(SipAuthenticationProtocol?));

			// Active Directory group membership feature flag
			var ucmaAdGroupMembershipEnabled = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.enabled", v => bool.Parse(v), () => default(bool?));

			// Active Directory mandatory group name
			var ucmaAdGroupMembershipGroupName = GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.groupmembership.name", v => v, () => default(string));

			// Construct the configuration object
			var ucmaConfiguration = new UcmaAdaptorConfiguration(ucmaAutoProvisioningEnabled, ucmaAutoProvisioningApplicationId, ucmaServerVersion, ucmaServerDomainName, ucmaServerPort, ucmaListenPort,
				ucmaCertificateThumbprint, ucmaGroupChatAutoProvision, ucmaGroupChatLookupServerAddress, ucmaActiveDirectoryAutoDiscoverSetting, ucmaActiveDirectoryForestName, ucmaActiveDirectoryServerName,
				ucmaActiveDirectoryUseDefaultPort, ucmaActiveDirectoryPort, ucmaActiveDirectoryUseDefaultNamingContext, ucmaActiveDirectoryNamingContext, ucmaActiveDirectorySearchFilter,
				ucmaActiveDirectoryCustomSearchDomain, ucmaAdGroupMembershipEnabled, ucmaAdGroupMembershipGroupName, ucmaLocalPreferenceRepository, ucmaDebugEnabled, ucmaSecurityEnabled,
				ucmaSipAuthProtocol, ucmaGroupChatLoggingEnabled);

			// Apart from the custom search domain, which defaults to an empty string, every
			// missing UCMA key here defaults to null.
			return ucmaConfiguration;
		}

		/// <summary>
		/// Loads the mobile chat feature configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The mobile chat feature configuration.</returns>
		private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read chat host name
			var mobileChatHostName = GetSettingsValue(stagingConfigFileReader, "mobile.hostname", v => v, () => default(string));

			// Read socket server security enabled
			var mobileSocketServerSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.security.enabled", v => bool.Parse(v), () => default(bool?));

			// Read identification service security enabled
			var mobileIdentificationServiceSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.security.enabled", v => bool.Parse(v), () => default(bool?));

			// Read session service security enabled
			var mobileSessionServiceSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.security.enabled", v => bool.Parse(v), () => default(bool?));

			// Read socket server certificate thumbprint
			var mobileSocketServerCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read identification service certificate thumbprint
			var mobileIdentificationServiceCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read session service certificate thumbprint
			var mobileSessionServiceCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read call override config
			var mobileSessionServiceOverrideCallConfig = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.overrideconfiguration", v => bool.Parse(v), () => default(bool?));

			// Read long polling enabled
			var mobileSessionServiceLongPollingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.apptunnellongpollingenabled", v => bool.Parse(v), () => default(bool?));

			// Read socket server port
			var mobileSocketServerPort = GetSettingsValue(stagingConfigFileReader, "mobile.socketserver.port", v => int.Parse(v), () => default(int?));

			// Read file proxy URL
			var mobileProxyFileServerBaseUrl = GetSettingsValue(stagingConfigFileReader, "mobile.proxy.fileserverbaseurl", v => v, () => default(string));

			// Read identification service port
			var mobileIdentificationServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.identificationservice.port", v => int.Parse(v), () => default(int?));

			// Read session service port
			var mobileSessionServicePort = GetSettingsValue(stagingConfigFileReader, "mobile.sessionservice.port", v => int.Parse(v), () => default(int?));

			// Read BB10 server URL
			var mobileBb10MdsUrl = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.mdsurl", v => v, () => default(string));

			// Read platforms
			var mobilePlatforms = GetSettingsValue(stagingConfigFileReader, "mobile.platforms", v => StagingConfigurationValueParserSerializer.ParseAsCollection(v).Select(p => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), p, true)).ToList(), () => default(List<MobileChatPlatformIdentifier>));

			// Read certificate thumbprint
			var mobileApnsCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "mobile.apns.certificatethumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read push notifications host name
			var mobileApnsHostName = GetSettingsValue(stagingConfigFileReader, "mobile.apns.hostname", v => v, () => default(string));

			// Read push notifications port
			var mobileApnsPort = GetSettingsValue(stagingConfigFileReader, "mobile.apns.port", v => int.Parse(v), () => default(int?));

			// Read push connection type
			var mobileBb10PushConnectionType = GetSettingsValue(stagingConfigFileReader, "mobile.bb10.pushmode", v => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), v, true), () => BlackBerryPushConnectionType.Bes);

			// Read push notifications GCM server URL
			var mobileGcmUrl = GetSettingsValue(stagingConfigFileReader, "mobile.gcm.url", v => v, () => default(string));

			// Read long polling pooling
			var mobilePoolingEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.enabled", v => bool.Parse(v), () => default(bool?));

			// Read the pooling database connection string
			var mobilePoolingConnectionString = GetSettingsValue(stagingConfigFileReader, "mobile.pooling.connectionstring", v => v, () => default(string));

			// Read the use session expiration setting
			var mobileSessionExpirationEnabled = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.enabled", v => bool.Parse(v), () => default(bool?));

			// Read the session expiration timeout
			var mobileSessionExpirationTimeout = GetSettingsValue(stagingConfigFileReader, "mobile.sessionexpiration.timeoutintervalseconds", v => int.Parse(v), () => default(int?));

			// Read mobile policies barring copy and paste
			var mobilePolicyCopyPasteDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.copypastedisabled", v => (bool?)bool.Parse(v), () => true);

			// Read mobile policies disabling showing message previews
			var mobilePolicyNotificationMessagePreviewDisabled = GetSettingsValue(stagingConfigFileReader, "mobile.policies.notificationmessagepreviewdisabled", v => (bool?)bool.Parse(v), () => true);

			// Construct the configuration object
			var mobilechatFeatureConfiguration = new MobileChatFeatureConfiguration(mobileChatHostName, mobileSocketServerPort, mobileProxyFileServerBaseUrl, mobileIdentificationServicePort, mobileSessionServicePort,
				mobileSocketServerSecurityEnabled, mobileSocketServerCertificateThumbprint, mobileIdentificationServiceSecurityEnabled, mobileIdentificationServiceCertificateThumbprint, mobileSessionServiceOverrideCallConfig,
				mobileSessionServiceSecurityEnabled, mobileSessionServiceCertificateThumbprint, mobileBb10MdsUrl, mobilePlatforms, mobileApnsCertificateThumbprint, mobileApnsHostName, mobileApnsPort, mobileSessionServiceLongPollingEnabled, mobileBb10PushConnectionType,
				 mobileGcmUrl, mobilePoolingEnabled, mobilePoolingConnectionString, mobileSessionExpirationEnabled, mobileSessionExpirationTimeout,
				 mobilePolicyCopyPasteDisabled, mobilePolicyNotificationMessagePreviewDisabled);

			// The push mode defaults to Bes and both policy flags default to true; every other
			// missing mobile key defaults to null.
			return mobilechatFeatureConfiguration;
		}

		/// <summary>
		/// Loads the share point feature configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The share point feature configuration.</returns>
		private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read share point service port
			var sharePointPort = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.port", v => int.Parse(v), () => default(int?));

			// Read certificate thumbprint
			var sharePointCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "global.service.gcwasharepointapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read the authorised hosts
			var sharePointAuthorizedHosts = GetSettingsValue(stagingConfigFileReader, "global.authentication.authorizedhosts", StagingConfigurationValueParserSerializer.ParseAsCollection, () => default(IEnumerable<string>));

			// Construct the configuration object
			var sharePointFeatureConfiguration = new SharePointFeatureConfiguration(sharePointPort, sharePointCertificateThumbprint, sharePointAuthorizedHosts);

			// A missing authorised-hosts key gives null, not an empty collection.
			return sharePointFeatureConfiguration;
		}

		/// <summary>
		/// Loads the AddIns configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The add ins configuration.</returns>
		private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read the enabled setting
			var addInsEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.addins.enabled", v => bool.Parse(v), () => default(bool?));

			// Read the URL rewrite rules
			var addInsUrlRewriteRules = GetSettingsValue(stagingConfigFileReader, "global.service.addins.urlrewriterules", StagingConfigurationValueParserSerializer.ParseAsDictionary, () => default(IDictionary<string, string>));

			// A missing rewrite-rules key gives a null dictionary, not an empty one.
			return new AddInsConfiguration(addInsEnabled, addInsUrlRewriteRules);
		}

		/// <summary>
		/// Loads the web client feature configuration.
		/// </summary>
		/// <param name="stagingConfigFileReader">The staging configuration file reader.</param>
		/// <returns>The web client feature configuration.</returns>
		private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			// Read authentication method
			var webClientAuthenticationMethod = GetSettingsValue(stagingConfigFileReader, "gcwa.authenticationmethod", v => (WebAuthenticationMethod?)Enum.Parse(typeof(WebAuthenticationMethod), v, true), () => default(WebAuthenticationMethod?));

			// Read group size threshold
			var webClientGroupSizePresenceThreshhold = GetSettingsValue(stagingConfigFileReader, "gcwa.groupsizepresencethreshhold", v => int.Parse(v), () => default(int?));

			// Read the example username
			var webClientExampleUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.exampleusername", v => v, () => default(string));

			// Read save prefs interval in seconds
			var webClientSaveUserPreferencesIntervalSeconds = GetSettingsValue(stagingConfigFileReader, "gcwa.saveprefsinterval.seconds", v => int.Parse(v), () => default(int?));

			// Read long polling duration in seconds
			var webClientLongPollTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.longpoll.seconds", v => int.Parse(v), () => default(int?));

			// Read the default username
			var webClientDefaultUsername = GetSettingsValue(stagingConfigFileReader, "gcwa.defaultusername", v => v, () => default(string));

			// Read the 'use single-sign-on' setting
			var webClientWebClientUseSsoSetting = GetSettingsValue(stagingConfigFileReader, "gcwa.usesso", v => bool.Parse(v), () => default(bool?));

			// Read the help URL
			var gcwaHelpUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.helpurl", v => v, () => default(string));

			// Read the home URL
			var gcwaHomeUrl = GetSettingsValue(stagingConfigFileReader, "gcwa.homeurl", v => v, () => default(string));

			// Read the product name
			var gcwaProductName = GetSettingsValue(stagingConfigFileReader, "gcwa.productname", v => v, () => default(string));

			// Read the platform name
			var gcwaPlatformName = GetSettingsValue(stagingConfigFileReader, "gcwa.platformname", v => v, () => default(string));

			// Read the API endpoint security enabled
			var apiEndpointSecurityEnabled = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.https", v => bool.Parse(v), () => default(bool?));

			// Read the API port
			var apiPort = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.port", v => int.Parse(v), () => default(int?));

			// Read certificate thumbprint
			var apiCertificateThumbprint = GetSettingsValue(stagingConfigFileReader, "global.service.privateapi.certificate.thumbprint", v => new CertificateSearchCriteria(v, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My), () => default(CertificateSearchCriteria));

			// Read threaded messages view enabled
			var webClientThreadedMessageViewEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enablethreading", v => bool.Parse(v), () => default(bool?));

			// Read profile pictures enabled
			var webClientProfilePicturesEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enableprofilepictures", v => bool.Parse(v), () => default(bool?));

			// Read version switching enabled
			var webClientVersionSwitchingEnabled = GetSettingsValue(stagingConfigFileReader, "gcwa.enableversionswitching", v => bool.Parse(v), () => default(bool?));

			// Read login timeout in seconds
			var webClientLoginTimeoutSeconds = GetSettingsValue(stagingConfigFileReader, "global.session.timeout.seconds", v => int.Parse(v), () => default(int?));

			// Read the welcome message text
			var webClientWelcomeMessageText = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagetext", v => v, () => default(string));

			// Read the welcome message link
			var webClientWelcomeMessageLink = GetSettingsValue(stagingConfigFileReader, "gcwa.welcomemessagelink", v => v, () => default(string));

			// Read the theme setting
			var webClientTheme = GetSettingsValue(stagingConfigFileReader, "gcwa.theme", v => (WebClientTheme?)Enum.Parse(typeof(WebClientTheme), v), () => default(WebClientTheme?));

			// Read the view setting
			var webClientView = GetSettingsValue(stagingConfigFileReader, "gcwa.view", v => (WebClientView?)Enum.Parse(typeof(WebClientView), v), () => default(WebClientView?));

			// Read the logout when idle setting
			var webClientLogoutWhenIdle = GetSettingsValue(stagingConfigFileReader, "gcwa.logoutwhenidle", v => bool.Parse(v), () => default(bool?));

			// Read the idle timeout setting
			var webClientIdleTimeout = GetSettingsValue(stagingConfigFileReader, "gcwa.idletimeout", v => int.Parse(v), () => default(int?));

			// Construct the configuration object
			var webClientFeatureConfiguration = new WebClientFeatureConfiguration(webClientAuthenticationMethod, webClientGroupSizePresenceThreshhold, webClientExampleUsername, webClientSaveUserPreferencesIntervalSeconds,
				webClientLongPollTimeoutSeconds, webClientDefaultUsername, webClientWebClientUseSsoSetting, gcwaHelpUrl, gcwaHomeUrl, gcwaProductName, gcwaPlatformName, apiEndpointSecurityEnabled, apiPort, apiCertificateThumbprint,
				webClientThreadedMessageViewEnabled, webClientProfilePicturesEnabled, webClientVersionSwitchingEnabled, webClientLoginTimeoutSeconds, webClientWelcomeMessageText,
				webClientWelcomeMessageLink, webClientTheme, webClientView, webClientLogoutWhenIdle, webClientIdleTimeout);

			// The theme and view names are parsed case-sensitively, unlike the other enum values
			// in this reader, so "dark" will not match a member named "Dark".
			return webClientFeatureConfiguration;
		}
	}
}
