using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V192
{
    /// <summary>
    /// Upgrader for upgrading v19.1 web client preferences packages to v19.2 web client preferences packages.
    /// </summary>
    internal sealed class V192WebClientPreferencesPackageUpgrader : IUpgrader<V191.V191WebClientPreferencesPackage, V192WebClientPreferencesPackage>
    {
        /// <summary>
        /// The upgrade is synchronous work wrapped in a completed task, so it never awaits and any
        /// ArgumentException is thrown straight from this call rather than through the task.
        /// </summary>
        public Task<V192WebClientPreferencesPackage> UpgradeAsync(V191.V191WebClientPreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, "previous");

            // Enums are mapped by name instead of cast, so the v19.1 and v19.2 enums may have
            // different underlying numbers without corrupting the upgrade.
            var newMessageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            var newMarkingAsReadModeType = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            var newConversationOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);
            var newMessageDisplayMode = UpgradeMessageDisplayMode(previous.MessageWhitespaceMode);
            var newContactsOrderingMode = UpgradeContactsOrderingMode(previous.ContactsOrderingMode);
            // The arguments are positional with several adjacent bools; the last two are the
            // defaults for settings v19.1 lacks, e.g. an upgraded package always has
            // HideMessageSeparators false and ShowUserColors true.
            return Task.FromResult(new V192WebClientPreferencesPackage(newMessageLayoutType, newMarkingAsReadModeType, newConversationOrderingMode, previous.TitlebarNotificationsEnabled, previous.HideOfflineContacts, previous.ShowDayBreakHeaders, newMessageDisplayMode, previous.ShowUnreadConversationsAtTopOfDock, previous.ShowDockProfilePictures, newContactsOrderingMode, previous.PlaySoundNotificationsWhenFocused, previous.PlaySoundNotificationsWhenSendingMessage, DefaultHideMessageSeparators, DefaultShowUserColors));
        }

        /// <summary>
        /// Upgrades the provided v191 message layout type value to a v192 layout type value.
        /// </summary>
        /// <param name="previousMessageLayoutType">
        /// The v191 message layout type value to upgrade.
        /// </param>
        /// <returns>
        /// A v192 message layout type value.
        /// </returns>
        private static V192MessageLayoutType UpgradeMessageLayoutType(V191.V191MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V191.V191MessageLayoutType.ParagraphLayout: return V192MessageLayoutType.ParagraphLayout;
                case V191.V191MessageLayoutType.TableLayout: return V192MessageLayoutType.TableLayout;
            }

            throw new ArgumentException(string.Format("Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
        }

        /// <summary>
        /// Upgrades the provided v191 marking as read mode value to a v192 marking as read mode value.
        /// </summary>
        /// <param name="previousMarkingAsReadModeType">
        /// The v191 marking as read mode value to upgrade.
        /// </param>
        /// <returns>
        /// A v192 marking as read mode value.
        /// </returns>
        private static V192MarkingAsReadModeType UpgradeMarkingAsReadModeType(V191.V191MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V191.V191MarkingAsReadModeType.Automatic: return V192MarkingAsReadModeType.Automatic;
                case V191.V191MarkingAsReadModeType.Manual: return V192MarkingAsReadModeType.Manual;
            }

            throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
        }

        /// <summary>
        /// Upgrades the provided v191 conversation ordering mode value to a v192 conversation ordering mode value.
        /// </summary>
        /// <param name="previousConversationOrderingMode">
        /// The v191 conversation ordering mode value to upgrade.
        /// </param>
        /// <returns>
        /// A v192 conversation ordering mode value.
        /// </returns>
        private static V192ConversationsOrderingMode UpgradeConversationOrderingMode(V191.V191ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V191.V191ConversationsOrderingMode.MostRecentMessage: return V192ConversationsOrderingMode.MostRecentMessage;
                case V191.V191ConversationsOrderingMode.Alphabetical: return V192ConversationsOrderingMode.Alphabetical;
            }

            throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousConversationOrderingMode));
        }

        /// <summary>
        /// Upgrades the provided v191 message display mode value to a v192 message display mode value.
        /// </summary>
        /// <param name="previousMessageWhitespaceMode">
        /// The v191 message display mode value to upgrade.
        /// </param>
        /// <returns>
        /// A v192 message display mode value.
        /// </returns>
        private static V192MessageDisplayMode UpgradeMessageDisplayMode(V191.V191MessageDisplayMode previousMessageWhitespaceMode)
        {
            // Every v19.1 display mode must have a case; one left out makes the upgrade throw for
            // any user who chose it.
            switch (previousMessageWhitespaceMode)
            {
                case V191.V191MessageDisplayMode.Collapsed: return V192MessageDisplayMode.Collapsed;
                case V191.V191MessageDisplayMode.Expanded: return V192MessageDisplayMode.Expanded;
                case V191.V191MessageDisplayMode.ProfilePictures: return V192MessageDisplayMode.ProfilePictures;
            }

            throw new ArgumentException(string.Format("Cannot upgrade message whitespace mode for unknown type '{0}'.", previousMessageWhitespaceMode));
        }

        /// <summary>
        /// Upgrades the provided v191 contacts ordering mode to a v192 contacts ordering mode.
        /// </summary>
        /// <param name="previousContactsOrderingMode">
        /// The v191 contacts ordering mode that is to be upgraded to a v192 contacts ordering mode.
        /// </param>
        /// <returns>
        /// A v192 contacts ordering mode.
        /// </returns>
        private static V192ContactsOrderingMode UpgradeContactsOrderingMode(V191.V191ContactsOrderingMode previousContactsOrderingMode)
        {
            switch (previousContactsOrderingMode)
            {
                case V191.V191ContactsOrderingMode.Alphabetical: return V192ContactsOrderingMode.Alphabetical;
                case V191.V191ContactsOrderingMode.Presence: return V192ContactsOrderingMode.Presence;
            }

            throw new ArgumentException(string.Format("Cannot upgrade contacts ordering mode for unknown type '{0}'.", previousContactsOrderingMode));
        }

        /// <summary>
        /// The value of the default hide message separators setting.
        /// </summary>
        private const bool DefaultHideMessageSeparators = false;
        
        /// <summary>
        /// The value of the default show user colors setting.
        /// </summary>
        private const bool DefaultShowUserColors = true;
    }
}
