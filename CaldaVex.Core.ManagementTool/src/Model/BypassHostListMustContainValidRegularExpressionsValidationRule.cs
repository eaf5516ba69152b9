/*
 * Rejects proxy bypass list entries that cannot be parsed as regular expressions, adding one error
 * per failing entry. It checks the list only when the HTTP proxy is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.ManagementTool.Model
{
	internal sealed class BypassHostListMustContainValidRegularExpressionsValidationRule
		: IValidationRule<IReadOnlyGeneralManagementConfiguration, GeneralManagementConfigurationValidationErrorCode>
	{
		public IEnumerable<ValidationError<GeneralManagementConfigurationValidationErrorCode>> Validate(IReadOnlyGeneralManagementConfiguration data)
		{
			AssertionHelper.NotNull(data, nameof(data));

			// When the proxy is disabled, no entry is checked, so invalid patterns are accepted.
			if (!data.IsHttpProxyEnabled)
				return Enumerable.Empty<ValidationError<GeneralManagementConfigurationValidationErrorCode>>();

			var validationErrors = new List<ValidationError<GeneralManagementConfigurationValidationErrorCode>>();

			foreach (string proxyBypassListValue in data.ProxyBypassList)
			{
				try
				{
					// The Regex is built only to test that the pattern parses and is then
					// discarded. An invalid pattern such as "[a-" throws ArgumentException.
					var regularExpressionvalidationRule = new Regex(proxyBypassListValue);
				}
				catch (ArgumentException e)
				{
					// Each bad entry adds its own error and the loop carries on, so three invalid
					// entries give three errors.
					validationErrors.Add(
						new ValidationError<GeneralManagementConfigurationValidationErrorCode>(
							GeneralManagementConfigurationValidationErrorCode.ProxyBypassListNotValidRegularExpression,
							$"Proxy bypass list value '{proxyBypassListValue}' is invalid due to '{e.Message}'."
						)
					);
				}
			}

			return validationErrors;
		}
	}
}
