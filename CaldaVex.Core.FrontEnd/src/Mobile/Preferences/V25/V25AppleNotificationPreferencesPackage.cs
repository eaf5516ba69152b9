using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// DTO object for storing preferences for Apple notifications
    /// </summary>
    public sealed class V25AppleNotificationPreferencesPackage
    {
        /// <summary>
        /// The sequence is stored as given; a lazy sequence is evaluated each time ChatPreferences
        /// is read.
        /// </summary>
        public V25AppleNotificationPreferencesPackage(V25AppleGlobalNotificationMode globalNotificationMode,
            IEnumerable<V25AppleChatSpecificNotificationPreference> chatPreferences)
        {
            ChatPreferences = chatPreferences;
            GlobalNotificationMode = globalNotificationMode;
        }

        /// <summary>
        /// Gets the apple global notification mode.
        /// </summary>
        public V25AppleGlobalNotificationMode GlobalNotificationMode { get; }

        /// <summary>
        /// Gets the chat preferences.
        /// </summary>
        public IEnumerable<V25AppleChatSpecificNotificationPreference> ChatPreferences { get; }
    }
}
