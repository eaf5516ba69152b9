/*
 * Yields one error when ExchangeServicesUrl is null, empty or whitespace; any other text passes
 * without being parsed. The check runs lazily, when the returned sequence is enumerated.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class ExchangeServicesUrlMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.ExchangeServicesUrl))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.ExchangeServicesUrlNotSupplied, "The Exchange Services URL is not specified.");
			}
		}
	}
}
