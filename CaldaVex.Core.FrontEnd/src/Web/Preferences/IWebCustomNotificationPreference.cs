/*
 * A custom notification preference for one chat: the chat's id and whether the preference is on.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    public interface IWebCustomNotificationPreference
    {
        bool IsEnabled { get; }
        string ChatId { get; }
    }
}
