/*
 * Yields one error for a null, empty or whitespace LocalTenantName; a name with surrounding spaces
 * passes as it is, because the value is tested but not trimmed.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class LocalTenantNameMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.LocalTenantName))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.LocalTenantNameNotSupplied, "The local tenant name is not specified.");
			}
		}
	}
}
