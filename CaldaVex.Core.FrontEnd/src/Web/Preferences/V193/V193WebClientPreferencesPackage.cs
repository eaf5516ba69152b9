/*
 * Holds one web client's display and notification preferences as an immutable object. The
 * constructor copies seventeen values into get-only properties, and nothing changes them
 * afterwards. No validation or defaulting happens, so every value is kept exactly as passed,
 * including enum values outside their declared members.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V193
{
    public sealed class V193WebClientPreferencesPackage
    {
        /// <summary>
        /// Ten of these parameters are plain bools, and their order differs from the alphabetical
        /// order of the properties below. A positional call that swaps two of them still compiles,
        /// while named arguments keep each value on its intended property.
        /// </summary>
        public V193WebClientPreferencesPackage(V193MessageLayoutType messageLayoutType,
                                              V193MarkingAsReadMode markingAsReadMode,
                                              V193ConversationsOrderingMode conversationsOrderingMode,
                                              bool disableTitlebarNotifications,
                                              bool hideOfflineContacts,
                                              bool hideDayBreakHeaders,
                                              V193MessageDisplayMode messageDisplayMode,
                                              V193UnreadConversationsGroupingMode unreadConversationsGroupingMode,
                                              bool hideDockProfilePictures,
                                              V193ContactsOrderingMode contactsOrderingMode,
                                              bool playSoundNotificationsWhenFocused,
                                              bool playSoundNotificationsWhenSendingMessage,
                                              bool hideMessageSeparators,
                                              bool hideUserColors,
                                              bool enableUnreadMessageReminder,
                                              V193AlertMessageDisplayMode alertMessageDisplayMode,
                                              bool hideEmojisFromEmoticons)
        {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadMode = markingAsReadMode;
            ConversationsOrderingMode = conversationsOrderingMode;
            DisableTitlebarNotifications = disableTitlebarNotifications;
            HideOfflineContacts = hideOfflineContacts;
            HideDayBreakHeaders = hideDayBreakHeaders;
            // The messageDisplayMode argument is stored under MessageWhitespaceMode, because the
            // class has no property named MessageDisplayMode.
            MessageWhitespaceMode = messageDisplayMode;
            UnreadConversationsGroupingMode = unreadConversationsGroupingMode;
            HideDockProfilePictures = hideDockProfilePictures;
            ContactsOrderingMode = contactsOrderingMode;
            PlaySoundNotificationsWhenFocused = playSoundNotificationsWhenFocused;
            PlaySoundNotificationsWhenSendingMessage = playSoundNotificationsWhenSendingMessage;
            HideMessageSeparators = hideMessageSeparators;
            HideUserColors = hideUserColors;
            EnableUnreadMessageReminder = enableUnreadMessageReminder;
            AlertMessageDisplayMode = alertMessageDisplayMode;
            HideEmojisFromEmoticons = hideEmojisFromEmoticons;
        }

        /// <summary>
        /// Each property is get-only and set once in the constructor, so no holder of a package can
        /// alter it. Changing any one preference means building a new package with all seventeen
        /// values.
        /// </summary>
        public V193AlertMessageDisplayMode AlertMessageDisplayMode { get; }

        public V193ContactsOrderingMode ContactsOrderingMode { get; }

        public V193ConversationsOrderingMode ConversationsOrderingMode { get; }

        public bool DisableTitlebarNotifications { get; }

        public bool EnableUnreadMessageReminder { get; }

        public bool HideDayBreakHeaders { get; }

        public bool HideDockProfilePictures { get; }

        public bool HideEmojisFromEmoticons { get; }

        public bool HideMessageSeparators { get; }

        public bool HideOfflineContacts { get; }

        public bool HideUserColors { get; }

        public V193MarkingAsReadMode MarkingAsReadMode { get; }

        public V193MessageLayoutType MessageLayoutType { get; }

        /// <summary>
        /// Its enum type, not its name, matches the setting it holds: the value passed as
        /// messageDisplayMode.
        /// </summary>
        public V193MessageDisplayMode MessageWhitespaceMode { get; }

        public bool PlaySoundNotificationsWhenFocused { get; }

        public bool PlaySoundNotificationsWhenSendingMessage { get; }

        /// <summary>
        /// Each property matches exactly one constructor parameter. Adding a preference therefore
        /// needs a new parameter, an assignment and a property together.
        /// </summary>
        public V193UnreadConversationsGroupingMode UnreadConversationsGroupingMode { get; }
    }
}
