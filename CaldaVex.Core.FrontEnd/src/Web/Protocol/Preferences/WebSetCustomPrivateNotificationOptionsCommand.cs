/*
 * Immutable command asking to set a private chat's custom notification options: its enabled flag
 * and private-chat toast and sound options. It mirrors the private update type but checks the chat
 * id itself rather than through a base class.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using Common.Runtime;
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebSetCustomPrivateNotificationOptionsCommand : ISetNotificationPreferenceCommand
    {
        public WebSetCustomPrivateNotificationOptionsCommand(string chatId, bool isEnabled,
            WebCustomPrivateNotificationOptions toastNotificationOptions, WebCustomPrivateNotificationOptions soundNotificationOptions)
        {
            // Only the chat id is checked, and it must be neither null nor empty. The two option
            // objects are stored as given, even if null.
            AssertionHelper.NotNullOrEmpty(chatId, "chatId");

            ChatId = chatId;
            IsEnabled = isEnabled;
            ToastNotificationOptions = toastNotificationOptions;
            SoundNotificationOptions = soundNotificationOptions;
        }

        public string ChatId { get; }

        public bool IsEnabled { get; }

        public WebCustomPrivateNotificationOptions ToastNotificationOptions { get; }

        public WebCustomPrivateNotificationOptions SoundNotificationOptions { get; }

        public override string ToString()
        {
            // Four Format calls are concatenated, and each option prints through its own ToString.
            // A null option formats as empty text between the quotes.
            return string.Format("[Web Set Custom Private Notification Options Command: Chat Id='{0}' ", ChatId) +
                string.Format("Is Enabled='{0}' ", IsEnabled) +
                string.Format("Toast Notification Options='{0}' ", ToastNotificationOptions) +
                string.Format("Sound Notification Options='{0}']", SoundNotificationOptions);
        }
    }
}
