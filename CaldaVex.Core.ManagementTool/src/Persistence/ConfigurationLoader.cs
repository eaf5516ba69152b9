using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// Implements a configuration loader wherein Management Tool specific Reader and Default Configuration classes can be used to sequentially attempt to load a configuration for Management Tool administration.
    /// </summary>
    /// <typeparam name="TConfiguration">The type of configuration to be produced by the loader including specification of the specific reader and default configuration classes passed to the constructor with the same generic type parameters.</typeparam>
    internal sealed class ConfigurationLoader<TConfiguration> : IConfigurationLoader
        where TConfiguration : class
    {
        /// <summary>
        /// Constructs the configuration loader to be used to attempt to load a configuration.
        /// </summary>
        /// <param name="existingConfigurationReader">The reader used for reading an existing configuration.</param>
        /// <param name="fcfConfigurationEnvironment">The environment to be passed to the default configuration desired.</param>
        /// <param name="defaultConfigurationProvider">The default configuration provider used to provide the default configuration in the scenarios where no configuration can be read or is desired.</param>
        /// <param name="configurationEntityToModelEntityConverter">An entity converter wherein configurations (from the Common.Data layer) can be converted to the model entity (which does not leak reliance on Common.Data) type.</param>
        /// <param name="messageDisplayService">A service allowing displaying of messages to the admin at runtime.</param>
        public ConfigurationLoader(IReader<IConfigurationEnvironment, TConfiguration> existingConfigurationReader, IConfigurationEnvironment fcfConfigurationEnvironment, IDefaultConfigurationProvider<TConfiguration> defaultConfigurationProvider, IConfigurationEntityToModelEntityConverter<TConfiguration> configurationEntityToModelEntityConverter, IMessageDisplayService messageDisplayService)
        {
            AssertionHelper.NotNull(existingConfigurationReader, nameof(existingConfigurationReader));
            AssertionHelper.NotNull(fcfConfigurationEnvironment, nameof(fcfConfigurationEnvironment));
            AssertionHelper.NotNull(defaultConfigurationProvider, nameof(defaultConfigurationProvider));
            AssertionHelper.NotNull(configurationEntityToModelEntityConverter, nameof(configurationEntityToModelEntityConverter));
            AssertionHelper.NotNull(messageDisplayService, nameof(messageDisplayService));
            this.existingConfigurationReader = existingConfigurationReader;
            this.defaultConfigurationProvider = defaultConfigurationProvider;
            this.fcfConfigurationEnvironment = fcfConfigurationEnvironment;
            this.configurationEntityToModelEntityConverter = configurationEntityToModelEntityConverter;
            this.messageDisplayService = messageDisplayService;
        }

        /// <inheritdoc />
        public async Task<ConfigurationLoadResult> LoadConfigurationAsync()
        {
            TConfiguration configuration;

            Logger.Verbose("Initializing default configuration provider '{0}' and loading configuration using reader '{1}' and environment '{2}'.", defaultConfigurationProvider, existingConfigurationReader, fcfConfigurationEnvironment);
            // The default provider is initialised before any read is attempted, because every
            // fallback branch below reads DefaultConfiguration synchronously.
            await defaultConfigurationProvider.InitializeDefaultConfigurationAsync();

            Logger.Verbose("Handling initialization of default configuration provider by determining readability of environment '{0}' by reader '{1}'.", fcfConfigurationEnvironment, existingConfigurationReader);
            // The reader is asked whether it can read before it reads. "Not readable" is a normal
            // path that leads straight to the defaults, with no message shown to the
            // administrator.
            var readableStatus = await existingConfigurationReader.IsReadableAsync(fcfConfigurationEnvironment);
            if (readableStatus.IsReadable)
            {
                Logger.Verbose("Reading existing environment '{0}' with reader '{1}' as the environment has been declared readable with state '{2}'.", fcfConfigurationEnvironment, existingConfigurationReader, readableStatus);
                try
                {
                    var readResult = await existingConfigurationReader.ReadAsync(fcfConfigurationEnvironment);
                    configuration = readResult.Data;
                    // The status is Upgraded if any executed operation is an upgrade, however many
                    // operations there are. Otherwise it is Loaded.
                    var isUpgraded = readResult.ExecutedOperations.OfType<UpgradeOperationDescription>().Any();
                    Logger.Info("Successfully read configuration '{0}' from reader {1} using operations '{2}' and rejected operations '{3}'. Ending load operation by populating defaults and converting to Management Tool entities.", configuration, existingConfigurationReader, string.Join(",", readResult.ExecutedOperations), readResult.RejectedOperations.Any() ? string.Join(",", readResult.RejectedOperations) : "<none>");
                    // The conversion is inside the try block, but only read and upgrade exceptions
                    // are caught. Any other exception, including one from conversion, leaves this
                    // method.
                    var convertedExistingConfiguration = configurationEntityToModelEntityConverter.GetConfiguration(configuration);
                    return new ConfigurationLoadResult(convertedExistingConfiguration, isUpgraded ? ConfigurationLoadStatus.UpgradedFromPreviousVersion : ConfigurationLoadStatus.LoadedFromCurrentVersion);
                }
                catch (DataReadException<ReadConfigurationFailureReason> ex)
                {
                    // A read failure and an upgrade failure are handled the same way, apart from
                    // the wording of the message. Both fall through to the defaulted result after
                    // the catch blocks.
                    Logger.Error("Failed to read the existing configuration as the reader '{0}' determined that it could read with state '{1}' but encountered an error during reading. See the exception for details. The default configuration will be used.", ex, existingConfigurationReader, readableStatus.ToStringWithFullStackTraces());
                    // Building the message with '\r' and '\n' gives a CRLF break. The full
                    // exception text, including the stack, is shown to the administrator.
                    messageDisplayService.ShowError("Failed to load configuration", $"Loading default configuration as the existing configuration could not be loaded. See the exception message for details:{'\r'}{'\n'}{ex}");
                }
                catch (DataUpgradeException<UpgradeConfigurationFailureReason> ex)
                {
                    Logger.Error("Failed to read the existing configuration as the reader '{0}' determined that it could read with state '{1}' but encountered an error during upgrade. See the exception for details. The default configuration will be used.", ex, existingConfigurationReader, readableStatus.ToStringWithFullStackTraces());
                    messageDisplayService.ShowError("Failed to load configuration", $"Loading default configuration as the existing configuration could not be upgraded. See the exception message for details:{'\r'}{'\n'}{ex}");
                }

                // This is reached only when a read was attempted and failed. The status is
                // Defaulted, the same as the unreadable case, and the caller can tell the two
                // apart only by the error that was already shown.
                configuration = defaultConfigurationProvider.DefaultConfiguration;
                var convertedFailedBackDefaultConfiguration = configurationEntityToModelEntityConverter.GetConfiguration(configuration);
                return new ConfigurationLoadResult(convertedFailedBackDefaultConfiguration, ConfigurationLoadStatus.Defaulted);
            }
            else
            {
                Logger.Info("Successfully loaded configuration from default reader as the environment '{0}' was declared unreadable by reader '{1}' with status '{2}'.", fcfConfigurationEnvironment, existingConfigurationReader, readableStatus);
                // When nothing can be read, the defaults are used silently. This is logged at Info
                // level because it is an expected first-run state, not an error.
                configuration = defaultConfigurationProvider.DefaultConfiguration;
                var convertedDefaultConfiguration = configurationEntityToModelEntityConverter.GetConfiguration(configuration);
                return new ConfigurationLoadResult(convertedDefaultConfiguration, ConfigurationLoadStatus.Defaulted);
            }
        }

        private readonly IReader<IConfigurationEnvironment, TConfiguration> existingConfigurationReader;
        private readonly IConfigurationEnvironment fcfConfigurationEnvironment;
        private readonly IDefaultConfigurationProvider<TConfiguration> defaultConfigurationProvider;
        private readonly IConfigurationEntityToModelEntityConverter<TConfiguration> configurationEntityToModelEntityConverter;
        private readonly IMessageDisplayService messageDisplayService;
    }
}
