/*
 * Declares how a group aliases validator is built. The factory receives every policy and
 * configuration that the group alias decisions use.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;

namespace CaldaVex.Core.Host.Data.Configuration.GroupAliases
{
	public interface IGroupAliasesConfigurationValidatorFactory
	{
		/// <summary>
		/// Both configurations and all three policies are fixed when the validator is created, so a
		/// validator is tied to one snapshot of these inputs.
		/// </summary>
		IDataValidator<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> 
				CreateGroupAliasesConfigurationValidator(
						IGroupAliasesConfigurationPolicy groupAliasesConfigurationPolicy,
						IGeneralConfigurationPolicy generalConfigurationPolicy,
						IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
						IReadOnlyGroupAliasesConfiguration groupAliasesConfiguration,
						IReadOnlyGeneralConfiguration generalConfiguration);
	}
}
