/*
 * Yields one error when SessionTimeout is zero or negative, so a default TimeSpan fails and
 * positive spans pass. The null check, like the rest of the iterator body, runs only when the
 * result is enumerated.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class SessionTimeoutMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (data.SessionTimeout <= TimeSpan.Zero)
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidSessionTimeout, 
					"The web session timeout less than 1.");
			}
		}
	}
}
