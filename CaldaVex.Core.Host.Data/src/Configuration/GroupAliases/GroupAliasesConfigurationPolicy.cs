using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
    /// <summary>
    /// Provides an object that describes group aliases configuration rules.
    /// Allowing applications to understand system behavior with respect to group aliases configuration.
    /// </summary>
    public sealed class GroupAliasesConfigurationPolicy : IGroupAliasesConfigurationPolicy
    {
        #region IGroupAliasesConfigurationPolicy implementation

        /// <summary>
        /// Determines whether the group aliases configuration is applicable given a module's configuration dependency policy.
        /// </summary>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if group aliases configuration is applicable; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        public bool IsGroupAliasesApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            // Applicability depends only on module support, never on configuration values.
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            return moduleConfigurationDependencyPolicy.IsSettingGroupAliasesSupported;
        }

        /// <summary>
        /// Determines whether the group aliases configuration are available.
        /// </summary>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if group aliases configuration is available; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        public bool IsGroupAliasesAvailable(IReadOnlyGeneralConfiguration generalConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // Group aliases are available only when group chat is enabled. The general
            // configuration is consulted only if the module supports aliases.
            return IsGroupAliasesApplicable(moduleConfigurationDependencyPolicy) && generalConfigurationPolicy.IsGroupChatEffectivelyEnabled(generalConfiguration);
        }

        /// <summary>
        /// Determines whether the group aliases configuration are effectively enabled for the configurable modalities available.
        /// </summary>
        /// <param name="configuration">The group aliases configuration.</param>
        /// <param name="generalConfiguration">The general configuration.</param>
        /// <param name="generalConfigurationPolicy">The general configuration policy.</param>
        /// <param name="moduleConfigurationDependencyPolicy">The module configuration dependency policy.</param>
        /// <returns>
        ///   <c>true</c> if group aliases are effectively enabled; otherwise <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="configuration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfiguration"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="generalConfigurationPolicy"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="moduleConfigurationDependencyPolicy"/> is <c>null</c>.</exception>
        public bool IsGroupAliasesEffectivelyEnabled(IReadOnlyGroupAliasesConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy)
        {
            AssertionHelper.NotNull(configuration, nameof(configuration));
            AssertionHelper.NotNull(generalConfiguration, nameof(generalConfiguration));
            AssertionHelper.NotNull(generalConfigurationPolicy, nameof(generalConfigurationPolicy));
            AssertionHelper.NotNull(moduleConfigurationDependencyPolicy, nameof(moduleConfigurationDependencyPolicy));

            // Three conditions must all hold: module support, GroupChat in the admin modalities,
            // then AreGroupAliasesEnabled. Example: support and GroupChat present but the flag
            // false gives false.
            return IsGroupAliasesAvailable(generalConfiguration, generalConfigurationPolicy, moduleConfigurationDependencyPolicy) && configuration.AreGroupAliasesEnabled;
        }
        #endregion
    }
}
