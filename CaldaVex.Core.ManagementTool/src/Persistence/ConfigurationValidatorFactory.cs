using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration;
using CaldaVex.Core.Host.Data.Configuration.AddIns;
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.Host.Data.Configuration.Mobile;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.Host.Data.Configuration.Web;
using CaldaVex.Core.ManagementTool.Model;
using System.Collections.Generic;

namespace CaldaVex.Core.ManagementTool.Persistence
{
    /// <summary>
    /// A validator factory for the configuration validator referencing entities from the Management Tool.
    /// </summary>
    internal sealed class ConfigurationValidatorFactory : IConfigurationValidatorFactory
    {
        /// <summary>
        /// Constructs the factory with all of the required validators for the configuration validator entities.
        /// </summary>
        /// <param name="webModuleConfigurationValidator">The validator used by the Management Tool for validating the Web Module configuration within a configuration instance.</param>
        /// <param name="mobileModuleConfigurationValidator">The validator used by the Management Tool for validating the Mobile Module configuration within a configuration instance.</param>
        /// <param name="addInsConfigurationValidator">The validator used by the Management Tool for validating the Add-Ins configuration within a configuration instance.</param>
        /// <param name="foundationApiModuleConfigurationValidator">The validator used by the Management Tool for validating the Foundation API Module configuration within a configuration instance.</param>
        /// <param name="generalManagementConfigurationValidator">The validator used by the Management Tool for validating the general management configuration within a configuration instance.</param>
        /// <param name="foundationApiManagementConfigurationValidator">The validator used by the Management Tool for validating the Foundation API management configuration within a configuration instance.</param>
        /// <param name="callRoutingConfigurationValidator">The validator used by the Management Tool for validating the Media call routing configuration within a configuration instance.</param>
        /// <param name="enabledModules">The set of modules enabled by the Management Tool wherein validation errors that would be dependnent on certain modules single declares such a module as not disabled.</param>
        public ConfigurationValidatorFactory(
            IDataValidator<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode> webModuleConfigurationValidator,
            IDataValidator<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode> mobileModuleConfigurationValidator,
            IDataValidator<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode> addInsConfigurationValidator,
            IDataValidator<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode> foundationApiModuleConfigurationValidator,
            IDataValidator<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode> generalManagementConfigurationValidator,
            IDataValidator<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode> foundationApiManagementConfigurationValidator,
            IDataValidator<IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode> callRoutingConfigurationValidator,
            IEnumerable<ModuleIdentifier> enabledModules)
        {
            // Every dependency is checked here, so a missing one fails when the factory is built
            // rather than later, when a validator is created from it.
            AssertionHelper.NotNull(webModuleConfigurationValidator, nameof(webModuleConfigurationValidator));
            AssertionHelper.NotNull(mobileModuleConfigurationValidator, nameof(mobileModuleConfigurationValidator));
            AssertionHelper.NotNull(addInsConfigurationValidator, nameof(addInsConfigurationValidator));
            AssertionHelper.NotNull(foundationApiModuleConfigurationValidator, nameof(foundationApiModuleConfigurationValidator));
            AssertionHelper.NotNull(generalManagementConfigurationValidator, nameof(generalManagementConfigurationValidator));
            AssertionHelper.NotNull(foundationApiManagementConfigurationValidator, nameof(foundationApiManagementConfigurationValidator));
            AssertionHelper.NotNull(callRoutingConfigurationValidator, nameof(callRoutingConfigurationValidator));
            // The sequence is stored as it is given and is never copied or enumerated here. Any
            // later change to the underlying collection is therefore seen by each configuration
            // validator that is created afterwards.
            AssertionHelper.NotNull(enabledModules, nameof(enabledModules));
            // The factory only holds the validators that do not depend on the configuration being
            // edited. The configuration-specific ones arrive later, through
            // CreateConfigurationValidator.
            this.webModuleConfigurationValidator = webModuleConfigurationValidator;
            this.mobileModuleConfigurationValidator = mobileModuleConfigurationValidator;
            this.addInsConfigurationValidator = addInsConfigurationValidator;
            this.foundationApiConfigurationValidator = foundationApiModuleConfigurationValidator;
            this.enabledModules = enabledModules;
            this.callRoutingConfigurationValidator = callRoutingConfigurationValidator;
            this.generalManagementConfigurationValidator = generalManagementConfigurationValidator;
            this.foundationApiManagementConfigurationValidator = foundationApiManagementConfigurationValidator;
        }

        /// <inheritdoc />
        public IConfigurationValidator CreateConfigurationValidator(
            IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> ucmaAdaptorConfigurationValidator,
            IDataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode> generalConfigurationValidator,
            IDataValidator<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> groupAliasesConfigurationValidator)
        {
            // The three validators passed in are built per configuration, while the other
            // validators come from this factory. The module set is reused unchanged by every
            // validator this factory creates. The arguments go by position and several share a
            // shape, so keep them in the constructor's order: web, general, mobile, UCMA, add-ins,
            // Foundation API, general management, Foundation API management, call routing, group
            // aliases, then modules. The call does not check for null validators.
            return new ConfigurationValidator(
                webModuleConfigurationValidator,
                generalConfigurationValidator,
                mobileModuleConfigurationValidator,
                ucmaAdaptorConfigurationValidator,
                addInsConfigurationValidator,
                foundationApiConfigurationValidator,
                generalManagementConfigurationValidator,
                foundationApiManagementConfigurationValidator,
                callRoutingConfigurationValidator,
                groupAliasesConfigurationValidator,
                enabledModules);
        }

        private readonly IDataValidator<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode> webModuleConfigurationValidator;
        private readonly IDataValidator<IReadOnlyMobileModuleConfiguration, MobileModuleValidationErrorCode> mobileModuleConfigurationValidator;
        private readonly IDataValidator<IReadOnlyAddInsConfiguration, AddInsValidationErrorCode> addInsConfigurationValidator;
        private readonly IDataValidator<IReadOnlyFoundationApiModuleConfiguration, FoundationApiValidationErrorCode> foundationApiConfigurationValidator;
        /// <summary>
        /// The enabled module set is held as a lazy sequence. It may be enumerated more than once
        /// by the validators it is handed to.
        /// </summary>
        private readonly IEnumerable<ModuleIdentifier> enabledModules;
        private readonly IDataValidator<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode> generalManagementConfigurationValidator;
        private readonly IDataValidator<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode> foundationApiManagementConfigurationValidator;
        private readonly IDataValidator<IReadOnlyCallRoutingConfiguration, CallRoutingValidationErrorCode> callRoutingConfigurationValidator;
    }
}
