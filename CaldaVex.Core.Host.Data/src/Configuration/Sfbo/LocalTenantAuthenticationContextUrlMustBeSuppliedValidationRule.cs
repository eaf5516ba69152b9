/*
 * Yields one error when LocalTenantAuthenticationContextUrlTemplate is null, empty or whitespace;
 * the value is only tested for presence and is not parsed as a URL or template, and it is read on
 * enumeration.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class LocalTenantAuthenticationContextUrlMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.LocalTenantAuthenticationContextUrlTemplate))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.LocalTenantAuthenticationContextUrlNotSupplied, "The local tenant authentication context URL is not specified.");
			}
		}
	}
}
