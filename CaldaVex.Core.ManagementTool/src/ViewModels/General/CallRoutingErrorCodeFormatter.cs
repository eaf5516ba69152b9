/*
 * Maps the four ICE server call-routing validation error codes to their localized texts: missing
 * address, invalid address, invalid password and invalid user name.
 */
using CaldaVex.Core.Host.Data.Configuration.Media;
using CaldaVex.Core.ManagementTool.Properties;
using CaldaVex.Core.ManagementTool.ViewModels.Validation;

namespace CaldaVex.Core.ManagementTool.ViewModels.General
{
  internal sealed class CallRoutingErrorCodeFormatter : AbstractValidationErrorCodeFormatter<CallRoutingValidationErrorCode>
  {
    protected override string Format(CallRoutingValidationErrorCode validationErrorCode)
    {
      switch (validationErrorCode)
      {
        case CallRoutingValidationErrorCode.IceServerAddressNotSpecified:
          return TextResources.CallRoutingValidationErrorCodeIceServerAddressNotSpecified;

        case CallRoutingValidationErrorCode.IceServerAddressNotValid:
          return TextResources.CallRoutingValidationErrorCodeIceServerAddressNotValid;

        case CallRoutingValidationErrorCode.IceServerPasswordNotValid:
          return TextResources.CallRoutingValidationErrorCodeIceServerPasswordNotValid;

        case CallRoutingValidationErrorCode.IceServerUserNameNotValid:
          return TextResources.CallRoutingValidationErrorCodeIceServerUserNameNotValid;
      }

      // Any other code returns null, meaning no text is supplied here.
      return null;
    }
  }
}
