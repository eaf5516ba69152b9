/*
 * Yields one error when NetworkAddressHelper.IsPortValid rejects the configured web port. The
 * accepted range is decided by that helper, which the mobile APNS rule also uses for its port.
 */
using CaldaVex.Core.Common.Network;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using System.Collections.Generic;

namespace CaldaVex.Core.Host.Data.Configuration.Web
{
	internal sealed class WebClientPortMustBeValidPortValidationRule : IValidationRule<IReadOnlyWebModuleConfiguration, WebModuleValidationErrorCode>
	{
		public IEnumerable<ValidationError<WebModuleValidationErrorCode>> Validate(IReadOnlyWebModuleConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			if (!NetworkAddressHelper.IsPortValid(data.Port))
			{
				yield return new ValidationError<WebModuleValidationErrorCode>(WebModuleValidationErrorCode.InvalidWebClientPort, "The web port number is invalid.");
			}
		}
	}
}
