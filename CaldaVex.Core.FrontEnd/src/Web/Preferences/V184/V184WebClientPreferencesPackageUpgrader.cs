/*
 * Converts a V178 web client preferences package into a V184 package. UpgradeAsync maps each of
 * the four enum settings by member name through its own switch and copies the three existing
 * booleans unchanged. It fills the two dock settings, which V178 does not carry, with fixed
 * defaults: unread conversations at the top of the dock are on and dock profile pictures are off.
 * The V178 whitespace mode moves into the V184 display-mode enum. Any unnamed enum value throws
 * ArgumentException, and the whole upgrade runs synchronously.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Web.Preferences.V178;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V184
{
    /// <summary>
    /// V184 upgrader
    /// </summary>
    internal sealed class V184WebClientPreferencesPackageUpgrader :
        IUpgrader<V178WebClientPreferencesPackage, V184WebClientPreferencesPackage> {
        // Web specific preferences data should stay in this namespace so upgrade from web to native.

        private const bool DefaultShowUnreadConversationsAtTopOfDock = true;
        /// <summary>
        /// These two defaults apply to every upgraded package, because no V178 data exists to carry
        /// them over.
        /// </summary>
        private const bool DefaultShowDockProfilePictures = false;

        /// <inheritdoc />
        public Task<V184WebClientPreferencesPackage> UpgradeAsync(V178WebClientPreferencesPackage previous)
        {
            // Pipe up all the values from v17.8 for mapping.

            // Message layout
            var newMessageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);

            // Marking as read mode
            var newMarkingAsReadMode = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);

            // Contact ordering
            var newContactOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);

            // Message whitespace mode
            var newMessageWhitespaceMode = UpgradeMessageWhitespaceMode(previous.MessageWhitespaceMode);

            // Argument order must match the constructor, where five booleans sit side by side; a
            // swap among them would compile silently. The last two arguments are always true and
            // false.
            var newWebPreferences = new V184WebClientPreferencesPackage(
                newMessageLayoutType,
                newMarkingAsReadMode,
                newContactOrderingMode,
                previous.TitlebarNotificationsEnabled,
                previous.HideOfflineContacts,
                previous.ShowDayBreakHeaders,
                newMessageWhitespaceMode,
                DefaultShowUnreadConversationsAtTopOfDock,
                DefaultShowDockProfilePictures
            );

            // No work is awaited, so the result is returned as an already completed task.
            return Task.FromResult(newWebPreferences);
        }

        /// <summary>
        /// One-to-one by member name; for example, V178 ParagraphLayout becomes V184
        /// ParagraphLayout regardless of either enum's numeric values.
        /// </summary>
        private static V184MessageLayoutType UpgradeMessageLayoutType(
            V178MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V178MessageLayoutType.ParagraphLayout:
                    return V184MessageLayoutType.ParagraphLayout;
                case V178MessageLayoutType.TableLayout:
                    return V184MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
            }
        }

        private static V184MarkingAsReadModeType UpgradeMarkingAsReadModeType(
            V178MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V178MarkingAsReadModeType.Automatic:
                    return V184MarkingAsReadModeType.Automatic;
                case V178MarkingAsReadModeType.Manual:
                    return V184MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
            }
        }

        private static V184ConversationsOrderingMode UpgradeConversationOrderingMode(
            V178ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V178ConversationsOrderingMode.MostRecentMessage:
                    return V184ConversationsOrderingMode.MostRecentMessage;
                case V178ConversationsOrderingMode.Alphabetical:
                    return V184ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade marking as read mode type for unknown type '{0}'.", previousConversationOrderingMode));
            }
        }

        /// <summary>
        /// Carries the whitespace setting into the V184 display-mode enum, so a V178 Collapsed
        /// becomes V184 Collapsed. Any other value throws and aborts the whole upgrade.
        /// </summary>
        private static V184MessageDisplayMode UpgradeMessageWhitespaceMode(
            V178MessageWhitespaceMode previousMessageWhitespaceMode)
        {
            switch (previousMessageWhitespaceMode)
            {
                case V178MessageWhitespaceMode.Expanded:
                    return V184MessageDisplayMode.Expanded;
                case V178MessageWhitespaceMode.Collapsed:
                    return V184MessageDisplayMode.Collapsed;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade message whitespace mode for unknown type '{0}'.", previousMessageWhitespaceMode));
            }
        }
    }
}
