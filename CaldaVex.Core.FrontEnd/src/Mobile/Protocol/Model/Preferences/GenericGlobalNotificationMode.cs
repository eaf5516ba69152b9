/*
 * Protocol global mode. MyMentions is pinned to 4, skipping 3, and LiveStreamAndMyMentions follows
 * as 5.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    public enum GenericGlobalNotificationMode
    {
        All,
        LiveStream,
        Custom,
        MyMentions = 4,
        LiveStreamAndMyMentions
    }
}
