/*
 * Reads a version 16.3 staging configuration file from an IConfigurationEnvironment and turns its
 * key/value settings into a ConfigurationBundle made of seven configuration sections. Both
 * IsReadableAsync and ReadAsync first call CanRead. CanRead requires the file to exist and,
 * outside Default mode, also opens it and requires its version to be exactly "16.3". ReadAsync
 * then opens the file once, gets an IStagingConfigFileReader from the factory and passes it to
 * each Load method, which fetches keys through GetSettingsValue. The read mode is the only state
 * shared across calls: it controls both the version check and whether missing keys fall back to
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.ManagementTool.Persistence.Configuration.V163.Model;

namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V163
{
	/// <summary>
	/// A reader that reads the contents of a version 16.3 staging configuration file within a 
	/// <see cref="IConfigurationEnvironment"/>
	/// </summary>
	internal sealed class ConfigurationReader : IReader<IConfigurationEnvironment, ConfigurationBundle>
	{
		/// <summary>
		/// Appears in the shared operation description, so every readable status, rejection and
		/// read result from this class carries the same operation name.
		/// </summary>
		private const string OperationName = "Read configuration v16.3";

		/// <summary>
		/// One static description instance serves every rejection, every success status and every
		/// ReadResult that this reader produces.
		/// </summary>
		private static readonly IReadOperationDescription ReadOperationDescription =
			new ReadOperationDescription(OperationName);

		/// <summary>
		/// Cached success status. CanRead returns this same instance both when Default mode skips
		/// the version check and when the version matches.
		/// </summary>
		private static readonly ReadableStatus SuccessfulReadableState = new ReadableStatus(ReadOperationDescription);

		/// <summary>
		/// Turns an opened stream into an IStagingConfigFileReader. Outside Default mode a read
		/// calls it twice: once in CanRead and once in ReadAsync.
		/// </summary>
		private readonly IConfigFileReaderFactory configFileReaderFactory;
		/// <summary>
		/// Controls two separate behaviours. Default mode skips the file version check in CanRead.
		/// Only a non-Default mode lets GetSettingsValue substitute defaults for missing keys.
		/// </summary>
		private readonly ConfigurationReadMode configurationReadMode;
		/// <summary>
		/// Path inside the environment. It is checked with FileExists and opened with
		/// OpenFileForReading, and the environment resolves it.
		/// </summary>
		private readonly string stagingConfigFilePath;

		/// <summary>
		/// Stores its arguments as given without validating them. A null factory or path only fails
		/// later, inside CanRead or ReadAsync.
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
		/// Uses "staging.config" as the staging file path, which the environment resolves.
		/// </summary>
		public ConfigurationReader(
			IConfigFileReaderFactory configFileReaderFactory,
			ConfigurationReadMode configurationReadMode)
			: this(configFileReaderFactory, configurationReadMode, "staging.config")
		{
		}

		/// <summary>
		/// Returns an already-completed task. CanRead runs synchronously on the calling thread,
		/// including any file open and version check in non-Default modes.
		/// </summary>
		public Task<ReadableStatus> IsReadableAsync(IConfigurationEnvironment environment)
		{
			ReadableStatus readableStatus = this.CanRead(environment);
			return Task.FromResult(readableStatus);
		}

		public Task<ReadResult<ConfigurationBundle>> ReadAsync(IConfigurationEnvironment environment)
		{
			// If the config reads from a valid storage, then read from it and create a config object.
			// Otherwise throw an exception.

			ReadableStatus readableStatus = this.CanRead(environment);
			// This rejection check sits outside the try block, so the ArgumentException reaches
			// the caller as-is and is never turned into a DataReadException. The message joins
			// every rejected operation with commas.
			if (!readableStatus.IsReadable)
			{
				string reason = $"The environment cannot be read by this reader due to '{string.Join(",", readableStatus.RejectedOperations)}'";
				throw new ArgumentException(reason);
			}

			try
			{
				Logger.Verbose(
					"Reading version '{0}' configuration from file at '{1}'.",
					"16.3",
					Path.GetFullPath(this.stagingConfigFilePath));

				IStagingConfigFileReader stagingConfigFileReader;
				// The stream is disposed as soon as the factory returns, yet every Load call below
				// still queries the reader. The reader must therefore hold whatever it needs from
				// the stream by the time GetStagingConfigFileReader returns.
				using (Stream stagingConfigStream = environment.OpenFileForReading(this.stagingConfigFilePath))
				{
					stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigStream);
				}

				// The sections load one after another with the same reader. The first key that
				// fails to read or convert aborts the whole read, so later sections are never
				// attempted.
				GeneralConfiguration generalConfig = this.LoadGeneralConfiguration(stagingConfigFileReader);
				FoundationApiFeatureConfiguration featureConfig = this.LoadFoundationApiFeatureConfiguration(stagingConfigFileReader);
				UcmaAdaptorConfiguration ucmaConfig = this.LoadUcmaAdaptorConfiguration(stagingConfigFileReader);
				MobileChatFeatureConfiguration mobileChatConfig = this.LoadMobileChatFeatureConfiguration(stagingConfigFileReader);
				SharePointFeatureConfiguration sharePointConfig = this.LoadSharePointFeatureConfiguration(stagingConfigFileReader);
				WebClientFeatureConfiguration webClientFeatureConfig = this.LoadWebClientFeatureConfiguration(stagingConfigFileReader);
				AddInsConfiguration addInsConfiguration = this.LoadAddInsConfiguration(stagingConfigFileReader);

				// The constructor takes the Foundation API section first and the general section
				// second, which is the reverse of the load order above. Keep the argument
				// positions in step with ConfigurationBundle when editing.
				ConfigurationBundle bundle = new ConfigurationBundle(
					featureConfig,
					generalConfig,
					ucmaConfig,
					mobileChatConfig,
					sharePointConfig,
					webClientFeatureConfig,
					addInsConfiguration
				);

				// All work above is synchronous, so the result is wrapped in a task that has
				// already completed.
				return Task.FromResult(new ReadResult<ConfigurationBundle>(bundle, ReadOperationDescription));
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				// Do not unnecessarily wrap read exceptions
				throw;
			}
			catch (Exception ex)
			{
				// Only wrap non read exceptions
				throw new DataReadException<ReadConfigurationFailureReason>(
					"Encountered an error when trying to read configuration. See the inner exception for details.",
					ex,
					ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Identifies the reader and its version when it is formatted as text, for example in log
		/// messages.
		/// </summary>
		public override string ToString()
		{
			return "[Configuration Reader: Version='16.3']";
		}

		/// <summary>
		/// Reports why the environment can or cannot be read instead of throwing. Only a missing
		/// file, a DataReadException while opening, or a version mismatch become rejections. Any
		/// other exception from FileExists, OpenFileForReading or GetVersion propagates. Because
		/// ReadAsync calls this outside its try block, such exceptions reach the caller unwrapped.
		/// </summary>
		private ReadableStatus CanRead(IConfigurationEnvironment environment)
		{
			// The rejection message uses PathResolver.TryGetAbsolutePath, so the reason shows a
			// resolved path where that is possible rather than the bare configured path.
			if (!environment.FileExists(this.stagingConfigFilePath))
			{
				string reason = $"Determined that environment cannot be read as no staging configuration file exists at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}'.";
				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}

			// Default mode accepts the file on existence alone. It is never opened here, so a file
			// of another version still passes, and any mismatch only shows up later as read or
			// parse errors in ReadAsync.
			if (this.configurationReadMode == ConfigurationReadMode.Default)
			{
				return SuccessfulReadableState;
			}

			IStagingConfigFileReader stagingConfigFileReader;
			// Only DataReadException is turned into a rejection. The original exception is
			// attached through ReadOperationRejectionWithError so the caller can inspect it.
			try
			{
				using (Stream stagingConfigStream = environment.OpenFileForReading(this.stagingConfigFilePath))
				{
					stagingConfigFileReader = this.configFileReaderFactory.GetStagingConfigFileReader(stagingConfigStream);
				}
			}
			catch (DataReadException<ReadConfigurationFailureReason> e)
			{
				string reason = $"Determined that environment cannot be read as the configuration file at '{PathResolver.TryGetAbsolutePath(this.stagingConfigFilePath)}' cannot be opened.";

				return new ReadableStatus(new ReadOperationRejectionWithError(ReadOperationDescription, reason, e));
			}

			string fileVersion = stagingConfigFileReader.GetVersion();
			// The comparison is ordinal and exact, so values such as "16.30", "16.3.0" or " 16.3"
			// are all rejected. A null or empty version is shown as "<empty>" in the reason.
			if (!string.Equals(fileVersion, "16.3", StringComparison.Ordinal))
			{
				string reason =
					$"Determined that environment cannot be read as the staging file configuration version '{(string.IsNullOrEmpty(fileVersion) ? "<empty>" : fileVersion)}' does not match '16.3'.";

				return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
			}

			Logger.Verbose(
				"Determined that environment can be read as the staging file configuration version '{0}' matches as the correct version.",
				"16.3");

			return SuccessfulReadableState;
		}

		/// <summary>
		/// Central lookup used by every Load method. It reads the raw string for a key and runs it
		/// through conversionFunc. When the key is missing and the mode is not Default, it returns
		/// defaultFunc() instead. In Default mode a missing key, and in any mode every other
		/// failure reason, propagates to ReadAsync, which rethrows it unchanged. Example: in a
		/// non-Default mode, a missing "logging.level" returns null and logs an error, while
		/// "logging.level" set to "bogus" throws BadFormat.
		/// </summary>
		private T GetSettingsValue<T>(IStagingConfigFileReader stagingConfigFileReader, string settingsKey, Func<string, T> conversionFunc, Func<T> defaultFunc)
		{
			// Try and read raw value from the staging configuration
			string rawValue;
			try
			{
				rawValue = stagingConfigFileReader.GetSettingValue(settingsKey);
			}
			catch (DataReadException<ReadConfigurationFailureReason> e)
				when (this.configurationReadMode != ConfigurationReadMode.Default && e.FailureReason == ReadConfigurationFailureReason.MissingData)
			{
				// defaultFunc is invoked only on this path. The substitution is logged at Error
				// level even though reading continues. The logged text is "<null>" for null
				// defaults, such as those of the nullable bool, int and enum settings.
				T defaultValue = defaultFunc();
				Logger.Error(
					@"Failed to read configuration key '{0}' from settings as it is missing. Loading default value '{1}'.",
					settingsKey,
					defaultValue == null ? "<null>" : defaultValue.ToString());

				return defaultValue;
			}

			// Try to convert the value:
			try
			{
				// Any exception from the conversion is wrapped as BadFormat, and the message
				// includes the raw value. For example, int.Parse("abc") throws FormatException and
				// int.Parse("99999999999") throws OverflowException, so both become BadFormat. If
				// the reader ever hands back null, the parse lambdas throw, while the identity
				// lambda val => val simply returns null.
				T parsedSettingValue = conversionFunc(rawValue);
				Logger.Verbose(
					@"Loaded configuration key '{0}' from settings.",
					settingsKey);

				return parsedSettingValue;
			}
			catch (Exception exception)
			{
				throw new DataReadException<ReadConfigurationFailureReason>(
					$"Failed to parse value '{rawValue}' for configuration key '{settingsKey}' from settings. See inner exception for details.",
					exception,
					ReadConfigurationFailureReason.BadFormat);
			}
		}

		/// <summary>
		/// Every key here defaults to null. A missing key in a non-Default mode therefore leaves
		/// that Foundation API setting unset rather than giving it a concrete value.
		/// </summary>
		private FoundationApiFeatureConfiguration LoadFoundationApiFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			string username = this.GetSettingsValue(
				stagingConfigFileReader,
				"foundationapi.superuser",
				val => val,
				() => null);

			// Enum.Parse is called with ignoreCase set to true, so member names match in any
			// casing. As with any Enum.Parse call, a numeric string is also accepted, even if it
			// matches no defined member.
			FoundationApiAuthenticationMethod? authenticationMethod = this.GetSettingsValue<FoundationApiAuthenticationMethod?>(
				stagingConfigFileReader,
				"foundationapi.service.authenticationmode",
				val => (FoundationApiAuthenticationMethod)Enum.Parse(typeof(FoundationApiAuthenticationMethod), val, true),
				() => null);

			int? port = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"foundationapi.service.port",
				val => int.Parse(val),
				() => null);

			// The thumbprint is only wrapped into search criteria for the LocalMachine My store.
			// No certificate is looked up or validated at this point.
			CertificateSearchCriteria cert = this.GetSettingsValue(
				stagingConfigFileReader,
				"foundationapi.service.certificate.thumbprint",
				data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
				() => null);

			bool? useSsl = this.GetSettingsValue<bool?>(
				stagingConfigFileReader,
				"foundationapi.service.https",
				val => bool.Parse(val),
				() => null);

			string encryptionKey = this.GetSettingsValue(
				stagingConfigFileReader,
				"foundationapi.authentication.encryptionkey",
				val => val,
				() => null);

			FoundationApiFeatureConfiguration featureConfig = new FoundationApiFeatureConfiguration(
				username,
				authenticationMethod,
				port,
				cert,
				useSsl,
				encryptionKey);

			return featureConfig;
		}

		private GeneralConfiguration LoadGeneralConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			string logFileLocation = this.GetSettingsValue(
				stagingConfigFileReader,
				"logging.filelocation",
				val => val,
				() => null);

			LoggingLevel? loggingLevel = this.GetSettingsValue<LoggingLevel?>(
				stagingConfigFileReader,
				"logging.level",
				val => (LoggingLevel)Enum.Parse(typeof(LoggingLevel), val, true),
				() => null);

			// default(int?) is null, so this behaves the same as the other null defaults.
			int? serviceInfoPort = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.service.serviceinfo.port",
				val => int.Parse(val),
				() => default(int?));

			bool? composingStateEnabled = this.GetSettingsValue<bool?>(
				stagingConfigFileReader,
				"global.message.composingstateenabled",
				val => bool.Parse(val),
				() => null);

			bool? disableIm = this.GetSettingsValue<bool?>(
				stagingConfigFileReader,
				"global.message.disableim",
				val => bool.Parse(val),
				() => null);

			int? downloadThreads = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.filetransfer.download.maxconcurrent",
				val => int.Parse(val),
				() => null);

			int? uploadThreads = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.filetransfer.upload.maxconcurrent",
				val => int.Parse(val),
				() => null);

			int? maxMessageLength = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.message.maxlength",
				val => int.Parse(val),
				() => null);

			int? maxStoryLength = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.story.maxlength",
				val => int.Parse(val),
				() => null);

			int? maxFileSize = this.GetSettingsValue<int?>(
				stagingConfigFileReader,
				"global.filetransfer.upload.maxsize.kb",
				val => int.Parse(val),
				() => null);

			string licenseToken = this.GetSettingsValue(
				stagingConfigFileReader,
				"global.license.token",
				val => val,
				() => null);

			bool? httpProxyEnabled = this.GetSettingsValue<bool?>(
				stagingConfigFileReader,
				"global.httpproxy.enabled",
				val => bool.Parse(val),
				() => null);

			bool? useSystemDefaultProxy = this.GetSettingsValue<bool?>(
				stagingConfigFileReader,
				"global.httpproxy.usesystemdefault",
				val => bool.Parse(val),
				() => null);

			string customProxy = this.GetSettingsValue(
				stagingConfigFileReader,
				"global.httpproxy.proxyaddress",
				val => val,
				() => null);

			// ParseAsCollection splits the raw value into separate entries. If the key is missing
			// in a non-Default mode the result is null, and the ?.ToList() below then passes null
			// instead of throwing.
			IEnumerable<string> customProxyBypass = this.GetSettingsValue(
				stagingConfigFileReader,
				"global.httpproxy.bypasslist",
				StagingConfigurationValueParserSerializer.ParseAsCollection,
				() => null);

			// The arguments are passed in a different order from the reads above: level before
			// location, and maxFileSize before disableIm. Match positions with the
			// GeneralConfiguration constructor when adding a setting.
			GeneralConfiguration featureConfig = new GeneralConfiguration(
				loggingLevel,
				logFileLocation,
				serviceInfoPort,
				downloadThreads,
				uploadThreads,
				maxFileSize,
				disableIm,
				composingStateEnabled,
				maxMessageLength,
				maxStoryLength,
				licenseToken,
				httpProxyEnabled,
				useSystemDefaultProxy,
				customProxy,
				customProxyBypass?.ToList());

			return featureConfig;
		}

		/// <summary>
		/// Reads the UCMA connector, Active Directory, group chat and debug settings. All of them
		/// default to null except defaultDomain.
		/// </summary>
		private UcmaAdaptorConfiguration LoadUcmaAdaptorConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			bool? autoProvision =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.autoprovisioning.enabled",
					val => bool.Parse(val),
					() => null);

			string appId =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.autoprovisioning.applicationid",
					val => val,
					() => null);

			UcmaServerVersion? version =
				this.GetSettingsValue<UcmaServerVersion?>(
					stagingConfigFileReader,
					"connector.ucma.serverversion",
					val => (UcmaServerVersion)Enum.Parse(typeof(UcmaServerVersion), val, true),
					() => null);

			string hostname =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.servername",
					val => val,
					() => null);

			int? port =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"connector.ucma.serverport",
					val => int.Parse(val),
					() => null);

			int? listenport =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"connector.ucma.listenport",
					val => int.Parse(val),
					() => null);

			CertificateSearchCriteria cert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.certificatethumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			bool? autoProvisionGroupChats =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.groupchat.autoprovision",
					val => bool.Parse(val),
					() => null);

			string lusServerFqdn =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.groupchat.lookupserveraddress",
					val => val,
					() => null);

			bool? autoDiscoverActiveDirectory =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.autodiscover",
					val => bool.Parse(val),
					() => null);

			string forestName =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.forestname",
					val => val,
					() => null);

			string adServer =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.servername",
					val => val,
					() => null);

			bool? useDefaultPort =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.usedefaultport",
					val => bool.Parse(val),
					() => null);

			int? adPort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.port",
					val => int.Parse(val),
					() => null);

			bool? useDefaultNamingContext =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.usedefaultnamingcontext",
					val => bool.Parse(val),
					() => null);

			string namingContext =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.namingcontext",
					val => val,
					() => null);

			string searchFilter =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.searchfilter",
					val => val,
					() => null);

			// Unlike its neighbours, this key defaults to an empty string. A missing default
			// domain in a non-Default mode therefore yields "" rather than null.
			var defaultDomain = this.GetSettingsValue(stagingConfigFileReader, "connector.ucma.activedirectory.defaultdomain", val => val, () => string.Empty);

			string localPreferencesRepository =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.localpreferencesrepository",
					val => val,
					() => null);

			string localServerHostname =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.localserverhostname",
					val => val,
					() => null);

			bool? groupChatDiagnosticLoggingEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.groupchat.logging.enabled",
					val => bool.Parse(val),
					() => null);

			bool? enableUcmaDebugMode =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"debug.connector.ucma.enabled",
					val => bool.Parse(val),
					() => null);

			bool? disableUcmaSecurity =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"debug.connector.ucma.security.disabled",
					val => bool.Parse(val),
					() => null);

			// The file stores a "disabled" flag but the configuration takes an "enabled" flag, so
			// the value is inverted: true gives false, false gives true, and a missing value stays
			// null instead of being forced to either.
			bool? enableUcmaSecurity = disableUcmaSecurity == null
				? default(bool?)
				: !disableUcmaSecurity.Value;

			// Read under the debug key prefix, like the two settings above, and parsed ignoring
			// case.
			SipAuthenticationProtocol? sipAuthenticationProtocol =
				this.GetSettingsValue<SipAuthenticationProtocol?>(
					stagingConfigFileReader,
					"debug.connector.ucma.sipauthenticationprotocol",
					protocol => (SipAuthenticationProtocol)Enum.Parse(typeof(SipAuthenticationProtocol), protocol, true),
					() => null);

			var manageGroupMembershipEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.groupmembership.enabled",
					val => bool.Parse(val),
					() => null);

			var groupMemberShipName =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"connector.ucma.activedirectory.groupmembership.name",
					val => val,
					() => null);

			// The constructor order differs from the read order. For example, defaultDomain is
			// followed by the group membership values, which are read last. Check each position
			// against UcmaAdaptorConfiguration before inserting a new argument.
			UcmaAdaptorConfiguration ucmaConfig =
				new UcmaAdaptorConfiguration(autoProvision, appId, version, hostname, port, listenport, cert, autoProvisionGroupChats, lusServerFqdn,
					autoDiscoverActiveDirectory, forestName, adServer, useDefaultPort, adPort, useDefaultNamingContext, namingContext, searchFilter,
					defaultDomain, manageGroupMembershipEnabled, groupMemberShipName, localPreferencesRepository, localServerHostname,
					enableUcmaDebugMode, enableUcmaSecurity, sipAuthenticationProtocol, groupChatDiagnosticLoggingEnabled);

			return ucmaConfig;
		}

		/// <summary>
		/// Reads the mobile chat settings. Most default to null, but the push connection type and
		/// the three policy flags have concrete defaults.
		/// </summary>
		private MobileChatFeatureConfiguration LoadMobileChatFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			string mobileChatHostname =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.hostname",
					val => val,
					() => null);

			bool? socketServerSslEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.socketserver.security.enabled",
					val => bool.Parse(val),
					() => null);

			bool? identificationServiceSslEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.identificationservice.security.enabled",
					val => bool.Parse(val),
					() => null);

			bool? sessionServiceSslEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.sessionservice.security.enabled",
					val => bool.Parse(val),
					() => null);

			CertificateSearchCriteria socketServerCert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.socketserver.certificatethumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			CertificateSearchCriteria identificationServiceCert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.identificationservice.certificatethumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			CertificateSearchCriteria sessionServiceCert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.sessionservice.certificatethumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			bool? sessionServiceOverrideConfiguration =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.sessionservice.overrideconfiguration",
					val => bool.Parse(val),
					() => null);

			bool? sessionLongPollingEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.sessionservice.longpollingenabled",
					val => bool.Parse(val),
					() => null);

			int? socketServerPort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"mobile.socketserver.port",
					val => int.Parse(val),
					() => null);

			string proxyServerBaseUrl =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.proxy.fileserverbaseurl",
					val => val,
					() => null);

			int? identificationServicePort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"mobile.identificationservice.port",
					val => int.Parse(val),
					() => null);

			int? sessionServicePort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"mobile.sessionservice.port",
					val => int.Parse(val),
					() => null);

			string blackBerrry10MdsUrl =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.bb10.mdsurl",
					val => val,
					() => null);

			// Each entry from ParseAsCollection is parsed case-insensitively into a platform
			// identifier. One unrecognised name makes the whole key fail with BadFormat. ToList
			// materialises the result, so parsing errors surface inside GetSettingsValue's
			// wrapping try block rather than later.
			List<MobileChatPlatformIdentifier> platforms =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.platforms",
					rawPlatforms => StagingConfigurationValueParserSerializer
						.ParseAsCollection(rawPlatforms)
						.Select(pString => (MobileChatPlatformIdentifier)Enum.Parse(typeof(MobileChatPlatformIdentifier), pString, true))
						.ToList(),
					() => null);

			bool? disableRevocationCheck =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.apns.certificaterevocationcheckdisabled",
					val => bool.Parse(val),
					() => null);

			CertificateSearchCriteria apnsCert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.apns.certificatethumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			string apnsHostname =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.apns.hostname",
					val => val,
					() => null);

			int? apnsPort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"mobile.apns.port",
					val => int.Parse(val),
					() => null);

			// This is the only non-nullable setting in the section. A missing key in a non-Default
			// mode becomes BlackBerryPushConnectionType.Bes, never null.
			BlackBerryPushConnectionType bbPushConnectionType =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.bb10.pushmode",
					bbString => (BlackBerryPushConnectionType)Enum.Parse(typeof(BlackBerryPushConnectionType), bbString, true),
					() => BlackBerryPushConnectionType.Bes);

			string gcmUrl =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.gcm.url",
					val => val,
					() => null);

			bool? connectionPoolingEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.pooling.enabled",
					val => bool.Parse(val),
					() => null);

			string connectionString =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"mobile.pooling.connectionstring",
					val => val,
					() => null);

			bool? enableSessionExpiration =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.sessionexpiration.enabled",
					val => bool.Parse(val),
					() => null);

			int? timeoutInterval =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"mobile.sessionexpiration.timeoutintervalseconds",
					val => int.Parse(val),
					() => null);

			// Policies
			// Copy Paste Disabled should also default to true when config is not present.
			bool? disableCopyPaste =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.policies.copypastedisabled",
					val => bool.Parse(val),
					() => true);

			// Defaults to true like the copy-paste policy, so a missing key disables conversation
			// information in notifications. This happens only in non-Default modes, because
			// Default mode throws on a missing key.
			bool? disableConversationInfoNotification =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.policies.notificationconversationinformationdisabled",
					val => bool.Parse(val),
					() => true);

			// Also defaults to true when missing in a non-Default mode, which disables message
			// previews.
			bool? disableMessagePreviews =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"mobile.policies.notificationmessagepreviewdisabled",
					val => bool.Parse(val),
					() => true);

			// The policy arguments are passed as disableMessagePreviews and then
			// disableConversationInfoNotification, the reverse of the order they were read in.
			// Swapping them would silently exchange the two settings.
			var mcConfig =
				new MobileChatFeatureConfiguration(mobileChatHostname, socketServerPort, proxyServerBaseUrl, identificationServicePort,
					sessionServicePort, socketServerSslEnabled, socketServerCert, identificationServiceSslEnabled, identificationServiceCert,
					sessionServiceOverrideConfiguration, sessionServiceSslEnabled, sessionServiceCert, blackBerrry10MdsUrl, platforms, apnsCert,
					apnsHostname, apnsPort, disableRevocationCheck, sessionLongPollingEnabled, bbPushConnectionType,
					gcmUrl, connectionPoolingEnabled, connectionString, enableSessionExpiration, timeoutInterval,
					disableCopyPaste, disableMessagePreviews, disableConversationInfoNotification);

			return mcConfig;
		}

		/// <summary>
		/// Reads the SharePoint API port, certificate and authorized hosts. All three default to
		/// null.
		/// </summary>
		private SharePointFeatureConfiguration LoadSharePointFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			int? sharePointApiPort =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"global.service.gcwasharepointapi.port",
					val => int.Parse(val),
					() => null);

			CertificateSearchCriteria cert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"global.service.gcwasharepointapi.certificate.thumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			// Unlike the proxy bypass list, the parsed collection is passed on without ToList.
			// Whatever ParseAsCollection returns goes straight to SharePointFeatureConfiguration.
			IEnumerable<string> authorizedHosts =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"global.authentication.authorizedhosts",
					StagingConfigurationValueParserSerializer.ParseAsCollection,
					() => null);

			SharePointFeatureConfiguration sharePointConfig =
				new SharePointFeatureConfiguration(sharePointApiPort, cert, authorizedHosts);

			return sharePointConfig;
		}

		/// <summary>
		/// Reads the add-ins switch and URL rewrite rules. ParseAsDictionary turns the raw value
		/// into key/value pairs, and a missing key in a non-Default mode yields a null dictionary.
		/// </summary>
		private AddInsConfiguration LoadAddInsConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			bool? enabled = this.GetSettingsValue<bool?>(stagingConfigFileReader, "global.service.addins.enabled", val => bool.Parse(val), () => null);
			IDictionary<string, string> urlRewriteRules = this.GetSettingsValue(
				stagingConfigFileReader,
				"global.service.addins.urlrewriterules",
				StagingConfigurationValueParserSerializer.ParseAsDictionary,
				() => null);

			return new AddInsConfiguration(enabled, urlRewriteRules);
		}

		/// <summary>
		/// Reads the web client, private API and session settings. Every key defaults to null.
		/// </summary>
		private WebClientFeatureConfiguration LoadWebClientFeatureConfiguration(IStagingConfigFileReader stagingConfigFileReader)
		{
			WebAuthenticationMethod? authenticationMethod =
				this.GetSettingsValue<WebAuthenticationMethod?>(
					stagingConfigFileReader,
					"gcwa.authenticationmethod",
					val => (WebAuthenticationMethod)Enum.Parse(typeof(WebAuthenticationMethod), val, true),
					() => null);

			int? presenceExpansionThreshold =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"gcwa.groupsizepresencethreshhold",
					val => int.Parse(val),
					() => null);

			string exampleUser =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.exampleusername",
					val => val,
					() => null);

			int? savePrefsInterval =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"gcwa.saveprefsinterval.seconds",
					val => int.Parse(val),
					() => null);

			int? longPollSeconds =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"global.session.longpoll.seconds",
					val => int.Parse(val),
					() => null);

			string defaultUserName =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.defaultusername",
					val => val,
					() => null);

			bool? useSso =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"gcwa.usesso",
					val => bool.Parse(val),
					() => null);

			string helpUrl =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.helpurl",
					val => val,
					() => null);

			string homeUrl =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.homeurl",
					val => val,
					() => null);

			string productName =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.productname",
					val => val,
					() => null);

			string platform =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.platformname",
					val => val,
					() => null);

			bool? useSsl =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"global.service.privateapi.https",
					val => bool.Parse(val),
					() => null);

			int? port =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"global.service.privateapi.port",
					val => int.Parse(val),
					() => null);

			CertificateSearchCriteria cert =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"global.service.privateapi.certificate.thumbprint",
					data => new CertificateSearchCriteria(data, X509FindType.FindByThumbprint, StoreLocation.LocalMachine, StoreName.My),
					() => null);

			bool? uiThreadingEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"gcwa.enablethreading",
					val => bool.Parse(val),
					() => null);

			bool? profilePicturesEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"gcwa.enableprofilepictures",
					val => bool.Parse(val),
					() => null);

			bool? versionSwitchingEnabled =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"gcwa.enableversionswitching",
					val => bool.Parse(val),
					() => null);

			int? sessionTimeoutSeconds =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"global.session.timeout.seconds",
					val => int.Parse(val),
					() => null);

			string welcomeMessageText =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.welcomemessagetext",
					val => val,
					() => null);

			string welcomeMessageLink =
				this.GetSettingsValue(
					stagingConfigFileReader,
					"gcwa.welcomemessagelink",
					val => val,
					() => null);

			// This Enum.Parse call does not pass ignoreCase, so the value must match a
			// WebClientTheme member name in its exact casing, unlike the case-insensitive enum
			// settings elsewhere. A casing mismatch throws and is reported as BadFormat.
			WebClientTheme? theme =
				this.GetSettingsValue<WebClientTheme?>(
					stagingConfigFileReader,
					"gcwa.theme",
					val => (WebClientTheme)Enum.Parse(typeof(WebClientTheme), val),
					() => null);

			// Also case-sensitive, for the same reason as the theme setting above.
			WebClientView? view =
				this.GetSettingsValue<WebClientView?>(
					stagingConfigFileReader,
					"gcwa.view",
					val => (WebClientView)Enum.Parse(typeof(WebClientView), val),
					() => null);

			bool? logOutWhenIdle =
				this.GetSettingsValue<bool?>(
					stagingConfigFileReader,
					"gcwa.logoutwhenidle",
					val => bool.Parse(val),
					() => null);

			int? idleTimeout =
				this.GetSettingsValue<int?>(
					stagingConfigFileReader,
					"gcwa.idletimeout",
					val => int.Parse(val),
					() => null);

			// Arguments are passed in the same order as the reads above. Keep that order when
			// adding a setting, because many adjacent parameters share the same type and would not
			// cause a compile error if swapped.
			WebClientFeatureConfiguration webClientFeatureConfig =
				new WebClientFeatureConfiguration(authenticationMethod, presenceExpansionThreshold, exampleUser, savePrefsInterval,
					longPollSeconds, defaultUserName, useSso, helpUrl, homeUrl, productName, platform, useSsl, port, cert,
					uiThreadingEnabled, profilePicturesEnabled, versionSwitchingEnabled, sessionTimeoutSeconds,
					welcomeMessageText, welcomeMessageLink, theme, view, logOutWhenIdle, idleTimeout);

			return webClientFeatureConfig;
		}
	}
}
