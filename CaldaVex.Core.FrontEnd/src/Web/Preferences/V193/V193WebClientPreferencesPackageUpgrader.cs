/*
 * Migrates a stored V192 web client preferences package into the V193 shape. UpgradeAsync maps
 * each V192 enum setting through a private switch to the V193 member of the same name. It inverts
 * the V192 Show and Enabled flags into the Hide and Disable positions V193 expects, and turns the
 * unread-at-top flag into a grouping mode. Three settings that V192 lacks are filled from
 * constants. The work is synchronous, and an enum value without a mapping throws ArgumentException
 * before any package is built.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;

using V192MessageLayoutType = CaldaVex.Core.FrontEnd.Web.Preferences.V192.V192MessageLayoutType;
using V192MarkingAsReadModeType = CaldaVex.Core.FrontEnd.Web.Preferences.V192.V192MarkingAsReadModeType;
using V192ConversationsOrderingMode = CaldaVex.Core.FrontEnd.Web.Preferences.V192.V192ConversationsOrderingMode;
using V192MessageDisplayMode = CaldaVex.Core.FrontEnd.Web.Preferences.V192.V192MessageDisplayMode;
using V192ContactsOrderingMode = CaldaVex.Core.FrontEnd.Web.Preferences.V192.V192ContactsOrderingMode;

#endregion

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V193
{
    /// <summary>
    /// Holds no state: every helper is static and the defaults are constants, so one instance can
    /// serve any number of calls.
    /// </summary>
    internal sealed class V193WebClientPreferencesPackageUpgrader : IUpgrader<V192.V192WebClientPreferencesPackage, V193WebClientPreferencesPackage>
    {
        #region New Defaults

        /// <summary>
        /// These settings are new in V193 and have no V192 source, so every upgraded package gets
        /// these values whatever the old preferences were.
        /// </summary>
        private const V193AlertMessageDisplayMode DefaultAlertMessageDisplayMode = V193AlertMessageDisplayMode.Badge;
        private const bool DefaultEnableUnreadMessageReminder = false;
        private const bool DefaultHideEmojisFromEmoticons = false;

        #endregion

        public Task<V193WebClientPreferencesPackage> UpgradeAsync(V192.V192WebClientPreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, nameof(previous));

            // All five enum conversions run before the constructor. A bad value in any one of them
            // throws, and no partial package is produced.
            var upgradedMessageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            var upgradedMarkingAsReadMode = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            var upgradedConversationOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);
            var upgradedMessageDisplayMode = UpgradeMessageDisplayMode(previous.MessageWhitespaceMode);
            var upgradedContactsOrderingMode = UpgradeContactsOrderingMode(previous.ContactsOrderingMode);
            // The argument order matches the converter's GetWriteablePreferences. The fourth
            // argument is therefore DisableTitlebarNotifications, the inverse of
            // TitlebarNotificationsEnabled: notifications on (true) becomes Disable false.
            // Day-break headers, dock profile pictures and user colors are inverted the same way.
            // ShowUnreadConversationsAtTopOfDock true becomes Grouped and false becomes Ungrouped.
            var upgradedPackage = new V193WebClientPreferencesPackage(
                upgradedMessageLayoutType,
                upgradedMarkingAsReadMode,
                upgradedConversationOrderingMode,
                !previous.TitlebarNotificationsEnabled,
                previous.HideOfflineContacts,
                !previous.ShowDayBreakHeaders,
                upgradedMessageDisplayMode,
                previous.ShowUnreadConversationsAtTopOfDock ? V193UnreadConversationsGroupingMode.Grouped : V193UnreadConversationsGroupingMode.Ungrouped,
                !previous.ShowDockProfilePictures,
                upgradedContactsOrderingMode,
                previous.PlaySoundNotificationsWhenFocused,
                previous.PlaySoundNotificationsWhenSendingMessage,
                previous.HideMessageSeparators,
                !previous.ShowUserColors,
                DefaultEnableUnreadMessageReminder,
                DefaultAlertMessageDisplayMode,
                DefaultHideEmojisFromEmoticons
            );

            // Nothing here awaits, so the caller receives a task that has already completed with
            // the new package.
            return Task.FromResult(upgradedPackage);
        }

        #region Migration Methods

        /// <summary>
        /// Both V192 layouts exist in V193 under the same names, so the upgrade loses nothing.
        /// </summary>
        private static V193MessageLayoutType UpgradeMessageLayoutType(V192MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V192MessageLayoutType.ParagraphLayout:
                    return V193MessageLayoutType.ParagraphLayout;
                case V192MessageLayoutType.TableLayout:
                    return V193MessageLayoutType.TableLayout;
                // Reached only by a stored V192 value outside the two named layouts; the whole
                // upgrade stops.
                default:
                    throw new ArgumentException($@"Cannot upgrade message layout type for unknown type'{previousMessageLayoutType}'.");
            }
        }

        /// <summary>
        /// The V192 enum is named MarkingAsReadModeType and the V193 one MarkingAsReadMode, but
        /// both members carry over by name.
        /// </summary>
        private static V193MarkingAsReadMode UpgradeMarkingAsReadModeType(V192MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V192MarkingAsReadModeType.Automatic:
                    return V193MarkingAsReadMode.Automatic;
                case V192MarkingAsReadModeType.Manual:
                    return V193MarkingAsReadMode.Manual;
                default:
                    throw new ArgumentException($@"Cannot upgrade marking as read mode type for unknown type '{previousMarkingAsReadModeType}'.");
            }
        }

        /// <summary>
        /// MostRecentMessage and Alphabetical carry over one to one.
        /// </summary>
        private static V193ConversationsOrderingMode UpgradeConversationOrderingMode(V192ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V192ConversationsOrderingMode.MostRecentMessage:
                    return V193ConversationsOrderingMode.MostRecentMessage;
                case V192ConversationsOrderingMode.Alphabetical:
                    return V193ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($@"Cannot upgrade marking as read mode type for unknown type '{previousConversationOrderingMode}'.");
            }
        }

        /// <summary>
        /// Cases are matched by name, not by position, so the differing case order has no effect.
        /// All three display modes carry over.
        /// </summary>
        private static V193MessageDisplayMode UpgradeMessageDisplayMode(V192MessageDisplayMode previousMessageWhitespaceMode)
        {
            switch (previousMessageWhitespaceMode)
            {
                case V192MessageDisplayMode.Collapsed:
                    return V193MessageDisplayMode.Collapsed;
                case V192MessageDisplayMode.Expanded:
                    return V193MessageDisplayMode.Expanded;
                case V192MessageDisplayMode.ProfilePictures:
                    return V193MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException($@"Cannot upgrade message whitespace mode for unknown type '{previousMessageWhitespaceMode}'.");
            }
        }

        /// <summary>
        /// Alphabetical and Presence carry over unchanged.
        /// </summary>
        private static V193ContactsOrderingMode UpgradeContactsOrderingMode(V192ContactsOrderingMode previousContactsOrderingMode)
        {
            switch (previousContactsOrderingMode)
            {
                case V192ContactsOrderingMode.Alphabetical:
                    return V193ContactsOrderingMode.Alphabetical;
                case V192ContactsOrderingMode.Presence:
                    return V193ContactsOrderingMode.Presence;
                // A stored contacts ordering outside the two named members throws and stops the
                // upgrade.
                default:
                    throw new ArgumentException($@"Cannot upgrade contacts ordering mode for unknown type '{previousContactsOrderingMode}'.");
            }
        }

        #endregion
    }
}
