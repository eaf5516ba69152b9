/*
 * Lists the validation errors for ICE server entries used in call routing.
 */
namespace CaldaVex.Core.Host.Data.Configuration.Media
{
	public enum CallRoutingValidationErrorCode
	{
		IceServerAddressNotSpecified,
		IceServerAddressNotValid,
		IceServerUserNameNotValid,
		IceServerPasswordNotValid
	}
}
