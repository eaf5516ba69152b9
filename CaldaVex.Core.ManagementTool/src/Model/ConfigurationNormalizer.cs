using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Host.Data.Configuration;

namespace CaldaVex.Core.ManagementTool.Model
{
	/// <summary>
	/// Provides methods to normalize configuration.
	/// </summary>
	internal sealed class ConfigurationNormalizer : IConfigurationNormalizer
	{
		private readonly IEnumerable<ModuleIdentifier> enabledModules;
		private readonly IFileUtilities fileUtilities;
		private readonly IEncryptionKeyGenerator encryptionKeyGenerator;
		private readonly IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy;
		private readonly string serviceInstallationPath;
		private readonly string localHostname;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConfigurationNormalizer"/> class.
		/// </summary>
		/// <param name="enabledModules">
		/// The modules enabled on the local computer.
		/// </param>
		/// <param name="moduleConfigurationDependencyPolicy">
		/// The module configuration dependency policy to use.
		/// </param>
		/// <param name="fileUtilities">
		/// The file utilities to use.
		/// </param>
		/// <param name="encryptionKeyGenerator">
		/// The encryption key generator to use.
		/// </param>
		/// <param name="serviceInstallationPath">
		/// The service installation path.
		/// </param>
		/// <param name="localHostname">
		/// The local host name.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="enabledModules"/> is <see langword="null"/>.
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="moduleConfigurationDependencyPolicy"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="fileUtilities"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="encryptionKeyGenerator"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="serviceInstallationPath"/> is <see langword="null"/>.
		/// </para>
		///
		/// <para>
		/// - OR -
		/// </para>
		///
		/// <para>
		/// <paramref name="localHostname"/> is <see langword="null"/>.
		/// </para>
		/// </exception>
		public ConfigurationNormalizer(
			IEnumerable<ModuleIdentifier> enabledModules,
			IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
			IFileUtilities fileUtilities,
			IEncryptionKeyGenerator encryptionKeyGenerator,
			string serviceInstallationPath,
			string localHostname)
		{
			AssertionHelper.NotNull(enabledModules, nameof(enabledModules));
			AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
			AssertionHelper.NotNull(fileUtilities, nameof(fileUtilities));
			AssertionHelper.NotNull(encryptionKeyGenerator, nameof(encryptionKeyGenerator));
			AssertionHelper.NotNull(serviceInstallationPath, nameof(serviceInstallationPath));
			AssertionHelper.NotNull(localHostname, nameof(localHostname));

			this.enabledModules = enabledModules;
			this.moduleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
			this.fileUtilities = fileUtilities;
			this.encryptionKeyGenerator = encryptionKeyGenerator;
			this.serviceInstallationPath = serviceInstallationPath;
			this.localHostname = localHostname;
		}

		/// <summary>
		/// Normalizes the supplied configuration.
		/// </summary>
		/// <param name="configuration">
		/// The configuration to normalize.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="configuration"/> is <see langword="null"/>.
		/// </exception>
		public void NormalizeConfiguration(ConfigurationBundle configuration)
		{
			AssertionHelper.NotNull(configuration, nameof(configuration));

			// The configured value is treated as a directory name relative to the service
			// installation path and is overwritten with the combined path, so running this method
			// twice on the same bundle combines the path a second time; how an already absolute
			// value combines depends on the file utilities.
			string localPreferencesRepositoryFullPath = configuration.UcmaAdaptor.LocalPreferencesRepositoryDirectory;
			string localPreferencesRepositoryCombinedPath = this.fileUtilities.GetCombinedPath(
				this.serviceInstallationPath,
				localPreferencesRepositoryFullPath);

			Logger.Verbose(
				"Normalizing full path of local preferences repository directory as '{0}' from service installation path '{1}' and configured directory name '{2}'.",
				localPreferencesRepositoryCombinedPath,
				this.serviceInstallationPath,
				localPreferencesRepositoryFullPath);

			// Overwriting the configured value is what makes later consumers see a full path
			// rather than a bare directory name.
			configuration.UcmaAdaptor.LocalPreferencesRepositoryDirectory = localPreferencesRepositoryCombinedPath;

			// Same relative-to-installation rule as the local preferences repository directory
			// above.
			string fileTransferCacheFullPath = configuration.UcmaAdaptor.PrivateFileTransferCacheDirectory;
			string fileTransferCacheCombinedPath = this.fileUtilities.GetCombinedPath(
				this.serviceInstallationPath,
				fileTransferCacheFullPath);

			Logger.Verbose(
				"Normalizing full path of private file transfer cache directory as '{0}' from service installation path '{1}' and configured directory name '{2}'.",
				fileTransferCacheCombinedPath,
				this.serviceInstallationPath,
				fileTransferCacheFullPath);

			configuration.UcmaAdaptor.PrivateFileTransferCacheDirectory = fileTransferCacheCombinedPath;

			// A key is generated only when the Foundation API module is enabled and no key is
			// loaded, so an existing key is never replaced and a disabled module never gets one.
			if (this.enabledModules.Contains(ModuleIdentifier.FoundationApi) &&
				string.IsNullOrEmpty(configuration.FoundationApiFeature.EncryptionKey))
			{
				Logger.Verbose("Populating Foundation API encryption key as loaded value was empty.");

				string encryptionKey = this.encryptionKeyGenerator.GenerateFoundationApiEncryptionKey();

				configuration.FoundationApiFeature.EncryptionKey = encryptionKey;

				Logger.Info("Generated Foundation API encryption key.");
			}
			else
			{
				Logger.Verbose(
					"Skipping populating Foundation API encryption key as {0}.",
					!this.enabledModules.Contains(ModuleIdentifier.FoundationApi)
						? "the Foundation API module is not enabled"
						: "an encryption key is already populated");
			}

			// A back-end application type in the policy forces a trusted connection, overriding
			// whatever the loaded configuration asked for; without the back-end type the loaded
			// value is left as it is.
			if (this.moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.Agent) &&
				configuration.UcmaAdaptor.UseUntrustedConnection)
			{
				Logger.Verbose(
					"Disabling UCMA debug mode as the module configuration dependency policy '{0}' has declared that a trusted connection is required.",
					this.moduleConfigurationDependencyPolicy);

				configuration.UcmaAdaptor.UseUntrustedConnection = false;
			}
			else
			{
				Logger.Verbose(
					"Skipping disabling UCMA debug mode as {0}.",
					!this.moduleConfigurationDependencyPolicy.ExpectedApplicationTypes.Contains(ApplicationType.Agent)
						? "the module configuration dependency policy has declared that a trusted connection is not required"
						: "debug mode is not enabled");
			}

			// The local host name is used only as a fallback, so an explicitly configured host
			// name, even one naming another server, is kept.
			if (string.IsNullOrEmpty(configuration.UcmaAdaptor.LocalServerHostname))
			{
				Logger.Verbose("Populating UCMA adaptor local host name as '{0}' as the loaded value was empty.", this.localHostname);
				configuration.UcmaAdaptor.LocalServerHostname = this.localHostname;
			}
			else
			{
				Logger.Verbose("Skipping populating UCMA adaptor local host name as a host name is already populated");
			}

			// The mobile host name falls back to the local host name only when the mobile module
			// is enabled; an empty value stays empty otherwise.
			if (this.enabledModules.Contains(ModuleIdentifier.MobileChat) &&
				string.IsNullOrEmpty(configuration.MobileChatFeature.Hostname))
			{
				Logger.Verbose("Populating mobile host name as '{0}' as the loaded value was empty.", this.localHostname);
				configuration.MobileChatFeature.Hostname = this.localHostname;
			}
			else
			{
				Logger.Verbose(
					"Skipping populating mobile host name as {0}.",
					!this.enabledModules.Contains(ModuleIdentifier.MobileChat)
					 	? "the mobile module is not enabled"
					 	: "a host name is already populated");
			}
		}
	}
}
