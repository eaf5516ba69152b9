/*
 * Converts a V184 preferences package into a V186 one without awaiting anything and returns the
 * result as a completed task. Four enum settings each go through their own switch mapping, which
 * lists the V184 members one-to-one and throws ArgumentException for anything else. Five flags are
 * copied unchanged. The contacts ordering setting is filled from a constant, because nothing in
 * the V184 package is read for it. The mappings are static and the class holds no state, so one
 * instance can serve any number of calls.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Web.Preferences.V184;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V186
{
    /// <summary>
    /// Upgrades <see cref="V184WebClientPreferencesPackage"/> instances
    /// to <see cref="V186WebClientPreferencesPackage"/> instances.
    /// </summary>
    internal sealed class V186WebClientPreferencesPackageUpgrader : IUpgrader<V184WebClientPreferencesPackage, V186WebClientPreferencesPackage>
    {
        #region Interface IUpgrader<V184WebClientPreferencesPackage, V186WebClientPreferencesPackage>

        /// <inheritdoc cref="IUpgrader{TPrevious, TNext}.UpgradeAsync(TPrevious)"/>
        public Task<V186WebClientPreferencesPackage> UpgradeAsync(V184WebClientPreferencesPackage previous)
        {
            // This check runs ahead of every property read on previous.
            AssertionHelper.NotNull(previous, nameof(previous));

            // An unlisted enum value throws here, synchronously from UpgradeAsync, and no partial
            // package is produced. For example, ParagraphLayout, Automatic, MostRecentMessage and
            // Collapsed become the same-named V186 members, and the result's contacts ordering is
            // Alphabetical.
            V186MessageLayoutType upgradeMessageLayoutMode = UpgradeMessageLayoutType(previous.MessageLayoutType);
            V186MarkingAsReadModeType upgradeMarkingAsReadingMode = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            V186ConversationsOrderingMode upgradeConversationsOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);
            V186MessageDisplayMode upgradeMessageDisplayMode = UpgradeMessageDisplayMode(previous.MessageWhitespaceMode);

            // Arguments follow the V186 constructor order. The display mode sits seventh, between
            // ShowDayBreakHeaders and ShowUnreadConversationsAtTopOfDock, and the constant
            // contacts ordering comes last.
            return Task.FromResult(new V186WebClientPreferencesPackage(upgradeMessageLayoutMode, upgradeMarkingAsReadingMode, upgradeConversationsOrderingMode, previous.TitlebarNotificationsEnabled, previous.HideOfflineContacts, previous.ShowDayBreakHeaders, upgradeMessageDisplayMode, previous.ShowUnreadConversationsAtTopOfDock, previous.ShowDockProfilePictures, DefaultContactsOrderingMode));
        }

        #endregion


        #region Implementation

        /// <summary>
        /// Contacts ordering given to every package upgraded from V184.
        /// </summary>
        private const V186ContactsOrderingMode DefaultContactsOrderingMode = V186ContactsOrderingMode.Alphabetical;

        private static V186MessageLayoutType UpgradeMessageLayoutType(V184MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V184MessageLayoutType.ParagraphLayout:
                    return V186MessageLayoutType.ParagraphLayout;
                case V184MessageLayoutType.TableLayout:
                    return V186MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
            }
        }

        private static V186MarkingAsReadModeType UpgradeMarkingAsReadModeType(V184MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V184MarkingAsReadModeType.Automatic:
                    return V186MarkingAsReadModeType.Automatic;
                case V184MarkingAsReadModeType.Manual:
                    return V186MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
            }
        }

        /// <summary>
        /// The V175 upgrader sets conversations ordering from a constant, but this one carries the
        /// previous choice across.
        /// </summary>
        private static V186ConversationsOrderingMode UpgradeConversationOrderingMode(V184ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V184ConversationsOrderingMode.MostRecentMessage:
                    return V186ConversationsOrderingMode.MostRecentMessage;
                case V184ConversationsOrderingMode.Alphabetical:
                    return V186ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousConversationOrderingMode));
            }
        }

        /// <summary>
        /// The parameter receives V184's MessageWhitespaceMode, but its type is the display mode
        /// enum. All three members map to the V186 member of the same name.
        /// </summary>
        private static V186MessageDisplayMode UpgradeMessageDisplayMode(V184MessageDisplayMode previousMessageWhitespaceMode)
        {
            switch (previousMessageWhitespaceMode)
            {
                case V184MessageDisplayMode.Collapsed:
                    return V186MessageDisplayMode.Collapsed;
                case V184MessageDisplayMode.Expanded:
                    return V186MessageDisplayMode.Expanded;
                case V184MessageDisplayMode.ProfilePictures:
                    return V186MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException(string.Format("Cannot upgrade message whitespace mode for unknown type '{0}'.", previousMessageWhitespaceMode));
            }
        }
        #endregion
    }
}
