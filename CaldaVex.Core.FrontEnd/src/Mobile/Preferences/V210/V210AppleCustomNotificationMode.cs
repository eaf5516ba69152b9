/*
 * In-memory per-chat Apple mode for version 2.10, numbered from zero.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V210
{
    public enum V210AppleCustomNotificationMode
    {
        None,
        All,
        Alert,
        Mentions,
        AlertsAndMentions
    }
}
