/*
 * Converts a V186 web client preferences package into a V187 one. Five enum settings go through
 * per-value switch mappings and five bool settings are copied as they are. The sound-when-focused
 * setting is not taken from the previous package; it is filled from a constant false. Any enum
 * value without a case throws ArgumentException, and the work is synchronous, so the task is
 * already complete when returned.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Web.Preferences.V186;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V187 {

    internal sealed class V187WebClientPreferencesPackageUpgrader : IUpgrader<V186WebClientPreferencesPackage, V187WebClientPreferencesPackage> {

        /// <summary>
        /// The value for the one setting with no source in the previous package; changing it
        /// changes the starting value for every package upgraded from V186.
        /// </summary>
        private const bool DefaultPlaySoundNotificationsWhenFocused = false;

        /// <summary>
        /// The method is not async, so a mapping failure throws ArgumentException directly from
        /// this call instead of returning a faulted task.
        /// </summary>
        public Task<V187WebClientPreferencesPackage> UpgradeAsync(V186WebClientPreferencesPackage previous) {
            AssertionHelper.NotNull(previous, nameof(previous));

            // The enum settings are mapped before the constructor call, so an unmapped value stops
            // the upgrade before any package is built.
            var currentMessageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            var currentMarkingAsReadModeType = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            var currentConversationOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);
            var currentMessageWhitespaceMode = UpgradeMessageDisplayMode(previous.MessageWhitespaceMode);
            var currentContactsOrderingMode = UpgradeContactsOrderingMode(previous.ContactsOrderingMode);
            // Arguments follow the constructor's positional order; for example,
            // previous.ShowDayBreakHeaders is the sixth argument and lands in ShowDayBreakHeaders.
            return Task.FromResult(new V187WebClientPreferencesPackage(
                currentMessageLayoutType, currentMarkingAsReadModeType, currentConversationOrderingMode,
                previous.TitlebarNotificationsEnabled, previous.HideOfflineContacts, previous.ShowDayBreakHeaders, currentMessageWhitespaceMode, 
                previous.ShowUnreadConversationsAtTopOfDock, previous.ShowDockProfilePictures, currentContactsOrderingMode,
                DefaultPlaySoundNotificationsWhenFocused
            ));
        }

        /// <summary>
        /// Each mapper pairs members by name with explicit cases instead of casting, so the V187
        /// result does not depend on the two enums sharing numeric values.
        /// </summary>
        private static V187MessageLayoutType UpgradeMessageLayoutType(V186MessageLayoutType previousMessageLayoutType) {
            switch (previousMessageLayoutType) {
                case V186MessageLayoutType.ParagraphLayout:
                    return V187MessageLayoutType.ParagraphLayout;
                case V186MessageLayoutType.TableLayout:
                    return V187MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot upgrade message layout type for unknown type'{previousMessageLayoutType}'.");
            }
        }

        private static V187MarkingAsReadModeType UpgradeMarkingAsReadModeType(V186MarkingAsReadModeType previousMarkingAsReadModeType) {
            switch (previousMarkingAsReadModeType) {
                case V186MarkingAsReadModeType.Automatic:
                    return V187MarkingAsReadModeType.Automatic;
                case V186MarkingAsReadModeType.Manual:
                    return V187MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot upgrade marking as read mode type for unknown type '{previousMarkingAsReadModeType}'.");
            }
        }

        /// <summary>
        /// The two orderings map by name; for example, V186ConversationsOrderingMode.Alphabetical
        /// becomes V187ConversationsOrderingMode.Alphabetical.
        /// </summary>
        private static V187ConversationsOrderingMode UpgradeConversationOrderingMode(V186ConversationsOrderingMode previousConversationOrderingMode) {
            switch (previousConversationOrderingMode) {
                case V186ConversationsOrderingMode.MostRecentMessage:
                    return V187ConversationsOrderingMode.MostRecentMessage;
                case V186ConversationsOrderingMode.Alphabetical:
                    return V187ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($"Cannot upgrade marking as read mode type for unknown type '{previousConversationOrderingMode}'.");
            }
        }

        /// <summary>
        /// The three display modes map one to one; for example,
        /// V186MessageDisplayMode.ProfilePictures becomes V187MessageDisplayMode.ProfilePictures.
        /// Any other value throws.
        /// </summary>
        private static V187MessageDisplayMode UpgradeMessageDisplayMode(V186MessageDisplayMode previousMessageWhitespaceMode) {
            switch (previousMessageWhitespaceMode) {
                case V186MessageDisplayMode.Collapsed:
                    return V187MessageDisplayMode.Collapsed;
                case V186MessageDisplayMode.Expanded:
                    return V187MessageDisplayMode.Expanded;
                case V186MessageDisplayMode.ProfilePictures:
                    return V187MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException($"Cannot upgrade message whitespace mode for unknown type '{previousMessageWhitespaceMode}'.");
            }
        }

        /// <summary>
        /// Alphabetical and Presence carry over by name, and any other value throws
        /// ArgumentException with the value in the message.
        /// </summary>
        private static V187ContactsOrderingMode UpgradeContactsOrderingMode(V186ContactsOrderingMode previousContactsOrderingMode) {
            switch (previousContactsOrderingMode) {
                case V186ContactsOrderingMode.Alphabetical:
                    return V187ContactsOrderingMode.Alphabetical;
                case V186ContactsOrderingMode.Presence:
                    return V187ContactsOrderingMode.Presence;
                default:
                    throw new ArgumentException($"Cannot upgrade contacts ordering mode for unknown type '{previousContactsOrderingMode}'.");
            }
        }
    }

}
