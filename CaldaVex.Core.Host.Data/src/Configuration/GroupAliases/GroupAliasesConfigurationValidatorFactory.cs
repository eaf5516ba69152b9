using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
    /// <summary>
    /// Provides a factory for creating <see cref="GroupAliasesConfigurationValidator"/> instances.
    /// </summary>
    public sealed class GroupAliasesConfigurationValidatorFactory : IGroupAliasesConfigurationValidatorFactory
    {
        #region IGroupAliasesConfigurationValidatorFactory implementation

        /// <summary>
        /// Creates a new instance of the <see cref="GroupAliasesConfigurationValidator"/> class.
        /// </summary>
        /// <param name="groupAliasesConfigurationPolicy">Group aliases configuration policy.</param>
        /// <param name="generalConfigurationPolicy">General configuration policy.</param>
        /// <param name="moduleConfigurationDependencyPolicy">Module configuration dependency policy.</param>
        /// <param name="groupAliasesConfiguration">Group aliases configuration to validate.</param>
        /// <param name="generalConfiguration">General configuration.</param>
        /// <returns>
        /// The validator.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="groupAliasesConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="groupAliasesConfiguration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public IDataValidator<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> CreateGroupAliasesConfigurationValidator(IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGroupAliasesConfiguration groupAliasesConfiguration, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            // These checks make a null argument fail at the factory call. Otherwise the
            // validator's own checks may surface only when its rules are enumerated.
            AssertionHelper.NotNull(groupAliasesConfigurationPolicy, nameof(groupAliasesConfigurationPolicy));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(groupAliasesConfiguration, nameof(groupAliasesConfiguration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // A new validator is built on every call, bound to the configuration instances passed
            // in.
            return new GroupAliasesConfigurationValidator(groupAliasesConfigurationPolicy, generalConfigurationPolicy, moduleConfigurationDependencyPolicy, groupAliasesConfiguration, generalConfiguration);
        }
        #endregion
    }
}
