/*
 * Checks the log-off redirect URL only when it is set: null or empty passes, and any other value
 * must be a well-formed absolute URI or one error is yielded. No authentication mechanism
 * condition applies here, unlike the failure redirect rule.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class LogOffRedirectUrlMustBeValidValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (!string.IsNullOrEmpty(data.LogOffRedirectUrl))
			{
				if (!Uri.IsWellFormedUriString(data.LogOffRedirectUrl, UriKind.Absolute))
				{
					yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidLogOffRedirectUrl,
						"The web log off redirect URL is invalid.");
				}
			}
		}
	}
}
