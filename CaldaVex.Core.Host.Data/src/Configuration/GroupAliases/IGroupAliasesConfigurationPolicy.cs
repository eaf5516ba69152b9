/*
 * Declares the three tiers for group aliases. Applicable needs only the dependency policy.
 * Available adds the general configuration and its policy. EffectivelyEnabled also reads the group
 * aliases configuration itself.
 */
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
	public interface IGroupAliasesConfigurationPolicy
	{
		/// <summary>
		/// The narrowest check needs no configuration values, so it can run before any settings are
		/// loaded.
		/// </summary>
		bool IsGroupAliasesApplicable(IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsGroupAliasesAvailable(IReadOnlyGeneralConfiguration generalConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
		bool IsGroupAliasesEffectivelyEnabled(IReadOnlyGroupAliasesConfiguration configuration, IReadOnlyGeneralConfiguration generalConfiguration, IGeneralConfigurationPolicy generalConfigurationPolicy, IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy);
	}
}
