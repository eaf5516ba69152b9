using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    /// <summary>
    /// Preference setting a user can set related to notifications
    /// related to their account.
    /// </summary>
    public sealed class V31GenericNotificationPreferencesPackage
    {
        /// <summary>
        /// Creates a package.
        /// </summary>
        /// <param name="globalNotificationMode">The global notification mode.</param>
        /// <param name="chatPreferences">Chat specific notification preferences.</param>
        public V31GenericNotificationPreferencesPackage(V31GenericGlobalNotificationMode globalNotificationMode, IEnumerable<V31GenericChatSpecificNotificationPreference> chatPreferences)
        {
            // The sequence is stored as given and not copied, so a lazy Select is re-evaluated,
            // and its mapping re-run, each time ChatPreferences is enumerated.
            ChatPreferences = chatPreferences;
            GlobalNotificationMode = globalNotificationMode;
        }

        /// <summary>
        /// Gets the global notification mode.
        /// </summary>
        public V31GenericGlobalNotificationMode GlobalNotificationMode { get; }

        /// <summary>
        /// Gets the chat specific notification preferences.
        /// </summary>
        public IEnumerable<V31GenericChatSpecificNotificationPreference> ChatPreferences { get; }
    }
}
