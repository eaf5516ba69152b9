/*
 * Repository form of a per-chat custom notification preference: the chat id and an enabled flag.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171
{
    public interface IV171WebCustomNotificationPreferenceDso
    {
        bool IsEnabled { get; }
        string ChatId { get; }
    }
}
