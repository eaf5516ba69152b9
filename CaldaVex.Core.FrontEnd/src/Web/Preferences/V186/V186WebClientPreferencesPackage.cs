/*
 * Holds one user's web client preferences in the V186 shape as an immutable value with ten
 * settings, all set once by the constructor and read through get-only properties. Packages are
 * produced both by upgrading a V184 package and by decoding a stored DSO in the V186 reader.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V186
{
    public sealed class V186WebClientPreferencesPackage
    {
        #region Construction

        /// <summary>
        /// Arguments are stored as given, without checks. Both the upgrader and the reader must
        /// follow this parameter order when calling it.
        /// </summary>
        public V186WebClientPreferencesPackage(V186MessageLayoutType messageLayoutType, V186MarkingAsReadModeType markingAsReadModeType, V186ConversationsOrderingMode conversationsOrderingMode, bool titlebarNotificationsEnabled, bool hideOfflineContacts, bool showDayBreakHeaders, V186MessageDisplayMode messageDisplayMode, bool showUnreadConversationsAtTopOfDock, bool showDockProfilePictures, V186ContactsOrderingMode contactsOrderingMode)
        {
            this.MessageLayoutType = messageLayoutType;
            this.MarkingAsReadModeType = markingAsReadModeType;
            this.ConversationsOrderingMode = conversationsOrderingMode;
            this.TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            this.HideOfflineContacts = hideOfflineContacts;
            this.ShowDayBreakHeaders = showDayBreakHeaders;
            // The messageDisplayMode argument lands in the MessageWhitespaceMode property, so
            // anyone reading the display mode back must use that property.
            this.MessageWhitespaceMode = messageDisplayMode;
            this.ShowUnreadConversationsAtTopOfDock = showUnreadConversationsAtTopOfDock;
            this.ShowDockProfilePictures = showDockProfilePictures;
            this.ContactsOrderingMode = contactsOrderingMode;
        }

        #endregion


        #region Properties

        public V186MessageLayoutType MessageLayoutType
        { get; }

        public V186MarkingAsReadModeType MarkingAsReadModeType
        { get; }

        public V186ConversationsOrderingMode ConversationsOrderingMode
        { get; }

        public bool TitlebarNotificationsEnabled
        { get; }

        public bool HideOfflineContacts
        { get; }

        public bool ShowDayBreakHeaders
        { get; }

        public V186MessageDisplayMode MessageWhitespaceMode
        { get; }

        public bool ShowUnreadConversationsAtTopOfDock
        { get; }

        public bool ShowDockProfilePictures
        { get; }

        public V186ContactsOrderingMode ContactsOrderingMode
        { get; }
        #endregion
    }
}
