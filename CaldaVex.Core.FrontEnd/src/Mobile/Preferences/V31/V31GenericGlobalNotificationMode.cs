/*
 * In-memory generic global mode for version 3.1; All is 0 here.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    public enum V31GenericGlobalNotificationMode
    {
        All,
        LiveStream,
        Custom,
        Mentions,
        LiveStreamAndMentions
    }
}
