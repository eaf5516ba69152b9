/*
 * Holds one group chat's custom notification setting: an enable flag and separate group option
 * flags for toast and sound notifications, all fixed in the constructor.
 * WebNotificationPreferencesDelta reads these values and converts the option flags into protocol
 * updates when it flushes.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences {

    public sealed class WebCustomGroupNotificationPreference : IWebCustomNotificationPreference {

        /// <summary>
        /// No argument is validated here, so chatId is stored as given, even when null or empty.
        /// </summary>
        public WebCustomGroupNotificationPreference(string chatId, bool isEnabled, WebCustomGroupNotificationOptions toastNotificationOptions, WebCustomGroupNotificationOptions soundNotificationOptions) {
            IsEnabled = isEnabled;
            ChatId = chatId;
            ToastNotificationOptions = toastNotificationOptions;
            SoundNotificationOptions = soundNotificationOptions;
        }

        public bool IsEnabled { get; }

        public string ChatId { get; }

        public WebCustomGroupNotificationOptions ToastNotificationOptions { get; }

        public WebCustomGroupNotificationOptions SoundNotificationOptions { get; }

        public override string ToString() {
            return $"[WebCustomGroupNotificationPreference IsEnabled='{IsEnabled}' ChatId='{ChatId}' ToastNotificationOptions='{ToastNotificationOptions}' SoundNotificationOptions='{SoundNotificationOptions}']";
        }
    }
}
