/*
 * Turns Foundation API module validation error codes for the port, the super user and the
 * search-channel timeout into their localized text resources.
 */
using CaldaVex.Core.Host.Data.Configuration.FoundationApi;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.FoundationApi
{
  internal sealed class FoundationApiModuleErrorCodeFormatter : AbstractValidationErrorCodeFormatter<FoundationApiValidationErrorCode>
  {
    protected override string Format(FoundationApiValidationErrorCode validationErrorCode)
    {
      switch (validationErrorCode)
      {
        case FoundationApiValidationErrorCode.ServicePortInvalid:
          return TextResources.ApiValidationErrorCodeServicePortInvalid;

        case FoundationApiValidationErrorCode.SuperUserNotSupplied:
          return TextResources.ApiValidationErrorCodeSuperUserNotSupplied;

        case FoundationApiValidationErrorCode.SearchChannelsTimeoutInvalid:
          return TextResources.ApiValidationErrorCodeSearchChannelsTimeoutInvalid;
      }

      // Any code without a case ends here, and null marks that this formatter has no text for it.
      return null;
    }
  }
}
