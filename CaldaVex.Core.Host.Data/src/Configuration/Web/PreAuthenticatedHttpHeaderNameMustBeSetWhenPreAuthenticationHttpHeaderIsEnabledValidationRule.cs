/*
 * Requires a header name only when the mechanisms include the PreAuthenticatedHttpHeader flag. In
 * that case a null or empty name yields one error, while a whitespace-only name passes.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class PreAuthenticatedHttpHeaderNameMustBeSetWhenPreAuthenticationHttpHeaderIsEnabledValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			// HasFlag also matches combinations, so Password | PreAuthenticatedHttpHeader still
			// triggers the name check.
			if (data.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.PreAuthenticatedHttpHeader))
			{
				if (string.IsNullOrEmpty(data.PreAuthenticatedHttpHeaderName))
				{
					yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.EmptyPreAuthenticatedHttpHeaderName,
						"The web HTTP header authentication is enabled, but the HTTP header name has not been specified.");
				}
			}
		}
	}
}
