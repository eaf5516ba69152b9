/*
 * In-memory generic global mode for version 2.7; Group is 0 here.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
    public enum V27GenericGlobalNotificationMode
    {
        Group,
        LiveStream,
        Custom
    }
}
