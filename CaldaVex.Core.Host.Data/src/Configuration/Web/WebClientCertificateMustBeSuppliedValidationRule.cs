/*
 * Requires an HTTPS certificate thumbprint only while HTTPS is on, the same condition as
 * WebConfigurationPolicy.IsCertificateRequired. With DisableHttps set, validation ends with no
 * errors; otherwise a null, empty or whitespace thumbprint yields one error.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class WebClientCertificateMustBeSuppliedValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (data.DisableHttps)
			{
				yield break;
			}

			if (string.IsNullOrWhiteSpace(data.HttpsCertificateThumbprint))
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.HttpsCertificateThumbprintNotSupplied, "The web HTTPS certificate thumbprint is not specified.");
			}
		}
	}
}
