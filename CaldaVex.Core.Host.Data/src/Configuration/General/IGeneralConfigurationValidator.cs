/*
 * Declares a general configuration validator that also reports whether optional modality selection
 * is supported and whether it is enabled.
 */
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.General
{
	public interface IGeneralConfigurationValidator : IDataValidator<IReadOnlyGeneralConfiguration, GeneralValidationErrorCode>
	{
		/// <summary>
		/// These two flags are separate, so a validator can support optional selection while it
		/// stays disabled.
		/// </summary>
		bool IsOptionalModalitySelectionSupported { get; }
		bool IsOptionalModalitySelectionEnabled { get; }
	}
}
