/*
 * Requires a token signing certificate thumbprint, and a null or empty one yields one error. The
 * thumbprint is only tested for presence, and a whitespace-only value passes because IsNullOrEmpty
 * is used here rather than IsNullOrWhiteSpace.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class AuthenticationTokenSigningCertificateMustBeSpecifiedValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (string.IsNullOrEmpty(data.AuthenticationTokenSigningCertificateThumbprint))
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.AuthenticationTokenSigningCertificateNotSpecified,
					"The web authentication token signing certificate has not been specified.");
			}
		}
	}
}
