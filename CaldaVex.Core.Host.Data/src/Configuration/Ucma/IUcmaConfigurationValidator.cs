using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.Host.Data.Configuration.Ucma
{
	/// <summary>
	/// Validates the UCMA adaptor settings.
	/// </summary>
	public interface IUcmaConfigurationValidator : IDataValidator<IReadOnlyUcmaAdaptorConfiguration, UcmaValidationErrorCode>
	{
	}
}
