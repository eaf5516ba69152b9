using System.Collections.Generic;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences
{
    /// <summary>
    /// Represents the notification preferences of a client (global and per-chat settings).
    /// </summary>
    public sealed class GenericNotificationPreferences : INotificationPreferences
    {
        /// <summary>
        /// Gets or sets a value indicating the global notification preference.
        /// </summary>
        public GenericGlobalNotificationMode GlobalNotificationMode { get; set; }

        /// <summary>
        /// Gets or sets a value enumerating the client-specific notification preferences (per-chat settings).
        /// </summary>
        public IEnumerable<GenericChatSpecificNotificationPreference> ChatSpecificNotificationPreferences { get; set; }
    }
}
