/*
 * In-memory per-chat generic mode for version 3.1, numbered from zero.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    public enum V31GenericCustomNotificationMode
    {
        None,
        All,
        Alert,
        Mentions,
        AlertsAndMentions
    }
}
