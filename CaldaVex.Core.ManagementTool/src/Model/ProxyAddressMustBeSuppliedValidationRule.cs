/*
 * Reports a missing proxy address only when the HTTP proxy is enabled, the system default proxy is
 * not used, and no address is given.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal sealed class ProxyAddressMustBeSuppliedValidationRule
		: IValidationRule<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode>
	{
		public IEnumerable<ValidationError<GeneralManagementConfigurationValidationErrorCode>> Validate (IReadOnlyGeneralManagementConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			// IsNullOrWhiteSpace means an address of only spaces counts as missing and triggers
			// the error.
			if (!data.IsHttpProxyEnabled || data.UseSystemDefaultProxy || !string.IsNullOrWhiteSpace(data.ProxyAddress))
				return Enumerable.Empty<ValidationError<GeneralManagementConfigurationValidationErrorCode>>();

			return new ValidationError<GeneralManagementConfigurationValidationErrorCode>(
				GeneralManagementConfigurationValidationErrorCode.ProxyAddressNotSpecified,
				"The network proxy address is not specified."
			).ToEnumerable();
		}
	}
}
