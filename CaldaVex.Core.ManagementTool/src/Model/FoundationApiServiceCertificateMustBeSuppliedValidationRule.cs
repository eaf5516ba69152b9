/*
 * Reports a missing-certificate error when Foundation API security is enabled but no HTTPS
 * certificate thumbprint is set.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal sealed class FoundationApiServiceCertificateMustBeSuppliedValidationRule
		: IValidationRule<IReadOnlyFoundationApiManagementConfiguration, FoundationApiManagementConfigurationValidationErrorCode>
	{
		public IEnumerable<ValidationError<FoundationApiManagementConfigurationValidationErrorCode>> Validate(IReadOnlyFoundationApiManagementConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			// Disabled security needs no certificate. Otherwise any non-empty thumbprint passes,
			// even one made only of spaces, because only null and empty values are rejected.
			if (data.SecurityDisabled || !string.IsNullOrEmpty(data.HttpsCertificateThumbprint))
				return Enumerable.Empty<ValidationError<FoundationApiManagementConfigurationValidationErrorCode>>();

			// The single error is wrapped as a one-item sequence to match the rule's enumerable
			// return type.
			return new ValidationError<FoundationApiManagementConfigurationValidationErrorCode>(
				FoundationApiManagementConfigurationValidationErrorCode.ServiceCertificateNotSupplied,
				"The Foundation API service certificate must be specified."
			).ToEnumerable();
		}
	}
}
