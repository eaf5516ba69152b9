using System;
using System.Collections.Generic;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
    /// <summary>
    /// Defines an object that validates group aliases configuration data.
    /// </summary>
    public sealed class GroupAliasesConfigurationValidator : DataValidator<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode>
    {
        #region Private methods

        /// <summary>
        /// This is an iterator method, so the null checks and the policy call run when the sequence
        /// is first enumerated, not when it is created.
        /// </summary>
        private static IEnumerable<IValidationRule<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode>> CreateValidationRules(IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGroupAliasesConfiguration groupAliasesConfiguration, IReadOnlyGeneralConfiguration generalConfiguration)
        {
            AssertionHelper.NotNull(groupAliasesConfigurationPolicy, nameof(groupAliasesConfigurationPolicy));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));
            AssertionHelper.NotNull(groupAliasesConfiguration, nameof(groupAliasesConfiguration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));

            // Database connection rules
            if (groupAliasesConfigurationPolicy.IsGroupAliasesEffectivelyEnabled(groupAliasesConfiguration, generalConfiguration, generalConfigurationPolicy, moduleConfigurationDependencyPolicy))
            {
                // This rule also checks AreGroupAliasesEnabled itself through
                // IsDatabaseConnectionApplicable.
                yield return new GroupAliasesConnectionStringMustBeValidValidationRule();
            }
        }
        #endregion

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupAliasesConfigurationValidator"/> class.
        /// </summary>
        /// <param name="groupAliasesConfigurationPolicy">Group aliases configuration policy.</param>
        /// <param name="generalConfigurationPolicy">General configuration policy.</param>
        /// <param name="moduleConfigurationDependencyPolicy">Module configuration dependency policy.</param>
        /// <param name="groupAliasesConfiguration">Group aliases configuration to validate.</param>
        /// <param name="generalConfiguration">General configuration.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="groupAliasesConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="groupAliasesConfiguration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        public GroupAliasesConfigurationValidator(IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy, IReadOnlyGroupAliasesConfiguration groupAliasesConfiguration, IReadOnlyGeneralConfiguration generalConfiguration)
            : base(CreateValidationRules(groupAliasesConfigurationPolicy, generalConfigurationPolicy, moduleConfigurationDependencyPolicy, groupAliasesConfiguration, generalConfiguration))
        {
        }
        #endregion
    }
}
