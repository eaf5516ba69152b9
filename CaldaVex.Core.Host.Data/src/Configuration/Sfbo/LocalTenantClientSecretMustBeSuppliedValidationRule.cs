/*
 * Yields one error when LocalTenantClientSecret is null, empty or whitespace; only presence is
 * checked, and the secret value itself never appears in the error message.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Sfbo
{
	internal sealed class LocalTenantClientSecretMustBeSuppliedValidationRule : IValidationRule<IReadOnlySfboAdaptorConfiguration, SfboValidationErrorCode>
	{
		public IEnumerable<ValidationError<SfboValidationErrorCode>> Validate(IReadOnlySfboAdaptorConfiguration data)
		{
			if (string.IsNullOrWhiteSpace(data.LocalTenantClientSecret))
			{
				yield return new ValidationError<SfboValidationErrorCode>(SfboValidationErrorCode.LocalTenantClientSecretNotSupplied, "The local tentant client secret is not specified.");
			}
		}
	}
}
