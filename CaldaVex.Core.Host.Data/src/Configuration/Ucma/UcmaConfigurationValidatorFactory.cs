using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
    /// <summary>
    /// Default implementation of <see cref="IUcmaConfigurationValidatorFactory"/> to create instances of <see cref="IUcmaConfigurationValidator"/>.
    /// </summary>
    public sealed class UcmaConfigurationValidatorFactory : IUcmaConfigurationValidatorFactory
    {
        /// <summary>
        /// Creates an instance of <see cref="IUcmaConfigurationValidator"/>.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="ucmaConfigurationPolicy">The <see cref="IUcmaConfigurationPolicy"/>.</param>
        /// <param name="ucmaAdaptorConfiguration">The <see cref="IReadOnlyUcmaAdaptorConfiguration"/>.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <returns>The <see cref="IUcmaConfigurationValidator"/>.</returns>
        public IUcmaConfigurationValidator CreateUcmaConfigurationValidator(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IUcmaConfigurationPolicy ucmaConfigurationPolicy, IReadOnlyUcmaAdaptorConfiguration ucmaAdaptorConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            // All inputs are checked here so that a missing dependency fails when the factory call
            // is made rather than later inside the validator.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, "moduleConfigurationDependencyPolicy");
            AssertionHelper.NotNull(ucmaConfigurationPolicy, "ucmaConfigurationPolicy");
            AssertionHelper.NotNull(ucmaAdaptorConfiguration, "ucmaAdaptorConfiguration");
            AssertionHelper.NotNull(generalConfigurationPolicy, "generalConfigurationPolicy");
            AssertionHelper.NotNull(generalConfiguration, "generalConfiguration");
            // Each call builds a new validator bound to the given configuration snapshot, so a
            // validator created earlier does not pick up later changes to the configuration.
            return new UcmaConfigurationValidator(moduleConfigurationDependencyPolicy, ucmaConfigurationPolicy, ucmaAdaptorConfiguration, generalConfigurationPolicy, generalConfiguration);
        }
    }
}
