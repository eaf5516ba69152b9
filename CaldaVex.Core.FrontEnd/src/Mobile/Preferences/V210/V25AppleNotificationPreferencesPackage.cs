/*
 * Immutable v2.10 Apple notification preferences model: the reader produces it, the writer
 * consumes it and the upgrader builds it from v2.5 data. It holds a global mode plus per-chat
 * custom modes keyed by chat id.
 */
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V210
{
    public sealed class V210AppleChatSpecificNotificationPreference
    {
        public string Id { get; }

        public V210AppleCustomNotificationMode CustomNotificationMode { get; }

        public V210AppleChatSpecificNotificationPreference(string id, V210AppleCustomNotificationMode customNotificationMode)
        {
            Id = id;
            CustomNotificationMode = customNotificationMode;
        }
    }

    public sealed class V210AppleNotificationPreferencesPackage
    {
        public V210AppleGlobalNotificationMode GlobalNotificationMode { get; }

        /// <summary>
        /// The sequence is stored as given, not copied, so a lazy sequence such as a Select runs
        /// again on each enumeration.
        /// </summary>
        public IEnumerable<V210AppleChatSpecificNotificationPreference> ChatPreferences { get; }

        public V210AppleNotificationPreferencesPackage(V210AppleGlobalNotificationMode globalNotificationMode, IEnumerable<V210AppleChatSpecificNotificationPreference> chatPreferences)
        {
            ChatPreferences = chatPreferences;
            GlobalNotificationMode = globalNotificationMode;
        }
    }
}
