/*
 * Turns a general management validation error code into its message text from the application's
 * text resources; both codes handled here concern the HTTP proxy settings that the proxy page
 * edits.
 */
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
    /// <summary>
    /// Represents the validation error code formatter for the <see cref="GeneralManagementConfigurationValidationErrorCode"/> error code.
    /// </summary>
    internal sealed class GeneralManagementErrorCodeFormatter : AbstractValidationErrorCodeFormatter<GeneralManagementConfigurationValidationErrorCode>
    {
        protected override string Format(GeneralManagementConfigurationValidationErrorCode validationErrorCode)
        {
            switch (validationErrorCode)
            {
                // The proxy page maps this code to its ProxyBypassList field and the next one to
                // ProxyAddress, so these messages appear against those inputs.
                case GeneralManagementConfigurationValidationErrorCode.ProxyBypassListNotValidRegularExpression:
                    return TextResources.GeneralManagementConfigurationValidationErrorCodeProxyBypassListNotValidRegularExpression;
                case GeneralManagementConfigurationValidationErrorCode.ProxyAddressNotSpecified:
                    return TextResources.GeneralManagementConfigurationValidationErrorCodeProxyAddressNotSpecified;
                // Codes without a case give null rather than an exception.
                default:
                    return null;
            }
        }
    }
}
