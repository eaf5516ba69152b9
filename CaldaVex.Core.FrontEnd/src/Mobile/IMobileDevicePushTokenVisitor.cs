/*
 * Visitor over the three push token kinds (Android, Apple and generic) that returns a
 * caller-chosen value. Because of out T it is covariant in that result type.
 */
using CaldaVex.Core.FrontEnd.Mobile.Device;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Device;

namespace CaldaVex.Core.FrontEnd.Mobile
{
    public interface IMobileDevicePushTokenVisitor<out T>
    {
        T Visit(AndroidDevicePushToken androidDevicePushToken);
        T Visit(AppleDevicePushToken appleDevicePushToken);
        T Visit(GenericDevicePushToken genericDevicePushToken);
    }
}
