/*
 * Converts a stored V176 web client preferences package into a V178 package. UpgradeAsync maps
 * each of the three enum settings one-to-one through its own switch and copies the three booleans
 * unchanged. It fills the message whitespace mode, which a V176 package does not carry, with the
 * Expanded default. All the work is synchronous, and any enum value outside the known members
 * throws ArgumentException out of UpgradeAsync.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Web.Preferences.V176;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V178
{
    /// <summary>
    /// V178 upgrader
    /// </summary>
    internal sealed class V178WebClientPreferencesPackageUpgrader :
        IUpgrader<V176WebClientPreferencesPackage, V178WebClientPreferencesPackage> {
        // Web specific preferences data should stay in this namespace so upgrade from web to native.

        private const V178MessageWhitespaceMode DefaultMessageWhitespaceMode = V178MessageWhitespaceMode.Expanded;

        /// <inheritdoc />
        public Task<V178WebClientPreferencesPackage> UpgradeAsync(V176WebClientPreferencesPackage previous)
        {
            // Pipe up all the values from v17.6 for mapping.

            // Message layout
            var newMessageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);

            // Marking as read mode
            var newMarkingAsReadMode = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);

            // Contact ordering
            var newContactOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);

            // Argument order must match the constructor's positional parameters; the three
            // booleans share a type, so swapping two of them would still compile. The last
            // argument is always Expanded, whatever the V176 data held.
            var newWebPreferences = new V178WebClientPreferencesPackage(
                newMessageLayoutType,
                newMarkingAsReadMode,
                newContactOrderingMode,
                previous.TitlebarNotificationsEnabled,
                previous.HideOfflineContacts,
                previous.ShowDayBreakHeaders,
                DefaultMessageWhitespaceMode
            );

            // Nothing here awaits, so the finished package is wrapped in an already completed
            // task.
            return Task.FromResult(newWebPreferences);
        }

        /// <summary>
        /// Maps by name, not by numeric value, so the two enums may number their members
        /// differently; for example, V176 TableLayout becomes V178 TableLayout.
        /// </summary>
        private static V178MessageLayoutType UpgradeMessageLayoutType(V176MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V176MessageLayoutType.ParagraphLayout:
                    return V178MessageLayoutType.ParagraphLayout;
                case V176MessageLayoutType.TableLayout:
                    return V178MessageLayoutType.TableLayout;
                default:
                    // Reached for any value that is not a named member, such as an out-of-range
                    // integer cast to the enum.
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
            }
        }

        private static V178MarkingAsReadModeType UpgradeMarkingAsReadModeType(V176MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V176MarkingAsReadModeType.Automatic:
                    return V178MarkingAsReadModeType.Automatic;
                case V176MarkingAsReadModeType.Manual:
                    return V178MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
            }
        }

        private static V178ConversationsOrderingMode UpgradeConversationOrderingMode(V176ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V176ConversationsOrderingMode.MostRecentMessage:
                    return V178ConversationsOrderingMode.MostRecentMessage;
                case V176ConversationsOrderingMode.Alphabetical:
                    return V178ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot upgrade marking as read mode type for unknown type '{0}'.", previousConversationOrderingMode));
            }
        }

    }
}
