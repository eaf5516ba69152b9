/*
 * Immutable command asking to set the global toast and sound notification options. It has no chat
 * id and no argument checks, unlike the per-chat commands.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebSetGlobalNotificationOptionsCommand : ISetNotificationPreferenceCommand
    {
        /// <summary>
        /// Both options are stored as given. A null one prints as empty text in ToString.
        /// </summary>
        public WebSetGlobalNotificationOptionsCommand(WebGlobalNotificationOptions globalToastNotificationOptions, WebGlobalNotificationOptions globalSoundNotificationOptions)
        {
            GlobalToastNotificationOptions = globalToastNotificationOptions;
            GlobalSoundNotificationOptions = globalSoundNotificationOptions;
        }

        public WebGlobalNotificationOptions GlobalToastNotificationOptions { get; }

        public WebGlobalNotificationOptions GlobalSoundNotificationOptions { get; }

        public override string ToString()
        {
            return string.Format("[Web Set Global Notification Options Command: Global Toast Notification Options='{0}' Global Sound Notification Options='{1}']", GlobalToastNotificationOptions, GlobalSoundNotificationOptions);
        }
    }
}
