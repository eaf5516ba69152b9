using CaldaVex.Core.FrontEnd.UserServices.Connection;

namespace CaldaVex.Core.FrontEnd.Web
{
    /// <summary>
    /// Customizable options used by web session push notification services.
    /// </summary>
    public sealed class WebPushNotificationOptions : IPushNotificationOptions
    {
    }
}
