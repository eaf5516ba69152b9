using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
    /// <summary>
    /// Provides an object for creating <see cref="GeneralConfigurationValidator"/> instances.
    /// </summary>
    public sealed class GeneralConfigurationValidatorFactory : IGeneralConfigurationValidatorFactory
    {
        #region IGeneralConfigurationValidatorFactory implementation

        /// <summary>
        /// Creates a new instance of the <see cref="IGeneralConfigurationValidator"/> class.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <param name="supportedModalities">The supported modalities.</param>
        /// <returns>
        /// The <see cref="IGeneralConfigurationValidator"/> instance.
        /// </returns>
        public IGeneralConfigurationValidator CreateGeneralConfigurationValidator(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, AdminConfigurableModalities supportedModalities)
        {
            // supportedModalities is an enum value and is passed through unchecked, including
            // None.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            return new GeneralConfigurationValidator(moduleConfigurationDependencyPolicy, supportedModalities);
        }
        #endregion
    }
}
