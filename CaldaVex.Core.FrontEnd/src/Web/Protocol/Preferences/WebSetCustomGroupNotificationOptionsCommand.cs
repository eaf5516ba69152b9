/*
 * Immutable command asking to set a group chat's custom notification options: its enabled flag and
 * group-specific toast and sound options. It mirrors the group update type but checks the chat id
 * itself rather than through a base class.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using Common.Runtime;
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebSetCustomGroupNotificationOptionsCommand : ISetNotificationPreferenceCommand
    {
        public WebSetCustomGroupNotificationOptionsCommand(string chatId, bool isEnabled,
            WebCustomGroupNotificationOptions toastNotificationOptions, WebCustomGroupNotificationOptions soundNotificationOptions)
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

        public WebCustomGroupNotificationOptions ToastNotificationOptions { get; }

        public WebCustomGroupNotificationOptions SoundNotificationOptions { get; }

        public override string ToString()
        {
            // A null option formats as empty text between the quotes.
            return string.Format("[Web Set Custom Group Notification Options Command: Chat Id='{0}' Is Enabled='{1}' Toast Notification Options='{2}' Sound Notification Options='{3}']", ChatId, IsEnabled, ToastNotificationOptions, SoundNotificationOptions);
        }
    }
}
