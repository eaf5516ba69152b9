using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V184
{
    /// <summary>
    /// Web specific preferences.
    /// </summary>
    /// <remarks>
    /// Conscious decision to not include any location type data members
    /// here to avoid leaking sensitive data.
    /// </remarks>
    public sealed class V184WebClientPreferencesPackage
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="V184WebClientPreferencesPackage"/> class.
        /// </summary>
        public V184WebClientPreferencesPackage(
            V184MessageLayoutType messageLayoutType,
            V184MarkingAsReadModeType markingAsReadModeType,
            V184ConversationsOrderingMode conversationsOrderingMode,
            bool titlebarNotificationsEnabled,
            bool hideOfflineContacts,
            bool showDayBreakHeaders,
            V184MessageDisplayMode messageDisplayMode,
            bool showUnreadConversationsAtTopOfDock,
            bool showDockProfilePictures)
        {
            // The constructor assigns the values without validating them, so any enum value,
            // including an undefined one, is accepted.
            MessageLayoutType = messageLayoutType;
            MarkingAsReadModeType = markingAsReadModeType;
            ConversationsOrderingMode = conversationsOrderingMode;
            TitlebarNotificationsEnabled = titlebarNotificationsEnabled;
            HideOfflineContacts = hideOfflineContacts;
            ShowDayBreakHeaders = showDayBreakHeaders;
            // The constructor parameter is named messageDisplayMode, but it is stored in the
            // MessageWhitespaceMode property; the v17.8 upgrader fills it from the whitespace
            // mode.
            MessageWhitespaceMode = messageDisplayMode;
            ShowUnreadConversationsAtTopOfDock = showUnreadConversationsAtTopOfDock;
            ShowDockProfilePictures = showDockProfilePictures;
        }

        /// <summary>
        /// Gets the message layout type setting.
        /// </summary>
        public V184MessageLayoutType MessageLayoutType { get; }

        /// <summary>
        /// Gets the marking as read mode type setting.
        /// </summary>
        public V184MarkingAsReadModeType MarkingAsReadModeType { get; }

        /// <summary>
        /// Gets the conversations ordering mode setting.
        /// </summary>
        public V184ConversationsOrderingMode ConversationsOrderingMode { get; }

        /// <summary>
        /// Gets a value indicating whether the titlebar notifications are enabled.
        /// </summary>
        public bool TitlebarNotificationsEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether offline contacts are hidden.
        /// </summary>
        public bool HideOfflineContacts { get; }

        /// <summary>
        /// Gets a value indicating whether we should show day break headers.
        /// </summary>
        public bool ShowDayBreakHeaders { get; }

        /// <summary>
        /// Gets the message whitespace mode.
        /// </summary>
        public V184MessageDisplayMode MessageWhitespaceMode { get; }

        /// <summary>
        /// Gets a value indicating whether unread conversations should be pushed to the top of the dock.
        /// </summary>
        public bool ShowUnreadConversationsAtTopOfDock { get; }

        /// <summary>
        /// Gets a value indicating whether any profile pictures shown in the dock.
        /// </summary>
        public bool ShowDockProfilePictures { get; }
    }
}
