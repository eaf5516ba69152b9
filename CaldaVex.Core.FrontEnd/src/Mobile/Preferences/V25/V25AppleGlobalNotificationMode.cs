/*
 * In-memory Apple global mode for version 2.5; Group is 0 here.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    public enum V25AppleGlobalNotificationMode
    {
        Group,
        LiveStream,
        Custom
    }
}
