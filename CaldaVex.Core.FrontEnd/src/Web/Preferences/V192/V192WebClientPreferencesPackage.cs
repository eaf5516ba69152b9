namespace CaldaVex.Core.FrontEnd.Web.Preferences.V192
{
    /// <summary>
    /// A class containing client web preferences that applied to webclients.
    /// </summary>
    public sealed class V192WebClientPreferencesPackage
    {
        /// <summary>
        /// Initialises a default instance of the V192WebClientPreferencesPackage class.
        /// </summary>
        /// <param name="messageLayoutType">
        /// The message layout type to use when rendering messages.
        /// </param>
        /// <param name="markingAsReadModeType">
        /// The mode to use when marking messages as read.
        /// </param>
        /// <param name="conversationsOrderingMode">
        /// The mode to use when sorting conversations.
        /// </param>
        /// <param name="titlebarNotificationsEnabled">
        /// Whether or not titlebar notifications are to be enabled.
        /// </param>
        /// <param name="hideOfflineContacts">
        /// Whether or not offline contacts are to be hidden.
        /// </param>
        /// <param name="showDayBreakHeaders">
        /// Whether or not messages are to be separated by day headers.
        /// </param>
        /// <param name="messageDisplayMode">
        /// Whether or not whitespace is to be hidden.
        /// </param>
        /// <param name="showUnreadConversationsAtTopOfDock">
        /// Whether or not unread conversations are to be shown at the top of the dock.
        /// </param>
        /// <param name="showDockProfilePictures">
        /// Whether or not dock profile pictures are to be shown.
        /// </param>
        /// <param name="contactsOrderingMode">
        /// How contacts are to be ordered.
        /// </param>
        /// <param name="playSoundNotificationsWhenFocused">
        /// Whether or not notification sounds are to be played when the web client is focused.
        /// </param>
        /// <param name="playSoundNotificationsWhenSendingMessage">
        /// Whether or not notification sounds are to be played when a message is being sent.
        /// </param>
        /// <param name="hideMessageSeparators">
        /// Whether or not message separators are to be hidden between messages.
        /// </param>
        /// <param name="showUserColors">
        /// Whether or not user colours are to be shown when viewing messages.
        /// </param>
        public V192WebClientPreferencesPackage(V192MessageLayoutType messageLayoutType, V192MarkingAsReadModeType markingAsReadModeType, V192ConversationsOrderingMode conversationsOrderingMode,
            bool titlebarNotificationsEnabled, bool hideOfflineContacts, bool showDayBreakHeaders, V192MessageDisplayMode messageDisplayMode, bool showUnreadConversationsAtTopOfDock,
            bool showDockProfilePictures, V192ContactsOrderingMode contactsOrderingMode, bool playSoundNotificationsWhenFocused, bool playSoundNotificationsWhenSendingMessage,
            bool hideMessageSeparators, bool showUserColors)
        {
            this.MessageLayoutType = messageLayoutType;
            this.MarkingAsReadModeType = markingAsReadModeType;
            this.ConversationsOrderingMode = conversationsOrderingMode;
            this.TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            this.HideOfflineContacts = hideOfflineContacts;
            this.ShowDayBreakHeaders = showDayBreakHeaders;
            // The display mode is stored as MessageWhitespaceMode, so the parameter and the
            // property have different names for the same value.
            this.MessageWhitespaceMode = messageDisplayMode;
            this.ShowUnreadConversationsAtTopOfDock = showUnreadConversationsAtTopOfDock;
            this.ShowDockProfilePictures = showDockProfilePictures;
            this.ContactsOrderingMode = contactsOrderingMode;
            this.PlaySoundNotificationsWhenFocused = playSoundNotificationsWhenFocused;
            this.PlaySoundNotificationsWhenSendingMessage = playSoundNotificationsWhenSendingMessage;
            this.HideMessageSeparators = hideMessageSeparators;
            this.ShowUserColors = showUserColors;
        }

        /// <summary>
        /// The message layout type to use when rendering messages.
        /// </summary>
        public V192MessageLayoutType MessageLayoutType { get; }

        /// <summary>
        /// The mode to use when marking messages as read.
        /// </summary>
        public V192MarkingAsReadModeType MarkingAsReadModeType { get; }

        /// <summary>
        /// The mode to use when sorting conversations.
        /// </summary>
        public V192ConversationsOrderingMode ConversationsOrderingMode { get; }

        /// <summary>
        /// Whether or not titlebar notifications are to be enabled.
        /// </summary>
        public bool TitlebarNotificationsEnabled { get; }

        /// <summary>
        /// Whether or not offline contacts are to be hidden.
        /// </summary>
        public bool HideOfflineContacts { get; }

        /// <summary>
        /// Whether or not messages are to be separated by day headers.
        /// </summary>
        public bool ShowDayBreakHeaders { get; }

        /// <summary>
        /// Whether or not whitespace is to be hidden.
        /// </summary>
        public V192MessageDisplayMode MessageWhitespaceMode { get; }

        /// <summary>
        /// Whether or not unread conversations are to be shown at the top of the dock.
        /// </summary>
        public bool ShowUnreadConversationsAtTopOfDock { get; }

        /// <summary>
        /// Whether or not dock profile pictures are to be shown.
        /// </summary>
        public bool ShowDockProfilePictures { get; }

        /// <summary>
        /// How contacts are to be ordered.
        /// </summary>
        public V192ContactsOrderingMode ContactsOrderingMode { get; }

        /// <summary>
        /// Whether or not notification sounds are to be played when the web client is focused.
        /// </summary>
        public bool PlaySoundNotificationsWhenFocused { get; }

        /// <summary>
        /// Whether or not notification sounds are to be played when a message is being sent.
        /// </summary>
        public bool PlaySoundNotificationsWhenSendingMessage { get; }

        /// <summary>
        /// Whether or not message separators are to be hidden between messages.
        /// </summary>
        public bool HideMessageSeparators { get; }
        
        /// <summary>
        /// Whether or not user colours are to be shown when viewing messages.
        /// </summary>
        public bool ShowUserColors { get; }
    }
}
