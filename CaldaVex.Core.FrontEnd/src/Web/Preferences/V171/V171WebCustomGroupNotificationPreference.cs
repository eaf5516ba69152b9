/*
 * Holds one chat's custom notification setting in immutable form: the chat id, an enabled flag,
 * and separate toast and sound option flags, both using the group option type.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171 {
    public sealed class V171WebCustomGroupNotificationPreference : IV171WebCustomNotificationPreference {
        public V171WebCustomGroupNotificationPreference(string chatId, bool isEnabled, V171WebCustomGroupNotificationOptions toastNotificationOptions, V171WebCustomGroupNotificationOptions soundNotificationOptions) {
            this.IsEnabled = isEnabled;
            this.ChatId = chatId;
            this.ToastNotificationOptions = toastNotificationOptions;
            this.SoundNotificationOptions = soundNotificationOptions;
        }

        /// <summary>
        /// No constructor argument is checked, so ChatId keeps whatever value the caller passed,
        /// null included.
        /// </summary>
        public bool IsEnabled { get; }

        public string ChatId { get; }

        public V171WebCustomGroupNotificationOptions ToastNotificationOptions { get; }

        public V171WebCustomGroupNotificationOptions SoundNotificationOptions { get; }
    }
}
