using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.Host.Data.Configuration;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// A <see cref="IConfigurationSaver" /> that saves <see cref="ReadOnlyConfiguration"/> instances.
    /// </summary>
    /// <typeparam name="TConfiguration">The data type of the configuration.</typeparam>
    /// <typeparam name="TModule">The data type of the modules list.</typeparam>
    /// <invariants>
    /// <invariant>configurationWriters != null</invariant>
    /// <invariant>modelEntityToConfigurationEntityConverter != null</invariant>
    /// <invariant>fcfConfigurationEnvironment != null</invariant>
    /// </invariants>
    internal sealed class ConfigurationSaver<TConfiguration, TModule> : IConfigurationSaver
    {
        private readonly IEnumerable<IConfigurationWriter<TConfiguration, TModule>> configurationWriters;
        private readonly IModelEntityToConfigurationEntityConverter<TConfiguration, TModule> modelEntityToConfigurationEntityConverter;

        private readonly IConfigurationEnvironment fcfConfigurationEnvironment;

        /// <summary>
        /// Initialises a new instance of the <see cref="ConfigurationSaver{TConfiguration, TModule}"/> class.
        /// </summary>
        /// <param name="configurationWriters">The configuration writer used to write the configuration.</param>
        /// <param name="modelEntityToConfigurationEntityConverter">The model to entity converter to use to generate converted entities.</param>
        /// <param name="fcfConfigurationEnvironment">The environment to save the configuration to.</param>
        public ConfigurationSaver(IEnumerable<IConfigurationWriter<TConfiguration, TModule>> configurationWriters, IModelEntityToConfigurationEntityConverter<TConfiguration, TModule> modelEntityToConfigurationEntityConverter,
                                  IConfigurationEnvironment fcfConfigurationEnvironment)
        {
            // No null checks happen here, so the invariants listed on the class depend on the
            // callers.
            this.configurationWriters = configurationWriters;
            this.modelEntityToConfigurationEntityConverter = modelEntityToConfigurationEntityConverter;
            this.fcfConfigurationEnvironment = fcfConfigurationEnvironment;
        }

        #region Implementation of IConfigurationSaver

        /// <summary>
        /// Saves the specified configuration.
        /// </summary>
        /// <param name="configuration">The <see cref="ReadOnlyConfiguration"/> instance to save.</param>
        /// <param name="enabledModules">The modules that are enabled.</param>
        public void SaveConfiguration(ReadOnlyConfiguration configuration, IEnumerable<ModuleIdentifier> enabledModules)
        {
            // The converter is called once per save, so every writer receives the same converted
            // entity rather than converting it again.
            var configurationEntity = modelEntityToConfigurationEntityConverter.ConvertConfiguration(configuration);
            // Materialised with ToList so the log lines and every writer reuse one list instead of
            // re-running the generator each time it is enumerated.
            var enabledModulesConfiguration = modelEntityToConfigurationEntityConverter.GenerateModules(enabledModules).ToList();

            Logger.Verbose("Writing converted configuration '{0}' and enabled modules '{1}' using '{2}' configuration writers.",
                           configurationEntity, string.Join(",", enabledModulesConfiguration), configurationWriters.Count());

            // Writers run in sequence; an exception from one stops the loop, so writers after it
            // do not write, while earlier writers have already written.
            foreach (var configurationWriter in configurationWriters)
            {
                Logger.Verbose("Writing configuration '{0}' and enabled modules '{1}' using configuration writer '{2}'.", configurationEntity,
                               string.Join(",", enabledModulesConfiguration), configurationWriter);

                // Every writer receives the same environment that was passed in at construction.
                configurationWriter.WriteConfiguration(configurationEntity, enabledModulesConfiguration, fcfConfigurationEnvironment);
            }
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Writers are joined with their own ToString, so the output lists each writer's
        /// description separated by commas.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ConfigurationSaver: Environment='{0}', Writers='{1}']",
                                 fcfConfigurationEnvironment, string.Join(",", configurationWriters));
        }

        #endregion
    }
}
