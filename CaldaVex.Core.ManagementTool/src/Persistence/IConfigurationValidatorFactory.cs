/*
 * Builds a configuration validator from three separate validators, one each for UCMA adaptor,
 * general and group alias settings, each reporting its own error code type.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Host.Data.Configuration.General;
using CaldaVex.Core.Host.Data.Configuration.GroupAliases;
using CaldaVex.Core.Host.Data.Configuration.Ucma;
using CaldaVex.Core.ManagementTool.Model;

namespace CaldaVex.Core.ManagementTool.Persistence
{
	internal interface IConfigurationValidatorFactory
	{
		/// <summary>
		/// Each argument has distinct generic type arguments, so passing them in the wrong order
		/// fails to compile.
		/// </summary>
		IConfigurationValidator CreateConfigurationValidator(
			IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode> ucmaAdaptorConfigurationValidator,
			IDataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode> generalConfigurationValidator,
			IDataValidator<IReadOnlyGroupAliasesConfiguration, GroupAliasesValidationErrorCode> groupAliasesConfigurationValidator);
	}
}
