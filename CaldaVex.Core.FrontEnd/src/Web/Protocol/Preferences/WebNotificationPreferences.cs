/*
 * Settable snapshot of all notification preferences: global toast and sound options, plus a
 * sequence of per-chat custom preferences that may mix group and private entries through their
 * shared interface.
 */
namespace CaldaVex.Core.FrontEnd.Web.Protocol.Preferences
{
    using System.Collections.Generic;
    using UserServices.Protocol.Model.Preferences;

    public sealed class WebNotificationPreferences : INotificationPreferences
    {
        public WebGlobalNotificationOptions GlobalToastNotificationOptions { get; set; }

        public WebGlobalNotificationOptions GlobalSoundNotificationOptions { get; set; }

        /// <summary>
        /// Nothing sets a default, so this sequence is null until assigned.
        /// </summary>
        public IEnumerable<IWebCustomNotificationPreference> CustomNotificationPreferences { get; set; }
    }
}
