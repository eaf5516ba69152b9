/*
 * Holds the v17.8 web client preferences as an immutable set of seven values: the six fields of
 * the v17.6 package plus a MessageWhitespaceMode choice. All properties are get-only and assigned
 * once in the constructor. The constructor takes its arguments in the same order as the properties
 * and checks none of them.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V178
{
    public sealed class V178WebClientPreferencesPackage
    {
        public V178WebClientPreferencesPackage(V178MessageLayoutType messageLayoutType,
                                               V178MarkingAsReadModeType markingAsReadModeType,
                                               V178ConversationsOrderingMode conversationsOrderingMode,
                                               bool titlebarNotificationsEnabled,
                                               bool hideOfflineContacts,
                                               bool showDayBreakHeaders,
                                               V178MessageWhitespaceMode messageWhitespaceMode)
        {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            ConversationsOrderingMode = conversationsOrderingMode;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
            ShowDayBreakHeaders = showDayBreakHeaders;
            MessageWhitespaceMode = messageWhitespaceMode;
        }

        public V178MessageLayoutType MessageLayoutType { get; }

        public V178MarkingAsReadModeType MarkingAsReadModeType { get; }

        public V178ConversationsOrderingMode ConversationsOrderingMode { get; }

        public bool TitlebarNotificationsEnabled { get; }

        public bool HideOfflineContacts { get; }

        public bool ShowDayBreakHeaders { get; }

        /// <summary>
        /// This is the one field the v17.6 package does not have.
        /// </summary>
        public V178MessageWhitespaceMode MessageWhitespaceMode { get; }
    }
}
