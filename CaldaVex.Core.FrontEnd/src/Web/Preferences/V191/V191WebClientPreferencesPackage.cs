/*
 * Holds one complete set of web client preferences in the V191 shape as an immutable object: the
 * constructor takes all twelve values, and each is exposed through a get-only property. The V191
 * upgrader builds it from a V187 package and fills PlaySoundNotificationsWhenSendingMessage, the
 * one value it cannot copy, with a default.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V191
{
    public sealed class V191WebClientPreferencesPackage
    {
        /// <summary>
        /// No value is validated, so enum arguments outside their named members are stored as
        /// given, and callers such as the upgrader map them first. Parameters are positional and
        /// seven are bool, so call sites must keep this order.
        /// </summary>
        public V191WebClientPreferencesPackage(V191MessageLayoutType messageLayoutType,
                                               V191MarkingAsReadModeType markingAsReadModeType,
                                               V191ConversationsOrderingMode conversationsOrderingMode,
                                               bool titlebarNotificationsEnabled,
                                               bool hideOfflineContacts,
                                               bool showDayBreakHeaders,
                                               V191MessageDisplayMode messageDisplayMode,
                                               bool showUnreadConversationsAtTopOfDock,
                                               bool showDockProfilePictures,
                                               V191ContactsOrderingMode contactsOrderingMode,
                                               bool playSoundNotificationsWhenFocused,
                                               bool playSoundNotificationsWhenSendingMessage)
        {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            ConversationsOrderingMode = conversationsOrderingMode;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
            ShowDayBreakHeaders = showDayBreakHeaders;
            // The messageDisplayMode argument is stored in MessageWhitespaceMode; the upgrader
            // produces it from the V187 package's MessageWhitespaceMode.
            MessageWhitespaceMode = messageDisplayMode;
            ShowUnreadConversationsAtTopOfDock = showUnreadConversationsAtTopOfDock;
            ShowDockProfilePictures = showDockProfilePictures;
            ContactsOrderingMode = contactsOrderingMode;
            PlaySoundNotificationsWhenFocused = playSoundNotificationsWhenFocused;
            PlaySoundNotificationsWhenSendingMessage = playSoundNotificationsWhenSendingMessage;
        }

        /// <summary>
        /// Get-only auto properties can be assigned only in the constructor, so a package never
        /// changes after it is created.
        /// </summary>
        public V191MessageLayoutType MessageLayoutType
        {
            get;
        }

        public V191MarkingAsReadModeType MarkingAsReadModeType
        {
            get;
        }

        public V191ConversationsOrderingMode ConversationsOrderingMode
        {
            get;
        }

        public bool TitlebarNotificationsEnabled
        {
            get;
        }

        public bool HideOfflineContacts
        {
            get;
        }

        public bool ShowDayBreakHeaders
        {
            get;
        }

        public V191MessageDisplayMode MessageWhitespaceMode
        {
            get;
        }

        public bool ShowUnreadConversationsAtTopOfDock
        {
            get;
        }

        public bool ShowDockProfilePictures
        {
            get;
        }

        public V191ContactsOrderingMode ContactsOrderingMode
        {
            get;
        }

        public bool PlaySoundNotificationsWhenFocused
        {
            get;
        }

        /// <summary>
        /// The one setting with no V187 counterpart; packages made by the V191 upgrader carry true
        /// here.
        /// </summary>
        public bool PlaySoundNotificationsWhenSendingMessage
        {
            get;
        }
    }
}
