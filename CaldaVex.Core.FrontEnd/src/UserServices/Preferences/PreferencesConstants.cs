/*
 * Holds the string keys under which mobile preferences are stored and read. These cover dock,
 * desktop group, chat room, contact, last-read, favorite and alert settings, plus notification
 * preference keys kept apart by platform and version.
 */
namespace CaldaVex.Core.FrontEnd.UserServices.Preferences
{
    internal static class PreferencesConstants
    {
        /// <summary>
        /// The constant names carry a version suffix, and each version maps to its own distinct key
        /// string.
        /// </summary>
        public const string MobileDesktopGroupsV164Key = "DesktopGroups164";
        public const string MobileDockPreferencesV164Key = "mobile164";
        public const string MobileDockPreferencesV162Key = "mobile162";
        public const string MobileDockPreferencesV25Key = "mobile25";
        public const string MobileDockPreferencesV2Key = "mobile2";
        public const string MobileDockChatRoomPreferencesKey = "ChatRoomGroups";
        public const string MobileDockContactPreferencesKey = "ContactGroups";
        public const string MobileChatRoomsPreferenceKey = "ChatRooms";
        public const string MobileContactsPreferenceKey = "Contacts";
        public const string MobileLastReadTimeKey = "mobilelastreadtimestamps";
        public const string MobileFavoriteKey = "is_favourite";
        public const string MobileLedPreferenceKey = "lights_alert";
        public const string MobileVibratePreferenceKey = "vibrate_alert";

        /// <summary>
        /// Notification keys share one dotted prefix and vary by version and by platform: apple,
        /// android or generic.
        /// </summary>
        public const string MobileAppleNotificationPreferenceV25Key = "mlm.notifications.v25.apple";
        public const string MobileAppleNotificationPreferenceV210Key = "mlm.notifications.v210.apple";
        public const string MobileGenericNotificationPreferenceV27Key = "mlm.notifications.v27.generic";
        public const string MobileAppleNotificationPreferenceV31Key = "mlm.notifications.v31.apple";
        public const string MobileAndroidNotificationPreferenceV31Key = "mlm.notifications.v31.android";
        public const string MobileGenericNotificationPreferenceV31Key = "mlm.notifications.v31.generic";
    }
}
