/*
 * Protocol per-chat mode. Its order differs from the stored forms, so None is 2 here but 0 there.
 */
namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    public enum GenericCustomNotificationMode
    {
        All,
        Alerts,
        None,
        MyMentions,
        AlertsAndMyMentions
    }
}
