/*
 * Yields one error when the mechanisms value equals AuthenticationMechanisms.None exactly; any
 * other value passes, whatever flags it holds. The null check runs on enumeration, as in the other
 * iterator rules.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class AuthenticationMechanismMustBeEnabledValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (data.AuthenticationMechanisms == AuthenticationMechanisms.None)
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidAuthenticationMechanismConfiguration,
					"No web authentication mechanisms have been selected. At least one type of authentication must be enabled.");
			}
		}
	}
}
