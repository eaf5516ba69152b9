/*
 * Declares how a general configuration validator is built.
 */
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
	public interface IGeneralConfigurationValidatorFactory
	{
		/// <summary>
		/// Each validator is fixed to one dependency policy and one set of supported admin
		/// modalities, which it receives when it is created.
		/// </summary>
		IGeneralConfigurationValidator CreateGeneralConfigurationValidator(
			IModuleConfigurationDependencyPolicy moduleConfigurationDependencyPolicy,
			AdminConfigurableModalities supportedModalities);
	}
}
