/*
 * Holds the v17.6 web client preferences as an immutable set of six values: three enum choices and
 * three flags. ShowDayBreakHeaders is the field added to the v17.5 set. The upgrader fills it from
 * a default, and the v17.6 reader fills it from stored data.
 */
namespace CaldaVex.Core.FrontEnd.Web.Preferences.V176
{
    /// <summary>
    /// All properties are get-only and set once in the constructor, so a package cannot change
    /// after it is created; no argument is validated.
    /// </summary>
    public sealed class V176WebClientPreferencesPackage
    {
        public V176WebClientPreferencesPackage(V176MessageLayoutType messageLayoutType,
                                               V176MarkingAsReadModeType markingAsReadModeType,
                                               V176ConversationsOrderingMode conversationsOrderingMode,
                                               bool titlebarNotificationsEnabled,
                                               bool hideOfflineContacts,
                                               bool showDayBreakHeaders)
        {
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            ConversationsOrderingMode = conversationsOrderingMode;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
            ShowDayBreakHeaders = showDayBreakHeaders;
        }

        public V176MessageLayoutType MessageLayoutType { get; }

        public V176MarkingAsReadModeType MarkingAsReadModeType { get; }

        public V176ConversationsOrderingMode ConversationsOrderingMode { get; }

        public bool TitlebarNotificationsEnabled { get; }

        public bool HideOfflineContacts { get; }

        public bool ShowDayBreakHeaders { get; }
    }
}
