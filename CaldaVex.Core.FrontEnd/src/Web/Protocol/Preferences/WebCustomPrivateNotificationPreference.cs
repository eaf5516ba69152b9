/*
 * Settable per-chat notification preference for a private chat, with separate toast and sound
 * options. Unlike the update and command types, nothing here checks the chat id.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    public sealed class WebCustomPrivateNotificationPreference : IWebCustomNotificationPreference
    {
        public bool IsEnabled { get; set; }

        public string ChatId { get; set; }

        public WebCustomPrivateNotificationOptions ToastNotificationOptions { get; set; }

        public WebCustomPrivateNotificationOptions SoundNotificationOptions { get; set; }
    }
}
