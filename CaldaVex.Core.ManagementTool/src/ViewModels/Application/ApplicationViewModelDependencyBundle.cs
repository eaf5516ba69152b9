using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.ManagementTool.Infrastructure;
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.Application
{
    /// <summary>
    /// Represents a bundle of dependencies for the <see cref="ApplicationViewModel"/> class.
    /// </summary>
    internal sealed class ApplicationViewModelDependencyBundle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationViewModelDependencyBundle"/> class.
        /// </summary>
        /// <param name="configurationManager">Configuration manager.</param>
        /// <param name="enabledModules">Enabled modules.</param>
        /// <param name="messageDisplayService">Message display service.</param>
        /// <param name="configurationStructureBuilder">Configuration structure builder.</param>
        /// <param name="moduleConfigurationDependencyPolicy">Module configuration dependency policy.</param>
        /// <param name="aboutViewModel">About view model.</param>
        /// <param name="configurationValidationManager">Configuration validation manager.</param>
        /// <param name="validationErrorReportGenerator">Validation error report generator.</param>
        /// <param name="applicationStatusDescriptionUtilities">Application status description helpers.</param>
        public ApplicationViewModelDependencyBundle(
            IConfigurationManager configurationManager,
            IEnumerable<ModuleIdentifier> enabledModules, IMessageDisplayService messageDisplayService,
            IConfigurationStructureBuilder configurationStructureBuilder,
            IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AboutViewModel aboutViewModel,
            IConfigurationValidationManager configurationValidationManager,
            IValidationErrorReportGenerator validationErrorReportGenerator,
            IApplicationStatusDescriptionUtilities applicationStatusDescriptionUtilities)
        {
            // Every dependency is checked here, so later code reading these properties can use
            // them without null checks; a null argument fails at construction instead of during
            // initialization.
            AssertionHelper.NotNull(configurationManager, "configurationManager");
            // Only the sequence reference is checked, not its items; an empty sequence is accepted
            // and reaches the structure builder as it is.
            AssertionHelper.NotNull(enabledModules, "enabledModules");
            AssertionHelper.NotNull(messageDisplayService, "messageDisplayService");
            AssertionHelper.NotNull(configurationStructureBuilder, "configurationStructureBuilder");
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(aboutViewModel, "aboutViewModel");
            AssertionHelper.NotNull(configurationValidationManager, "configurationValidationManager");
            AssertionHelper.NotNull(validationErrorReportGenerator, "validationErrorReportGenerator");
            AssertionHelper.NotNull(applicationStatusDescriptionUtilities, "applicationStatusDescriptionUtilities");

            // The properties are get-only and set once, so the bundle is a fixed snapshot;
            // ApplicationViewModel.InitializeAsync copies each one into its own fields.
            ConfigurationManager = configurationManager;
            // The enumerable is stored as given, so a lazily evaluated sequence is evaluated again
            // each time a consumer enumerates it.
            EnabledModules = enabledModules;
            MessageDisplayService = messageDisplayService;
            ConfigurationStructureBuilder = configurationStructureBuilder;
            ModuleConfigurationDependencyPolicy = moduleConfigurationDependencyPolicy;
            // This is the same AboutViewModel instance that ApplicationViewModel later initializes
            // with the loaded configuration and shows, so it must not be shared with another
            // window that expects different configuration.
            AboutViewModel = aboutViewModel;
            ConfigurationValidationManager = configurationValidationManager;
            ValidationErrorReportGenerator = validationErrorReportGenerator;
            ApplicationStatusDescriptionUtilities = applicationStatusDescriptionUtilities;
        }

        /// <summary>
        /// Gets the application status description helpers.
        /// </summary>
        public IApplicationStatusDescriptionUtilities ApplicationStatusDescriptionUtilities { get; }

        /// <summary>
        /// Gets the configuration manager.
        /// </summary>
        public IConfigurationManager ConfigurationManager { get; }

        /// <summary>
        /// Gets the message display service.
        /// </summary>
        public IMessageDisplayService MessageDisplayService { get; }

        /// <summary>
        /// Gets the configuration structure builder.
        /// </summary>
        public IConfigurationStructureBuilder ConfigurationStructureBuilder { get; }

        /// <summary>
        /// Gets the enabled modules.
        /// </summary>
        public IEnumerable<ModuleIdentifier> EnabledModules { get; }

        /// <summary>
        /// Gets the module configuration dependency policy.
        /// </summary>
        public IModuleConfigurationDependencyPolicy ModuleConfigurationDependencyPolicy { get; }

        /// <summary>
        /// Gets the about view model.
        /// </summary>
        public AboutViewModel AboutViewModel { get; }

        /// <summary>
        /// Gets the configuration validation manager.
        /// </summary>
        public IConfigurationValidationManager ConfigurationValidationManager { get; }
        
        /// <summary>
        /// Gets the configuration validation report generator.
        /// </summary>
        public IValidationErrorReportGenerator ValidationErrorReportGenerator { get; }
    }
}
