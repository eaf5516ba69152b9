/*
 * Immutable update carrying the global toast and sound notification options. Unlike the per-chat
 * updates, it has no chat id and does not derive from the custom update base.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebGlobalNotificationPreferencesUpdate : INotificationPreferencesUpdate
    {
        /// <summary>
        /// Neither option is checked for null here. A null one prints as empty text in ToString.
        /// </summary>
        public WebGlobalNotificationPreferencesUpdate(WebGlobalNotificationOptions globalToastNotificationOptions,
            WebGlobalNotificationOptions globalSoundNotificationOptions)
        {
            GlobalToastNotificationOptions = globalToastNotificationOptions;
            GlobalSoundNotificationOptions = globalSoundNotificationOptions;
        }

        public WebGlobalNotificationOptions GlobalToastNotificationOptions { get; }

        public WebGlobalNotificationOptions GlobalSoundNotificationOptions { get; }

        public override string ToString()
        {
            return string.Format("[Web Global Notification Preferences Update: Global Toast Notification Options='{0}' Global Sound Notification Options='{1}']", GlobalToastNotificationOptions, GlobalSoundNotificationOptions);
        }
    }
}
