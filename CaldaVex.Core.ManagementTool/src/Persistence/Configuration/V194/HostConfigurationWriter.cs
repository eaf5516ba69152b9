namespace CaldaVex.Core.ManagementTool.Persistence.Configuration.V194
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography.X509Certificates;
	using CaldaVex.Core.Common.Data;
	using CaldaVex.Core.Common.Logging;
	using CaldaVex.Core.Common.Runtime;
	using CaldaVex.Core.Host.Data.Configuration.Mobile;
	using CaldaVex.Core.Host.Data.Configuration.Web;
	using CaldaVex.Core.ManagementTool.Model;
	using CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model;
	using ConfigurationBundle = CaldaVex.Core.ManagementTool.Persistence.Configuration.V194.Model.ConfigurationBundle;

	/// <summary>
	///     Provides save operations for version 18.1-19.4 host configuration.
	/// </summary>
	internal sealed class HostConfigurationWriter :
		IConfigurationWriter<ConfigurationBundle, Module>
	{
		/// <summary>
		/// Writes configuration for host versions 18.1 to 19.4. It fills templates shipped with
		/// this tool and saves them into the host installation directory.
		/// </summary>
		private readonly IConfigFileWriterFactory configFileWriterFactory;
		private readonly IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver;
		private readonly IBasePathNormalizer basePathNormalizer;
		private readonly string hostInstallationDirectory;
		private readonly string hostVersion;

		/// <summary>
		///     Initializes a new instance of the <see cref="HostConfigurationWriter" /> class.
		/// </summary>
		/// <param name="configFileWriterFactory">
		///     An instance of a class that implements the <see cref="IConfigFileWriterFactory" /> interface.
		/// </param>
		/// <param name="effectiveMobileModuleConfigurationResolver">
		///		An instance of a class that resolves effective values for mobile configuration.
		///</param>
		/// <param name="hostInstallationDirectory">
		///     The directory where the host configuration files will be saved once documents have been written.
		/// </param>
		/// <param name="hostVersion">
		///     The version of the host that targeted by this writer.
		/// </param>
		/// <param name="basePathNormalizer">
		///    An instance of a class that handles base paths.
		/// </param>
		public HostConfigurationWriter(IConfigFileWriterFactory configFileWriterFactory
			                         , IEffectiveMobileModuleConfigurationResolver effectiveMobileModuleConfigurationResolver
			                         , string hostInstallationDirectory
			                         , string hostVersion
			                         , IBasePathNormalizer basePathNormalizer)
		{
			AssertionHelper.NotNull(configFileWriterFactory, "configFileWriterFactory");
			AssertionHelper.NotNull(hostInstallationDirectory, "hostInstallationDirectory");
			AssertionHelper.NotNull(hostVersion, "hostVersion");
			AssertionHelper.NotNull(basePathNormalizer, "basePathNormalizer");

			this.configFileWriterFactory = configFileWriterFactory;
			this.effectiveMobileModuleConfigurationResolver = effectiveMobileModuleConfigurationResolver;
			this.hostInstallationDirectory = hostInstallationDirectory;
			this.hostVersion = hostVersion;
			this.basePathNormalizer = basePathNormalizer;
		}

		/// <summary>
		///     Writes the specified configuration to the configuration files at <see cref="hostInstallationDirectory" />.
		/// </summary>
		/// <param name="configuration">
		///     The configuration to be written to the host installation directory.
		/// </param>
		/// <param name="enabledModules">
		///     An enumerable collection of the modules that have been configured to be loaded in the host.
		/// </param>
		/// <param name="environment">
		///     The environment used to write the host configuration.
		/// </param>
		/// <exception cref="DataWriteException{WriteConfigurationFailureReason}">
		///     The configuration files could not be written to <see cref="hostInstallationDirectory" />.
		/// </exception>
		/// <exception cref="DataReadException{ReadConfigurationFailureReason}">
		///     The configuration template files could not be read.
		/// </exception>
		public void WriteConfiguration(ConfigurationBundle configuration, IEnumerable<Module> enabledModules, IConfigurationEnvironment environment)
		{
			IAppConfigFileWriter appConfigFileWriter;
			ILoggingConfigFileWriter loggingConfigFileWriter;
			IWcfBindingsConfigFileWriter wcfBindingsConfigFileWriter;
			IWcfBehaviorsConfigFileWriter wcfBehaviorsConfigFileWriter;
			IWcfServicesConfigFileWriter wcfServicesConfigFileWriter;

			try
			{
				// NOTE: The version template directory is not resolved at runtime to be sure that the templates used match host code.
				var appConfigTemplateFileName = Path.Combine("Templates", "app.config");
				// Template paths are relative, so they resolve against the process's current
				// directory. The logged full path shows where that resolution landed.
				Logger.Verbose("Reading app config template file at '{0}'.", Path.GetFullPath(appConfigTemplateFileName));
				using (var appConfigTemplateFile = environment.OpenFileForReading(appConfigTemplateFileName))
				{
					// The template stream is disposed once the factory returns, so the writer must
					// have finished reading it by then.
					appConfigFileWriter = this.configFileWriterFactory.GetAppConfigFileWriter(appConfigTemplateFile);
				}

				// NOTE: The version template directory is not resolved at runtime to be sure that the templates used match host code.
				var loggingConfigTemplateFileName = Path.Combine("Templates", "log.config");
				Logger.Verbose("Reading logging configuration template file at '{0}'.", Path.GetFullPath(loggingConfigTemplateFileName));
				using (var loggingConfigTemplateFile = environment.OpenFileForReading(loggingConfigTemplateFileName))
				{
					loggingConfigFileWriter = this.configFileWriterFactory.GetLoggingConfigFileWriter(loggingConfigTemplateFile);
				}

				// NOTE: The version template directory is not resolved at runtime to be sure that the templates used match host code.
				var wcfServicesConfigTemplateFileName = Path.Combine("Templates", "wcfservices.config");
				Logger.Verbose("Reading WCF services configuration template file at '{0}'.", Path.GetFullPath(wcfServicesConfigTemplateFileName));
				using (var wcfServicesConfigTemplateFile = environment.OpenFileForReading(wcfServicesConfigTemplateFileName))
				{
					wcfServicesConfigFileWriter = this.configFileWriterFactory.GetWcfServicesConfigFileWriter(wcfServicesConfigTemplateFile);
				}

				// NOTE: The version template directory is not resolved at runtime to be sure that the templates used match host code.
				var wcfBindingsConfigTemplateFileName = Path.Combine("Templates", "wcfbindings.config");
				Logger.Verbose("Reading WCF bindings configuration template file at '{0}'.", Path.GetFullPath(wcfBindingsConfigTemplateFileName));
				using (var wcfBindingsConfigTemplateFile = environment.OpenFileForReading(wcfBindingsConfigTemplateFileName))
				{
					wcfBindingsConfigFileWriter = this.configFileWriterFactory.GetWcfBindingsConfigFileWriter(wcfBindingsConfigTemplateFile);
				}

				// NOTE: The version template directory is not resolved at runtime to be sure that the templates used match host code.
				var wcfBehaviorsConfigTemplateFileName = Path.Combine("Templates", "wcfbehaviors.config");
				Logger.Verbose("Reading WCF behaviors configuration template file at '{0}'.", Path.GetFullPath(wcfBehaviorsConfigTemplateFileName));
				using (var wcfBehaviorsConfigTemplateFile = environment.OpenFileForReading(wcfBehaviorsConfigTemplateFileName))
				{
					wcfBehaviorsConfigFileWriter = this.configFileWriterFactory.GetWcfBehaviorsConfigFileWriter(wcfBehaviorsConfigTemplateFile);
				}
			}
			catch (DataReadException<ReadConfigurationFailureReason>)
			{
				throw;
			}
			catch (DataWriteException<WriteConfigurationFailureReason>)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					"Failed to save host configuration files as the template files could not be opened. See the inner exception for details.",
					ex,
					WriteConfigurationFailureReason.Unknown);
			}

			// Every template is read before any output file is opened. A missing or unreadable
			// template therefore fails the save before any file in the installation directory is
			// touched.
			try
			{
				// The version is stamped before any section is written, so the saved app config
				// always carries the version this writer targets.
				appConfigFileWriter.SetVersion(this.hostVersion);

				WriteEnabledModules(appConfigFileWriter, enabledModules);
				WriteGeneralConfiguration(appConfigFileWriter, loggingConfigFileWriter, configuration.General);
				WriteUcmaAdaptorConfiguration(appConfigFileWriter, configuration.UcmaAdaptor);
				WriteFoundationApiFeatureConfiguration(appConfigFileWriter, wcfServicesConfigFileWriter, wcfBindingsConfigFileWriter, wcfBehaviorsConfigFileWriter, configuration.FoundationApiFeature);
				WriteMobileChatFeatureConfiguration(appConfigFileWriter, wcfServicesConfigFileWriter, wcfBindingsConfigFileWriter, wcfBehaviorsConfigFileWriter, configuration.MobileChatFeature);
				WriteWebClientFeatureConfiguration(appConfigFileWriter, configuration.WebClientFeature, configuration.AddIns);
				WriteCallRoutingConfiguration(appConfigFileWriter, configuration.CallRouting);
				WriteGroupAliasesConfiguration(appConfigFileWriter, configuration.GroupAliases);
				// This runs last, and it uses set-or-add. A custom key that matches a key written
				// above overrides it, and keys not in the template are appended.
				WriteAdvancedConfiguration(appConfigFileWriter, configuration.General);

				// The five output files are written one after another with no rollback. If a later
				// write fails, the files already saved stay replaced, so the installation can hold
				// a mix of new and old files.
				var appConfigFileName = Path.Combine(this.hostInstallationDirectory, "CaldaVex.Core.Host.exe.config");
				using (var appConfigFile = environment.OpenFileForWriting(appConfigFileName))
				{
					appConfigFileWriter.SaveTo(appConfigFile);
					// Disposing the stream at the end of the using block also flushes buffered
					// data.
					appConfigFile.Flush();
				}
				Logger.Info("Saved file app config configuration file to '{0}'.", Path.GetFullPath(appConfigFileName));

				// The log, bindings, behaviors and services files go into the Config subfolder.
				// The app config goes into the installation directory root, beside the host
				// executable.
				var loggingConfigFileName = Path.Combine(this.hostInstallationDirectory, "Config", "log.config");
				using (var loggingConfigFile = environment.OpenFileForWriting(loggingConfigFileName))
				{
					loggingConfigFileWriter.SaveTo(loggingConfigFile);
				}
				Logger.Info("Saved file logging configuration file to '{0}'.", Path.GetFullPath(loggingConfigFileName));

				var wcfBindingsConfigFileName = Path.Combine(this.hostInstallationDirectory, "Config", "wcfbindings.config");
				using (var wcfBindingsConfigFile = environment.OpenFileForWriting(wcfBindingsConfigFileName))
				{
					wcfBindingsConfigFileWriter.SaveTo(wcfBindingsConfigFile);
				}
				Logger.Info("Saved file WCF bindings configuration file to '{0}'.", Path.GetFullPath(wcfBindingsConfigFileName));

				var wcfBehaviorsConfigFileName = Path.Combine(this.hostInstallationDirectory, "Config", "wcfbehaviors.config");
				using (var wcfBehaviorsConfigFile = environment.OpenFileForWriting(wcfBehaviorsConfigFileName))
				{
					wcfBehaviorsConfigFileWriter.SaveTo(wcfBehaviorsConfigFile);
				}
				Logger.Info("Saved file WCF behaviors configuration file to '{0}'.", Path.GetFullPath(wcfBehaviorsConfigFileName));

				var wcfServicesConfigFileName = Path.Combine(this.hostInstallationDirectory, "Config", "wcfservices.config");
				using (var wcfServicesConfigFile = environment.OpenFileForWriting(wcfServicesConfigFileName))
				{
					wcfServicesConfigFileWriter.SaveTo(wcfServicesConfigFile);
				}
				Logger.Info("Saved file WCF services configuration file to '{0}'.", Path.GetFullPath(wcfServicesConfigFileName));
			}
			catch (DataWriteException<WriteConfigurationFailureReason>)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new DataWriteException<WriteConfigurationFailureReason>(
					"Failed to save host configuration files. See the inner exception for details.",
					ex,
					WriteConfigurationFailureReason.Unknown);
			}
		}

		/// <summary>
		///     Writes the default proxy settings required to communicate using the HTTP stack to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer to write the default proxy setting to.
		/// </param>
		/// <param name="isHttpProxyEnabled">
		///     Will be <c>True</c> if HTTP requests should be be proxied.
		/// </param>
		/// <param name="useSystemDefaultProxy">
		///     Will be <c>True</c> if the system default proxy should be used to create an <see cref="IWebProxy" /> that
		///     performs automatic proxy provider detection.
		/// </param>
		/// <param name="proxyAddress">
		///     The HTTP proxy address or <see cref="string.Empty" /> if no proxy is in use.
		/// </param>
		/// <param name="proxyBypassList">
		///     A list of hostnames that will bypass the HTTP proxy.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="isHttpProxyEnabled" /> is <c>null</c>
		///     or
		///     <paramref name="useSystemDefaultProxy" /> is <c>null</c>
		///     or
		///     <paramref name="proxyAddress" /> is <c>null</c>.
		/// </exception>
		private static void WriteDefaultProxySettings(IAppConfigFileWriter appConfigFileWriter,
													  bool? isHttpProxyEnabled,
													  bool? useSystemDefaultProxy,
													  string proxyAddress,
													  IEnumerable<string> proxyBypassList)
		{
			// All three proxy inputs are required. A null here throws, and WriteConfiguration then
			// reports it as a write failure with reason Unknown.
			if (!isHttpProxyEnabled.HasValue)
				throw new ArgumentNullException(nameof(isHttpProxyEnabled), "HTTP proxy enabled cannot be null.");

			if (!useSystemDefaultProxy.HasValue)
				throw new ArgumentNullException(nameof(useSystemDefaultProxy), "Using system default proxy cannot be null.");

			if (proxyAddress == null)
				throw new ArgumentNullException(nameof(proxyBypassList), string.Format("Cannot write null value to bypass list '{0}'.", proxyBypassList));

			// The bypass list is logged through its ToString, not as its items.
			Logger.Verbose("Writing application configuration proxy settings, with HTTP proxy enabled as '{0}', using system default proxy as '{1}', the proxy address '{2}' and the bypass list '{3}'.", isHttpProxyEnabled, useSystemDefaultProxy, proxyAddress, proxyBypassList);
			appConfigFileWriter.SetDefaultProxySettings(isHttpProxyEnabled.Value, useSystemDefaultProxy.Value, proxyAddress, proxyBypassList);
		}

		/// <summary>
		///     Writes the connection string to the specified connection string name on an app config file writer.
		/// </summary>
		/// <typeparam name="T">
		///     The type of the connection string.
		/// </typeparam>
		/// <param name="appConfigFileWriter">
		///     The document the connection string setting should be written to.
		/// </param>
		/// <param name="name">
		///     The name to use the connection string with.
		/// </param>
		/// <param name="connectionString">
		///     The value to save that the specified connection string name will get.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="connectionString" /> is <c>null</c>.
		/// </exception>
		private static void WriteAppSettingConfigurationConnectionString<T>(IAppConfigFileWriter appConfigFileWriter, string name, T connectionString)
		{
			// A null connection string throws, whereas a null app setting is written as empty. The
			// connection string section is therefore never silently cleared.
			if (connectionString == null)
				throw new ArgumentNullException(nameof(connectionString), "Cannot write null value to name '" + name + "'.");

			Logger.Verbose("Writing application configuration connection string name '{0}'.", name);
			appConfigFileWriter.SetConnectionStringSettingValue(name, connectionString.ToString());
		}

		/// <summary>
		///     Writes the specified value to the named setting on a host app config file writer.
		/// </summary>
		/// <typeparam name="T">
		///     The type of the value is written to the specified setting name.
		/// </typeparam>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the configuration should be saved to.
		/// </param>
		/// <param name="key">
		///     The name of the value to be written.
		/// </param>
		/// <param name="value">
		///     The value that should be saved.
		/// </param>
		/// <remarks>
		///     Any values that are written to the underlying XML describing the setting are converted to strings using
		///     <see cref="object.ToString" />.
		/// </remarks>
		private static void WriteAppSettingConfigurationPair<T>(IAppConfigFileWriter appConfigFileWriter, string key, T value)
		{
			Logger.Verbose("Writing application configuration key '{0}' as value '{1}'.", key, value);
			// A null value is written as an empty string, never skipped. Every key named in the
			// sections below is therefore always overwritten.
			appConfigFileWriter.SetSettingValue(key, (value == null) ? string.Empty : value.ToString());
		}

		/// <summary>
		///     Writes the specified secret value to the named setting on a host app config file writer without logging
		///     the value.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the configuration should be saved to.
		/// </param>
		/// <param name="key">
		///     The name of the value to be written.
		/// </param>
		/// <param name="value">
		///     The secret value that should be saved.
		/// </param>
		private static void WriteSecretAppSettingConfigurationPair(IAppConfigFileWriter appConfigFileWriter, string key, string value)
		{
			Logger.Verbose("Writing application configuration key '{0}' with a secret value.", key);
			// Same null-to-empty rule as the plain pair. Only the key is logged, so the value
			// never reaches the log.
			appConfigFileWriter.SetSettingValue(key, value ?? string.Empty);
		}

		/// <summary>
		///     Writes the specified value to the named setting on a host app config file writer.
		///     If the named setting is not present, the setting is added to the configuration file.
		/// </summary>
		/// <typeparam name="T">
		///     The type of the value is written to the specified setting name.
		/// </typeparam>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the configuration should be saved to.
		/// </param>
		/// <param name="key">
		///     The name of the value to be written.
		/// </param>
		/// <param name="value">
		///     The value that should be saved.
		/// </param>
		/// <remarks>
		///     Any values that are written to the underlying XML describing the setting are converted to strings using
		///     <see cref="object.ToString" />.
		/// </remarks>
		private static void WriteOrAddAppSettingConfigurationPair<T>(IAppConfigFileWriter appConfigFileWriter, string key, T value)
		{
			Logger.Verbose("Writing custom application configuration key '{0}' as value '{1}'.", key, value);
			// Unlike SetSettingValue, this can add a key that the template does not contain. It is
			// used only for administrator-supplied advanced settings.
			appConfigFileWriter.SetOrAddSettingValue(key, (value == null) ? string.Empty : value.ToString());
		}

		/// <summary>
		///     Writes the service behavior configuration for the named service configuration on a host WCF services config file
		///     writer.
		/// </summary>
		/// <param name="wcfServicesConfigFileWriter">
		///     The WCF services config file authentication service the behavior configuration should be saved to.
		/// </param>
		/// <param name="serviceName">
		///     The name of the service that the administrator-specified credentials will be used by.
		/// </param>
		/// <param name="behaviorName">
		///     The behavior that should be used by the specified service.
		/// </param>
		private static void WriteServiceBehaviorConfiguration(IWcfServicesConfigFileWriter wcfServicesConfigFileWriter, string serviceName, string behaviorName)
		{
			Logger.Verbose("Writing service configuration for service '{0}' to use behavior '{1}'.", serviceName, behaviorName);
			wcfServicesConfigFileWriter.SetBehaviorConfiguration(serviceName, behaviorName);
		}

		/// <summary>
		///     Writes the WCF binding security configuration to the named binding configuration on a WCF bindings config file
		///     writer.
		/// </summary>
		/// <param name="wcfBindingsConfigFileWriter">
		///     The WCF bindings config file writer the binding security configuration should be saved to.
		/// </param>
		/// <param name="bindingType">
		///     The WCF binding type that the configuration should be saved for.
		/// </param>
		/// <param name="bindingName">
		///     The name of the binding that the security configuration should be written to.
		/// </param>
		/// <param name="securityMode">
		///     The security mode to set on the named binding.
		/// </param>
		/// <param name="clientCredentialType">
		///     The client credential type to set on the named binding.
		/// </param>
		private static void WriteBindingSecurityConfiguration(IWcfBindingsConfigFileWriter wcfBindingsConfigFileWriter, string bindingType, string bindingName, string securityMode, string clientCredentialType)
		{
			wcfBindingsConfigFileWriter.SetBindingSecurity(bindingType, bindingName, securityMode, clientCredentialType);
		}

		/// <summary>
		///     Writes the certificate configuration to the named behavior configuration on a WCF behaviors config file writer.
		/// </summary>
		/// <param name="wcfBehaviorsConfigFileWriter">
		///     The WCF behaviors config file writer the certificate configuration should be saved to.
		/// </param>
		/// <param name="behaviorName">
		///     The name of the behavior configuration that the configuration will be written to.
		/// </param>
		/// <param name="certificateSearchCriteria">
		///     The certificate search criteria to be written to the named behavior.
		/// </param>
		private static void WriteBehaviorCertificateConfiguration(IWcfBehaviorsConfigFileWriter wcfBehaviorsConfigFileWriter, string behaviorName, CertificateSearchCriteria certificateSearchCriteria)
		{
			// A null criteria leaves the behavior's template certificate in place, unlike
			// GetCertificateThumbprint, which clears the value.
			if (certificateSearchCriteria == null)
			{
				Logger.Verbose("Skipping configuration of certificate for behavior '{0}' as the specified search criteria is '<null>'.", behaviorName);
			}
			else
			{
				Logger.Verbose("Writing behavior configuration for behavior '{0}' to use certificate '{1}'.", behaviorName, certificateSearchCriteria);
				wcfBehaviorsConfigFileWriter.SetCertificateForBehavior(behaviorName, certificateSearchCriteria);
			}
		}

		/// <summary>
		///     Gets the certificate thumbprint from the specified certificate search criteria or returns the empty
		///     string if no certificate has been specified.
		/// </summary>
		/// <param name="certificateSearchCriteria">
		///     The certificate search criteria containing the thumbprint or <c>null</c> if the certificate hasn't been
		///     specified.
		/// </param>
		/// <param name="certificateDescription">
		///     A description of the certificate for use in error messages.
		/// </param>
		/// <returns>
		///     The thumbprint from the specified certificate search criteria or <see cref="string.Empty" /> if the
		///     has not been specified.
		/// </returns>
		private static string GetCertificateThumbprint(CertificateSearchCriteria certificateSearchCriteria, string certificateDescription)
		{
			// Only thumbprint-based criteria can be written, because the app settings hold a bare
			// thumbprint. Any other find type throws ArgumentException, naming the certificate by
			// its description.
			if (certificateSearchCriteria != null)
			{
				X509FindType findType = certificateSearchCriteria.FindType;
				if (findType != X509FindType.FindByThumbprint)
					throw new ArgumentException($"Cannot save '{certificateDescription}' certificate as the find type must be by thumbprint but is instead '{findType}'.");
			}			

			// A null certificate yields an empty string, so the key is still written and cleared
			// rather than left at its template value.
			return (certificateSearchCriteria == null) ? string.Empty : certificateSearchCriteria.FindValue;
		}

		/// <summary>
		///     Writes the v17.x foundation API configuration to an app config, WCF services, WCF bindings and WCF behaviors
		///     file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer the Foundation API should be saved to.
		/// </param>
		/// <param name="wcfServicesConfigFileWriter">
		///     The WCF services config file writer the Foundation API should be saved to.
		/// </param>
		/// <param name="wcfBindingsConfigFileWriter">
		///     The WCF bindings config file writer the Foundation API should be saved to.
		/// </param>
		/// <param name="wcfBehaviorsConfigFileWriter">
		///     The WCF behaviors config file writer the Foundation API should be saved to.
		/// </param>
		/// <param name="foundationApiFeatureConfiguration">
		///     The v17.x Foundation API configuration to be saved.
		/// </param>
		private static void WriteFoundationApiFeatureConfiguration(IAppConfigFileWriter appConfigFileWriter, IWcfServicesConfigFileWriter wcfServicesConfigFileWriter, IWcfBindingsConfigFileWriter wcfBindingsConfigFileWriter, IWcfBehaviorsConfigFileWriter wcfBehaviorsConfigFileWriter, FoundationApiFeatureConfiguration foundationApiFeatureConfiguration)
		{
			WriteAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.superuser", foundationApiFeatureConfiguration.SuperUser);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.service.authenticationmode", foundationApiFeatureConfiguration.AuthenticationMethod);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.service.port", foundationApiFeatureConfiguration.Port);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.service.searchchannels.timeoutseconds", foundationApiFeatureConfiguration.SearchChannelsTimeoutSeconds);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.service.security.disabled", foundationApiFeatureConfiguration.SecurityDisabled);
			WriteSecretAppSettingConfigurationPair(appConfigFileWriter, "foundationapi.authentication.encryptionkey", foundationApiFeatureConfiguration.EncryptionKey);

			// A null SecurityDisabled is passed through as null rather than defaulted. A value is
			// inverted into "secured": false gives true, and true gives false. The second argument
			// is false, so Windows authentication never applies to these bindings.
			var securityModeString = HostConfigurationSerializer.GetWcfSecurityModeString(foundationApiFeatureConfiguration.SecurityDisabled == null ? (bool?)null : !foundationApiFeatureConfiguration.SecurityDisabled.GetValueOrDefault(), false);
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "foundationCollaborationServiceBindingConfig", securityModeString, "None");
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "foundationProvisioningServiceBindingConfig", securityModeString, "None");
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "foundationProvisioningServiceBindingConfig", securityModeString, "None");

			var useWindowsAuthentication = (foundationApiFeatureConfiguration.AuthenticationMethod == FoundationApiAuthenticationMethod.Ntlm ||
			                                foundationApiFeatureConfiguration.AuthenticationMethod == FoundationApiAuthenticationMethod.Windows);
			// Only the authentication and token binding uses Windows transport security. That
			// happens when the method is Ntlm or Windows, and the client credential type follows
			// the same method.
			var authenticationServiceSecurityModeString = HostConfigurationSerializer.GetWcfSecurityModeString(foundationApiFeatureConfiguration.SecurityDisabled == null ? (bool?)null : !foundationApiFeatureConfiguration.SecurityDisabled.GetValueOrDefault(), useWindowsAuthentication);
			var clientCredentialTypeString = HostConfigurationSerializer.GetWcfClientCredentialTypeString(foundationApiFeatureConfiguration.AuthenticationMethod);
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "foundationAuthenticationAndTokenServiceBindingConfig", authenticationServiceSecurityModeString, clientCredentialTypeString);

			// Unlike the binding mode above, a null SecurityDisabled counts as false here. All
			// three services then get the HTTPS behavior.
			var behaviorName = foundationApiFeatureConfiguration.SecurityDisabled.GetValueOrDefault() ? "httpServiceBehavior" : "httpsFoundationApiServiceBehavior";
			WriteServiceBehaviorConfiguration(wcfServicesConfigFileWriter, "CaldaVex.Core.Host.Modules.FoundationApi.Services.Collaboration.CollaborationFoundationService", behaviorName);
			WriteServiceBehaviorConfiguration(wcfServicesConfigFileWriter, "CaldaVex.Core.Host.Modules.FoundationApi.Services.Provisioning.ProvisioningFoundationService", behaviorName);
			WriteServiceBehaviorConfiguration(wcfServicesConfigFileWriter, "CaldaVex.Core.Host.Modules.FoundationApi.Services.Authentication.AuthenticationService", behaviorName);

			// The certificate is set only on the HTTPS behavior, and only when security is on.
			// When security is off, the behavior's certificate stays as it was in the template.
			if (!foundationApiFeatureConfiguration.SecurityDisabled.GetValueOrDefault())
			{
				WriteBehaviorCertificateConfiguration(wcfBehaviorsConfigFileWriter, "httpsFoundationApiServiceBehavior", foundationApiFeatureConfiguration.HttpsCertificate);
			}
		}

		/// <summary>
		///     Writes the list of enabled modules to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the enabled modules should be saved to.
		/// </param>
		/// <param name="enabledModules">
		///     The list of modules that have been enabled by the end user and should be saved to the file
		///     writer.
		/// </param>
		private static void WriteEnabledModules(IAppConfigFileWriter appConfigFileWriter, IEnumerable<Module> enabledModules)
		{
			// Each module is converted to its string form and the result is serialized into one
			// value. An empty module list writes an empty serialized list.
			var enabledModulesValue = HostConfigurationSerializer.SerializeEnumerable(enabledModules.Select(HostConfigurationSerializer.ConvertModuleToString));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.service.modules", enabledModulesValue);
		}

		/// <summary>
		///     Writes the general administrator managed configuration to app config and logging config file writers.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the general configuration should be added to.
		/// </param>
		/// <param name="loggingConfigFileWriter">
		///     The logging config file writer that the general configuration should be added to.
		/// </param>
		/// <param name="generalConfiguration">
		///     The general administrator managed configuration that should be saved.
		/// </param>
		private static void WriteGeneralConfiguration(IAppConfigFileWriter appConfigFileWriter, ILoggingConfigFileWriter loggingConfigFileWriter, GeneralConfiguration generalConfiguration)
		{
			// NOTE: Logging has to be done immediately as other operations, notably WriteDefaultProxySettings(), rely on
			// the config factory operations.
			Logger.Verbose("Writing logging configuration location to log configuration file as value '{0}'.", generalConfiguration.LogFileLocation);
			loggingConfigFileWriter.SetLogFileLocation(generalConfiguration.LogFileLocation);

			var loggingLevelString = HostConfigurationSerializer.ConvertLogLevelToString(generalConfiguration.LoggingLevel);
			Logger.Verbose("Writing Logging configuration level to log configuration file as value '{0}'.", loggingLevelString);
			loggingConfigFileWriter.SetLoggingLevel(loggingLevelString);

			WriteDefaultProxySettings(appConfigFileWriter, generalConfiguration.IsHttpProxyEnabled, generalConfiguration.UseSystemDefaultProxy, generalConfiguration.ProxyAddress, generalConfiguration.ProxyBypassList);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.logging.filelocation", generalConfiguration.LogFileLocation);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.logging.level", loggingLevelString);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.service.serviceinfo.port", generalConfiguration.InfoServicePort);
			// Both modality lists are serialized into single setting values in the serializer's
			// list format.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.optionalmodalities", HostConfigurationSerializer.SerializeEnumerable(generalConfiguration.OptionalModalities));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.supportedmodalities", HostConfigurationSerializer.SerializeEnumerable(generalConfiguration.AdminConfigurableModalities));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.message.composingstateenabled", generalConfiguration.IsComposingStateEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.filetransfer.download.maxconcurrent", generalConfiguration.MaximumConcurrentDownloads);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.filetransfer.upload.maxconcurrent", generalConfiguration.MaximumConcurrentUploads);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.message.maxlength", generalConfiguration.MaximumMessageLength);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.story.maxlength", generalConfiguration.MaximumStoryLength);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.filetransfer.upload.maxsize.kb", generalConfiguration.MaximumUploadFileSizeInKb);
			WriteSecretAppSettingConfigurationPair(appConfigFileWriter, "global.license.token", generalConfiguration.LicenseToken);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.setuserphoto.enabled", generalConfiguration.IsSetUserPhotoEnabled);
		}

		/// <summary>
		///     Writes the UCMA 5.0 adaptor configuration to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the UCMA adaptor configuration should be saved to.
		/// </param>
		/// <param name="ucmaAdaptorConfiguration">
		///     The UCMA adaptor configuration that should be saved.
		/// </param>
		private static void WriteUcmaAdaptorConfiguration(IAppConfigFileWriter appConfigFileWriter, UcmaAdaptorConfiguration ucmaAdaptorConfiguration)
		{
			// Each value is written through ToString. Booleans and numbers are stored in their
			// default string form, and a null becomes an empty value.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.autoprovisioning.enabled", ucmaAdaptorConfiguration.IsAutoProvisioningEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.autoprovisioning.applicationid", ucmaAdaptorConfiguration.AutoProvisioningApplicationId);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.serverversion", ucmaAdaptorConfiguration.ServerVersion);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.servername", ucmaAdaptorConfiguration.ServerName);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.serverport", ucmaAdaptorConfiguration.ServerPort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.listenport", ucmaAdaptorConfiguration.ListenPort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.certificatethumbprint", GetCertificateThumbprint(ucmaAdaptorConfiguration.Certificate, "UCMA Adapter Certificate"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.groupchat.autoprovision", ucmaAdaptorConfiguration.IsGroupChatAutoProvisioningEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.groupchat.lookupserveraddress", ucmaAdaptorConfiguration.LookupServerAddress);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.autodiscover", ucmaAdaptorConfiguration.IsActiveDirectoryAutodiscoveryEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.forestname", ucmaAdaptorConfiguration.ActiveDirectoryForestName);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.servername", ucmaAdaptorConfiguration.ActiveDirectoryServerName);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.port", ucmaAdaptorConfiguration.ActiveDirectoryServerPort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.timeoutseconds", ucmaAdaptorConfiguration.ActiveDirectoryTimeout);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.usedefaultnamingcontext", ucmaAdaptorConfiguration.UseDefaultActiveDirectoryNamingContext);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.namingcontext", ucmaAdaptorConfiguration.ActiveDirectoryNamingContext);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.searchfilter", ucmaAdaptorConfiguration.ActiveDirectorySearchFilter);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.defaultdomain", ucmaAdaptorConfiguration.ActiveDirectoryDefaultDomain);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.groupmembership.enabled", ucmaAdaptorConfiguration.IsActiveDirectoryRestrictByGroupMembershipEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.activedirectory.groupmembership.name", ucmaAdaptorConfiguration.ActiveDirectoryRestrictedGroupDistinguishedName);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.localpreferencesrepository", ucmaAdaptorConfiguration.LocalPreferencesRepositoryDirectory);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.privatefiletransfercache", ucmaAdaptorConfiguration.PrivateFileTransferCacheDirectory);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.custompreferencesrepository", ucmaAdaptorConfiguration.CustomPreferencesRepositoryDirectory);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.localserverhostname", ucmaAdaptorConfiguration.LocalServerHostname);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.platform.useuntrustedconnection", ucmaAdaptorConfiguration.UseUntrustedConnection);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.platform.security.disabled", ucmaAdaptorConfiguration.IsUntrustedConnectionTransportSecurityDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.platform.sipauthenticationprotocol", ucmaAdaptorConfiguration.UntrustedConnectionAuthenticationProtocol);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.conversationhistory.savingenabled", ucmaAdaptorConfiguration.IsConversationHistorySavingEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.conversationhistory.loadingenabled", ucmaAdaptorConfiguration.IsConversationHistoryLoadingEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.exchange.autodiscovery.enabled", ucmaAdaptorConfiguration.IsAutodiscoverExchangeWebServicesEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.exchange.autodiscovery.usedefaulturls", ucmaAdaptorConfiguration.UseDefaultExchangeAutodiscoverUrls);
			// The URL list is stored as one serialized value, and the pool addresses below use the
			// same format.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.exchange.autodiscovery.urls", HostConfigurationSerializer.SerializeEnumerable(ucmaAdaptorConfiguration.ExchangeAutodiscoverUrls));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.exchange.ewsurl", ucmaAdaptorConfiguration.ExchangeWebServicesUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.session.idletimeout", ucmaAdaptorConfiguration.IdleSessionTimeout);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.session.awaytimeout", ucmaAdaptorConfiguration.AwaySessionTimeout);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.session.declineincomingconversationswhileaway", ucmaAdaptorConfiguration.DeclineIncomingConversationsWhileAway);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.groupchat.usemultiplepools", ucmaAdaptorConfiguration.UseMultipleGroupChatPools);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.ucma.groupchat.pooladdresses", HostConfigurationSerializer.SerializeEnumerable(ucmaAdaptorConfiguration.PoolAddresses));
		}

		/// <summary>
		///     Writes the call routing configuration to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the call routing configuration should be saved to.
		/// </param>
		/// <param name="callRoutingConfiguration">
		///     The call routing configuration that should be saved.
		/// </param>
		private static void WriteCallRoutingConfiguration(IAppConfigFileWriter appConfigFileWriter, CallRoutingConfiguration callRoutingConfiguration)
		{
			// The list is written as a secret because each entry carries a user name and password.
			// The tuples are serialized in the order address, user name, password.
			WriteSecretAppSettingConfigurationPair(appConfigFileWriter, "global.service.iceservers", HostConfigurationSerializer.SerializeTupleCollection(callRoutingConfiguration.IceServers, (server) => new[] { server.ServerAddress, server.UserName, server.Password }));
		}

		/// <summary>
		///     Writes the group aliases configuration to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the group alias configuration should be saved to.
		/// </param>
		/// <param name="groupAliasConfiguration">
		///     The group alias configuration that should be saved.
		/// </param>
		private static void WriteGroupAliasesConfiguration(IAppConfigFileWriter appConfigFileWriter, GroupAliasesConfiguration groupAliasConfiguration)
		{
			WriteAppSettingConfigurationPair(appConfigFileWriter, "connector.groupaliases.enabled", groupAliasConfiguration.AreGroupAliasesEnabled);
			WriteAppSettingConfigurationConnectionString(appConfigFileWriter, "GroupAliasesConnectionString", groupAliasConfiguration.DatabaseConnectionString);
		}

		/// <summary>
		///     Writes the <see cref="GeneralConfiguration.AdvancedConfiguration" /> to an app config file writer.
		/// </summary>
		/// <param name="fileWriter">
		///     The app config file writer to write advanced settings to.
		/// </param>
		/// <param name="configuration">
		///     The app config file writer to write advanced settings from.
		/// </param>
		private static void WriteAdvancedConfiguration(IAppConfigFileWriter fileWriter, GeneralConfiguration configuration)
		{
			// Entries are applied in the dictionary's enumeration order. If two keys map to the
			// same setting, the last one written wins.
			foreach (var value in configuration.AdvancedConfiguration)
				WriteOrAddAppSettingConfigurationPair(fileWriter, value.Key, value.Value);
		}

		/// <summary>
		///     Writes the web client configuration to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the web client configuration should be saved to.
		/// </param>
		/// <param name="webClientFeatureConfiguration">
		///     The web client configuration that should be saved.
		/// </param>
		/// <param name="addInsFeatureConfiguration">
		///		The add-ins configuration that should be saved.
		/// </param>
		private void WriteWebClientFeatureConfiguration(IAppConfigFileWriter appConfigFileWriter, WebClientFeatureConfiguration webClientFeatureConfiguration, AddInsConfiguration addInsFeatureConfiguration)
		{
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.longpolling.sessiontimeoutseconds", webClientFeatureConfiguration.LongPollingSessionTimeoutInSeconds);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.service.security.disabled", webClientFeatureConfiguration.DisableHttps);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.service.port", webClientFeatureConfiguration.Port);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.session.inactivitytimeoutseconds", webClientFeatureConfiguration.SessionTimeoutInSeconds);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.service.addins.enabled", addInsFeatureConfiguration.AreAddinsEnabled);
			// The rewrite rules dictionary is serialized into a single setting value.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "global.service.addins.urlrewriterules", HostConfigurationSerializer.SerializeDictionary(addInsFeatureConfiguration.AddinRewriteRules));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.authentication.mechanisms", HostConfigurationSerializer.SerializeEnumerable(webClientFeatureConfiguration.AuthenticationMechanisms));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.authentication.windowsprotocol", webClientFeatureConfiguration.WindowsAuthenticationProtocol);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.authentication.httpheadername", webClientFeatureConfiguration.PreAuthenticatedHttpHeaderName);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.authentication.certificatethumbprint", GetCertificateThumbprint(webClientFeatureConfiguration.AuthenticationTokenSigningCertificate, "Authentication Token Signing Certificate"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.redirecturl.logoff", webClientFeatureConfiguration.LogOffRedirectUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.redirecturl.authenticationfailure", webClientFeatureConfiguration.AuthenticationFailureRedirectUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.authentication.mechanismselectionenabled", webClientFeatureConfiguration.IsAuthenticationMechanismSelectionEnabled);
			// The base path goes through the normalizer, so the stored value is in the
			// normalizer's form rather than as entered.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "web.service.basepath", this.basePathNormalizer.Normalize(webClientFeatureConfiguration.WebServiceBasePath));

			// A null DisableHttps counts as HTTPS enabled, so the thumbprint is written. When
			// HTTPS is disabled, the key is not written and keeps its template value. This reads
			// FindValue directly, so the find type is not checked here, unlike
			// GetCertificateThumbprint.
			if (webClientFeatureConfiguration.DisableHttps.GetValueOrDefault() == false)
			{
				WriteAppSettingConfigurationPair(appConfigFileWriter, "web.service.certificatethumbprint", webClientFeatureConfiguration.HttpsCertificate?.FindValue ?? string.Empty);
			}
		}

		/// <summary>
		///     Writes the mobile chat configuration to an app config file writer.
		/// </summary>
		/// <param name="appConfigFileWriter">
		///     The app config file writer that the mobile chat configuration should be saved to.
		/// </param>
		/// <param name="wcfServicesConfigFileWriter">
		///     The WCF services config file writer that the mobile chat configuration should be saved to.
		/// </param>
		/// <param name="wcfBindingsConfigFileWriter">
		///     The WCF bindings config file writer that the mobile chat configuration should be saved to.
		/// </param>
		/// <param name="wcfBehaviorsConfigFileWriter">
		///     The WCF behaviors config file writer that the mobile chat configuration should be saved to.
		/// </param>
		/// <param name="mobileChatFeatureConfiguration">
		///     The mobile chat configuration that should be saved.
		/// </param>
		private void WriteMobileChatFeatureConfiguration(IAppConfigFileWriter appConfigFileWriter, IWcfServicesConfigFileWriter wcfServicesConfigFileWriter, IWcfBindingsConfigFileWriter wcfBindingsConfigFileWriter, IWcfBehaviorsConfigFileWriter wcfBehaviorsConfigFileWriter, MobileChatFeatureConfiguration mobileChatFeatureConfiguration)
		{
			// A non-thumbprint certificate on any of the mobile settings below throws, and the
			// whole save fails.
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.authentication.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.AuthenticationTokenSigningCertificate, "Mobile Authentication Security"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.hostname", mobileChatFeatureConfiguration.Hostname);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.proxy.externalfiledownloadservicebaseurl", mobileChatFeatureConfiguration.ExternalFileDownloadServiceProxyBaseUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.proxy.sessionservicebaseurl", mobileChatFeatureConfiguration.SessionServiceProxyBaseUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.identificationservice.port", mobileChatFeatureConfiguration.IdentificationServicePort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionservice.port", mobileChatFeatureConfiguration.SessionServicePort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.socketserver.port", mobileChatFeatureConfiguration.SocketServerPort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.socketserver.security.disabled", mobileChatFeatureConfiguration.SocketServerSecurityDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.identificationservice.security.disabled", mobileChatFeatureConfiguration.IdentificationServiceSecurityDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionservice.security.disabled", mobileChatFeatureConfiguration.SessionServiceSecurityDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionservice.overrideconfiguration", mobileChatFeatureConfiguration.SessionServiceOverrideConfiguration);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.socketserver.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.SocketServerCertificate, "Mobile Socket Server Security"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.identificationservice.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.IdentificationServiceCertificate, "Mobile Identification Service Security"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionservice.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.SessionServiceCertificate, "Mobile Session Service Security"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.platforms", HostConfigurationSerializer.SerializeEnumerable(mobileChatFeatureConfiguration.SupportedPlatforms));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.apns.certificaterevocationcheckdisabled", mobileChatFeatureConfiguration.IsApnsCertificateRevocationCheckDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.apns.certificatethumbprint", GetCertificateThumbprint(mobileChatFeatureConfiguration.ApnsCertificate, "APNS"));
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.apns.hostname", mobileChatFeatureConfiguration.ApnsHostname);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.apns.port", mobileChatFeatureConfiguration.ApnsPort);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.apns.disabled", mobileChatFeatureConfiguration.IsApnsDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionservice.longpollingenabled", mobileChatFeatureConfiguration.IsLongpollingEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.fcm.url", mobileChatFeatureConfiguration.AndroidPushServiceUrl);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.policies.copypastedisabled", mobileChatFeatureConfiguration.CopyPasteDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.policies.notificationconversationinformationdisabled", mobileChatFeatureConfiguration.NotificationConversationInformationDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.policies.notificationmessagepreviewdisabled", mobileChatFeatureConfiguration.NotificationMessagePreviewDisabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.pooling.enabled", mobileChatFeatureConfiguration.PoolingEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionexpiration.enabled", mobileChatFeatureConfiguration.SessionExpirationEnabled);
			WriteAppSettingConfigurationPair(appConfigFileWriter, "mobile.sessionexpiration.timeoutintervalseconds", mobileChatFeatureConfiguration.SessionExpirationTimeoutInterval);
			// A null pooling connection string throws even when pooling is disabled.
			WriteAppSettingConfigurationConnectionString(appConfigFileWriter, "MobilePoolConnectionString", mobileChatFeatureConfiguration.PoolingConnectionString);

			// The identification service is secured unless its flag is true, and null counts as
			// secured. Whether the session service is secured is decided by the resolver from both
			// flags and the override setting.
			var identificationServiceSecure = !mobileChatFeatureConfiguration.IdentificationServiceSecurityDisabled.GetValueOrDefault();
			var sessionServiceSecure = this.effectiveMobileModuleConfigurationResolver.IsSessionServiceSecured(mobileChatFeatureConfiguration.IdentificationServiceSecurityDisabled.GetValueOrDefault(), mobileChatFeatureConfiguration.SessionServiceSecurityDisabled.GetValueOrDefault(), mobileChatFeatureConfiguration.SessionServiceOverrideConfiguration.GetValueOrDefault());
			// Both services fall back to the shared httpServiceBehavior when unsecured. Its
			// certificate is never touched here.
			var identificationServiceBehaviorName = identificationServiceSecure ? "httpsMobileIdentificationServiceBehavior" : "httpServiceBehavior";
			var sessionServiceBehaviorName = sessionServiceSecure ? "httpsMobileSessionServiceBehavior" : "httpServiceBehavior";

			WriteServiceBehaviorConfiguration(wcfServicesConfigFileWriter, "CaldaVex.Core.Host.Modules.Mobile.Services.HostIdentificationService", identificationServiceBehaviorName);
			WriteServiceBehaviorConfiguration(wcfServicesConfigFileWriter, "CaldaVex.Core.Host.Modules.Mobile.Services.FileTransferWebService", sessionServiceBehaviorName);

			// The binding modes are derived from the same flags as the behavior names above. This
			// keeps each service's binding and behavior consistent: an HTTPS behavior always goes
			// with a secured binding.
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "mobileHostIdentificationServiceBindingConfig", HostConfigurationSerializer.GetWcfSecurityModeString(identificationServiceSecure, false), "None");
			WriteBindingSecurityConfiguration(wcfBindingsConfigFileWriter, "webHttpBinding", "mobileFileTransferServiceBindingConfig", HostConfigurationSerializer.GetWcfSecurityModeString(sessionServiceSecure, false), "None");

			if (identificationServiceSecure)
			{
				WriteBehaviorCertificateConfiguration(wcfBehaviorsConfigFileWriter, "httpsMobileIdentificationServiceBehavior", mobileChatFeatureConfiguration.IdentificationServiceCertificate);
			}

			if (sessionServiceSecure)
			{
				// The session service certificate comes from the resolver, not directly from
				// SessionServiceCertificate. Depending on the override setting, the identification
				// service certificate may be used instead.
				var sessionServiceCertificate = this.effectiveMobileModuleConfigurationResolver.GetSessionServiceCertificate(mobileChatFeatureConfiguration.IdentificationServiceCertificate, mobileChatFeatureConfiguration.SessionServiceCertificate, mobileChatFeatureConfiguration.SessionServiceOverrideConfiguration.GetValueOrDefault());
				WriteBehaviorCertificateConfiguration(wcfBehaviorsConfigFileWriter, "httpsMobileSessionServiceBehavior", sessionServiceCertificate);
			}
		}
	}
}
