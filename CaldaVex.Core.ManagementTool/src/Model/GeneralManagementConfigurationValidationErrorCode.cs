/*
 * Validation error codes for proxy settings in the general configuration.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal enum GeneralManagementConfigurationValidationErrorCode
	{
		ProxyBypassListNotValidRegularExpression,

		ProxyAddressNotSpecified
	}
}
