/*
 * Shared base for per-chat notification preference updates. It checks and stores the chat id and
 * enabled flag, and the group and private subclasses add their own toast and sound options.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using Common.Runtime;
    using UserServices.Protocol.Model.Preferences;

    public abstract class AbstractWebCustomNotificationPreferencesUpdate : INotificationPreferencesUpdate
    {
        protected AbstractWebCustomNotificationPreferencesUpdate(string chatId, bool isEnabled)
        {
            // Rejects a null or empty chat id, so every update names a chat.
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            ChatId = chatId;
            IsEnabled = isEnabled;
        }

        public string ChatId { get; }

        public bool IsEnabled { get; }

        public override string ToString()
        {
            return string.Format("[Web Custom Notification Preferences Update: Chat Id='{0}' Is Enabled='{1}']", ChatId, IsEnabled);
        }
    }
}
