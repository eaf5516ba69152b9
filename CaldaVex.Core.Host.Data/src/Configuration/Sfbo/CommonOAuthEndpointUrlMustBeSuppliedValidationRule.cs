/*
 * Yields one error when CommonOAuthEndpointUrl is null, empty or whitespace, and nothing
 * otherwise; no URL format check is made, and the property is read only when the result is
 * enumerated.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class CommonOAuthEndpointUrlMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.CommonOAuthEndpointUrl))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.CommonOAuthEndpointUrlNotSupplied, "The common o-auth endpoint URL is not specified.");
			}
		}
	}
}
