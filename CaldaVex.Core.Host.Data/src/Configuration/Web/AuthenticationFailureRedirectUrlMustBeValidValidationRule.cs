/*
 * Validates the authentication failure redirect URL only when Password authentication is not
 * enabled or mechanism selection is switched on. In that case a non-empty value must be a
 * well-formed absolute URI, while null or empty passes.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class AuthenticationFailureRedirectUrlMustBeValidValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (!data.AuthenticationMechanisms.HasFlag(AuthenticationMechanisms.Password) || data.IsAuthenticationMechanismSelectionEnabled)
			{
				if (!string.IsNullOrEmpty(data.AuthenticationFailureRedirectUrl))
				{
					if (!Uri.IsWellFormedUriString(data.AuthenticationFailureRedirectUrl, UriKind.Absolute))
					{
						yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidAuthenticationFailureRedirectUrl, "The web authentication failure redirect URL is invalid.");
					}
				}
			}
		}
	}
}
