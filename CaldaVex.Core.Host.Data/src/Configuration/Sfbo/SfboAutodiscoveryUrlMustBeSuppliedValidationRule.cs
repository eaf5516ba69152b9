/*
 * Yields one error when SfboAutodiscoveryUrl is null, empty or whitespace; other text passes
 * without URL parsing, and the property is read only when the sequence is enumerated.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class SfboAutodiscoveryUrlMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.SfboAutodiscoveryUrl))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.SfboAutodiscoveryUrlNotSupplied, "The SfBo autodiscovery URL is not specified.");
			}
		}
	}
}
