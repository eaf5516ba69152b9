/*
 * In-memory per-chat Apple mode for version 2.5, numbered from zero.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    public enum V25AppleCustomNotificationMode
    {
        None,
        All,
        Alert
    }
}
