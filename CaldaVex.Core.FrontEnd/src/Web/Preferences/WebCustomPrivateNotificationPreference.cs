/*
 * Holds one private chat's custom notification setting: an enable flag and separate private option
 * flags for toast and sound notifications, all fixed in the constructor. The private option flags
 * offer alerts and all messages; unlike the group options they have no mentions flag.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences {

    public sealed class WebCustomPrivateNotificationPreference : IWebCustomNotificationPreference {

        /// <summary>
        /// No argument is validated here, so chatId is stored as given, even when null or empty.
        /// </summary>
        public WebCustomPrivateNotificationPreference(string chatId, bool isEnabled, WebCustomPrivateNotificationOptions toastNotificationOptions, WebCustomPrivateNotificationOptions soundNotificationOptions) {
            IsEnabled = isEnabled;
            ChatId = chatId;
            ToastNotificationOptions = toastNotificationOptions;
            SoundNotificationOptions = soundNotificationOptions;
        }

        public bool IsEnabled { get; }

        public string ChatId { get; }

        public WebCustomPrivateNotificationOptions ToastNotificationOptions { get; }

        public WebCustomPrivateNotificationOptions SoundNotificationOptions { get; }

        public override string ToString() {
            return $"[WebCustomPrivateNotificationPreference IsEnabled='{IsEnabled}' ChatId='{ChatId}' ToastNotificationOptions='{ToastNotificationOptions}' SoundNotificationOptions='{SoundNotificationOptions}']";
        }
    }
}
