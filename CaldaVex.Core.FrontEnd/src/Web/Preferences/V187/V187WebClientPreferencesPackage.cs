/*
 * Immutable holder for one set of web client preferences: the constructor copies its eleven
 * arguments into get-only properties, and nothing changes them afterwards.
 * V187WebClientPreferencesPackageUpgrader builds it from a V186 package.
 */
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V187 {

    public sealed class V187WebClientPreferencesPackage {

        /// <summary>
        /// Arguments are stored as given, with no validation, so enum values outside their declared
        /// members pass through unchanged. The order is positional and several bool parameters sit
        /// side by side, so swapping two of them still compiles.
        /// </summary>
        public V187WebClientPreferencesPackage(V187MessageLayoutType messageLayoutType, V187MarkingAsReadModeType markingAsReadModeType, V187ConversationsOrderingMode conversationsOrderingMode,  bool titlebarNotificationsEnabled, bool hideOfflineContacts, bool showDayBreakHeaders, V187MessageDisplayMode messageDisplayMode, bool showUnreadConversationsAtTopOfDock, bool showDockProfilePictures, V187ContactsOrderingMode contactsOrderingMode, bool playSoundNotificationsWhenFocused) {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            ConversationsOrderingMode = conversationsOrderingMode;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
            ShowDayBreakHeaders = showDayBreakHeaders;
            // The messageDisplayMode parameter is stored in the property named
            // MessageWhitespaceMode; both have the type V187MessageDisplayMode.
            MessageWhitespaceMode = messageDisplayMode;
            ShowUnreadConversationsAtTopOfDock = showUnreadConversationsAtTopOfDock;
            ShowDockProfilePictures = showDockProfilePictures;
            ContactsOrderingMode = contactsOrderingMode;
            PlaySoundNotificationsWhenFocused = playSoundNotificationsWhenFocused;
        }
        
        public V187MessageLayoutType MessageLayoutType { get; }
        public V187MarkingAsReadModeType MarkingAsReadModeType { get; }
        public V187ConversationsOrderingMode ConversationsOrderingMode { get; }
        public bool TitlebarNotificationsEnabled { get; } 
        public bool HideOfflineContacts { get; }
        public bool ShowDayBreakHeaders { get; }
        public V187MessageDisplayMode MessageWhitespaceMode { get; }
        public bool ShowUnreadConversationsAtTopOfDock { get; }
        public bool ShowDockProfilePictures { get; }
        public V187ContactsOrderingMode ContactsOrderingMode { get; }

        /// <summary>
        /// The V186 upgrader fills this from a constant false instead of from the previous package.
        /// </summary>
        public bool PlaySoundNotificationsWhenFocused { get; }
    }

}
