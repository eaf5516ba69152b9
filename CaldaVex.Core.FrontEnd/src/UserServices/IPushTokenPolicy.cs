/*
 * Validates a protocol push token and converts it to the UserServices IDevicePushToken of the same
 * name.
 */
namespace CaldaVex.Core.FrontEnd.UserServices
{
    public interface IPushTokenPolicy
    {
        bool IsValidPushToken(Protocol.Model.Device.IDevicePushToken devicePushToken);
        IDevicePushToken GetPushToken(Protocol.Model.Device.IDevicePushToken devicePushToken);
    }
}
