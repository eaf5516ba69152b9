/*
 * Holds one set of notification preferences, made of a global mode plus per-chat preferences. It
 * is the package type that the preferences loader and saver work with.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences
{
    /// <summary>
    /// Represents a set of client notification preferences.
    /// </summary>
    public sealed class GenericNotificationPreferencesPackage
    {
        public GenericNotificationPreferencesPackage(GenericGlobalNotificationMode globalNotificationMode,
            IEnumerable<GenericChatSpecificNotificationPreference> chatPreferences)
        {
            // The sequence reference is kept as passed. A lazy or mutable source is enumerated
            // afresh each time ChatPreferences is read.
            ChatPreferences = chatPreferences;
            GlobalNotificationMode = globalNotificationMode;
        }

        public GenericGlobalNotificationMode GlobalNotificationMode { get; }

        public IEnumerable<GenericChatSpecificNotificationPreference> ChatPreferences { get; }
    }
}
