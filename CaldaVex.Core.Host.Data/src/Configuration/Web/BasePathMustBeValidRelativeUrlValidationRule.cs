using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	/// <summary>
	/// Requires the base path to be a well-formed relative URI.
	/// </summary>
	internal sealed class BasePathMustBeValidRelativeUrlValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			// A null path is not well formed, so an unset base path is reported.
			if (!Uri.IsWellFormedUriString(data.WebServiceBasePath, UriKind.Relative))
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidBasePath,
					"The Web Service Base Path must be a well-formatted relative URI.");
			}
		}
	}
}
