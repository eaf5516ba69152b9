namespace CaldaVex.Core.Host.Configuration
{
    using System.Collections.Generic;
    using System.Linq;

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

    /// <summary>
    ///     Validates the host configuration with the host data library's validators, section by section, as the
    ///     management tool does before it saves: the shared sections always, a module's section when the module is
    ///     enabled.
    /// </summary>
    internal static class HostConfigurationValidator
    {
        /// <summary>
        ///     Returns every validation error of the given configuration, in section order; empty when it is valid.
        /// </summary>
        public static IList<IValidationError> Validate(HostConfiguration configuration, IModuleConfigurationDependencyPolicy modulePolicy)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(modulePolicy, nameof(modulePolicy));

            var generalPolicy = new GeneralConfigurationPolicy();
            var ucmaPolicy = new UcmaConfigurationPolicy(new UcmaConfigurationConversationHistoryPolicy(), new UcmaConfigurationExchangeConnectivityPolicy(new UcmaConfigurationConversationHistoryPolicy()));

            IEnumerable<IValidationError> errors = Enumerable.Empty<IValidationError>()
                .Concat(new GeneralConfigurationValidatorFactory().CreateGeneralConfigurationValidator(modulePolicy, configuration.General.AdminConfigurableModalities).Validate(configuration.General))
                .Concat(new UcmaConfigurationValidatorFactory().CreateUcmaConfigurationValidator(modulePolicy, ucmaPolicy, configuration.Ucma, generalPolicy, configuration.General).Validate(configuration.Ucma))
                .Concat(new AddInsConfigurationValidator().Validate(configuration.AddIns))
                .Concat(new CallRoutingConfigurationValidator().Validate(configuration.CallRouting))
                .Concat(new GroupAliasesConfigurationValidatorFactory().CreateGroupAliasesConfigurationValidator(new GroupAliasesConfigurationPolicy(), generalPolicy, modulePolicy, configuration.GroupAliases, configuration.General).Validate(configuration.GroupAliases));

            if (configuration.Modules.Contains(ModuleIdentifier.PrivateApi))
            {
                errors = errors.Concat(new WebModuleConfigurationValidator().Validate(configuration.Web));
            }

            if (configuration.Modules.Contains(ModuleIdentifier.MobileChat))
            {
                errors = errors.Concat(new MobileModuleConfigurationValidator().Validate(configuration.Mobile));
            }

            if (configuration.Modules.Contains(ModuleIdentifier.FoundationApi))
            {
                errors = errors.Concat(new FoundationApiModuleConfigurationValidator().Validate(configuration.FoundationApi));
            }

            return errors.ToList();
        }
    }
}
