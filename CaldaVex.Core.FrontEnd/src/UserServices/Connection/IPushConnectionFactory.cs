/*
 * Creates a push connection for a given device push token.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    public interface IPushConnectionFactory
    {
        IPushConnection CreatePushConnection(IDevicePushToken devicePushToken);
    }
}
