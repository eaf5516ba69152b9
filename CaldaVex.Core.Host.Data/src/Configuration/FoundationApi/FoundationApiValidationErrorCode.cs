/*
 * Lists the validation errors for FoundationApi settings: port, super user and timeout.
 */
namespace CaldaVex.Core.Host.Data.Configuration.FoundationApi
{
	public enum FoundationApiValidationErrorCode
	{
		ServicePortInvalid,
		SuperUserNotSupplied,
		SearchChannelsTimeoutInvalid
	}
}
