/*
 * Yields one error when MicrosoftTenantApplicationId is null, empty or whitespace; its error code
 * differs from the local tenant application ID rule's, so both can be reported together.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class MicrosoftTenantApplicationIdMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.MicrosoftTenantApplicationId))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.MicrosoftTenantApplicationIdNotSupplied, "The local Microsoft tenant application ID is not specified.");
			}
		}
	}
}
