/*
 * In-memory Apple global mode for version 2.10; Group is 0, unlike its stored form.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V210
{
    public enum V210AppleGlobalNotificationMode
    {
        Group,
        LiveStream,
        Custom,
        Mentions,
        LiveStreamAndMentions
    }
}
