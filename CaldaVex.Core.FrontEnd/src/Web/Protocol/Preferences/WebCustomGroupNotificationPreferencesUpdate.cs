/*
 * Immutable update announcing a group chat's custom notification preference. It carries
 * group-specific toast and sound options on top of the chat id and enabled flag held by the base
 * class.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    public sealed class WebCustomGroupNotificationPreferencesUpdate : AbstractWebCustomNotificationPreferencesUpdate
    {
        public WebCustomGroupNotificationPreferencesUpdate(string chatId, bool isEnabled,
            WebCustomGroupNotificationOptions toastNotificationOptions, WebCustomGroupNotificationOptions soundNotificationOptions)
            : base(chatId, isEnabled)
        {
            ToastNotificationOptions = toastNotificationOptions;
            SoundNotificationOptions = soundNotificationOptions;
        }

        public WebCustomGroupNotificationOptions ToastNotificationOptions { get; }

        public WebCustomGroupNotificationOptions SoundNotificationOptions { get; }

        public override string ToString()
        {
            // Four Format calls are concatenated, and each option prints through its own ToString.
            // A null option formats as empty text between the quotes.
            return string.Format("[Web Custom Group Notification Preferences Update: Chat Id='{0}' ", ChatId) +
                string.Format("Is Enabled='{0}' ", IsEnabled) +
                string.Format("Global Toast Notification Options='{0}' ", ToastNotificationOptions) +
                string.Format("Global Sound Notification Options='{0}']", SoundNotificationOptions);
        }
    }
}
