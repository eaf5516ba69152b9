/*
 * Turns the management-side error code for a missing service certificate into its localized text.
 */
using CaldaVex.Core.ManagementTool.Model;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.FoundationApi
{
  internal sealed class FoundationApiModuleManagementErrorCodeFormatter : AbstractValidationErrorCodeFormatter<FoundationApiManagementConfigurationValidationErrorCode>
  {
    protected override string Format(FoundationApiManagementConfigurationValidationErrorCode validationErrorCode)
    {
      switch (validationErrorCode)
      {
        case FoundationApiManagementConfigurationValidationErrorCode.ServiceCertificateNotSupplied:
          return TextResources.FoundationApiManagementConfigurationValidationErrorCodeServiceCertificateNotSupplied;
      }

      // Reached by every other value of the enum, which gets null rather than an exception.
      return null;
    }
  }
}
