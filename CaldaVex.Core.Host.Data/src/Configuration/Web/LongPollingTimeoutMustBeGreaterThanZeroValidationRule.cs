/*
 * Yields one error when LongPollingSessionTimeout is zero or negative; any positive span, even one
 * tick, passes. No null check comes before the read, so a null configuration throws on
 * enumeration.
 */
using CaldaVex.Core.Common.Runtime.Validation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class LongPollingTimeoutMustBeGreaterThanZeroValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			if (data.LongPollingSessionTimeout <= TimeSpan.Zero)
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidLongPollingTimeout,
					"The web long polling timeout is less than 1.");
			}
		}
	}
}
