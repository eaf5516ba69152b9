/*
 * In-memory per-chat generic mode for version 2.7, numbered from zero.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
    public enum V27GenericCustomNotificationMode
    {
        None,
        All,
        Alert
    }
}
