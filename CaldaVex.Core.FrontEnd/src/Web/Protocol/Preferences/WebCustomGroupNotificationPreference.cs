/*
 * Settable per-chat notification preference for a group chat, with separate toast and sound
 * options. Unlike the update and command types, nothing here checks the chat id.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    public sealed class WebCustomGroupNotificationPreference : IWebCustomNotificationPreference
    {
        public bool IsEnabled { get; set; }

        public string ChatId { get; set; }

        public WebCustomGroupNotificationOptions ToastNotificationOptions { get; set; }

        public WebCustomGroupNotificationOptions SoundNotificationOptions { get; set; }
    }
}
