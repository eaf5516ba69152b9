/*
 * Validation error codes for the Foundation API management configuration.
 */
namespace CaldaVex.Core.ManagementTool.Model
{
	internal enum FoundationApiManagementConfigurationValidationErrorCode
	{
		ServiceCertificateNotSupplied
	}
}
