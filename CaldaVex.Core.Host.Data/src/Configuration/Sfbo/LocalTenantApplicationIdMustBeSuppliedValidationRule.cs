/*
 * Yields one error when LocalTenantApplicationId is null, empty or whitespace, and an empty
 * sequence otherwise; the value's format is not examined, and nothing is read until enumeration.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class LocalTenantApplicationIdMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.LocalTenantApplicationId))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.LocalTenantApplicationIdNotSupplied, "The local tenant application ID is not specified.");
			}
		}
	}
}
