/*
 * Yields one error when LocalTenantOAuthEndpointUrlTemplate is null, empty or whitespace; the
 * template is checked for presence only, not for placeholders or URL form.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class LocalTenantOAuthEndpointUrlMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.LocalTenantOAuthEndpointUrlTemplate))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.LocalTenantOAuthEndpointUrlNotSupplied, "The local tenant o-auth endpoint URL is not specified.");
			}
		}
	}
}
