/*
 * Converts a v17.5 preferences package into a v17.6 one. The three enum values are mapped member
 * by member through private switches, and the two existing flags are copied. The new
 * ShowDayBreakHeaders flag has no v17.5 counterpart, so it is set to a fixed default of true. The
 * work is synchronous, and the result is wrapped in an already completed task.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Common.Data;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V176
{
    internal sealed class V176WebClientPreferencesPackageUpgrader :
        IUpgrader<V175.V175WebClientPreferencesPackage, V176WebClientPreferencesPackage>
    {
        /// <summary>
        /// Every upgraded package gets this value, because the v17.5 data has nothing to carry over
        /// for it.
        /// </summary>
        private const bool DefaultShowDayBreakHeaders = true;

        /// <summary>
        /// The method is not async, so an unknown enum value throws ArgumentException directly to
        /// the caller instead of being captured in the returned task.
        /// </summary>
        public Task<V176WebClientPreferencesPackage> UpgradeAsync(V175.V175WebClientPreferencesPackage previous)
        {
            var messageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            var markingAsReadModeType = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            var conversationsOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);

            return Task.FromResult(
                new V176WebClientPreferencesPackage(
                    messageLayoutType,
                    markingAsReadModeType,
                    conversationsOrderingMode,
                    previous.TitlebarNotificationsEnabled,
                    previous.HideOfflineContacts,
                    DefaultShowDayBreakHeaders));
        }

        /// <summary>
        /// Maps by member name rather than numeric value, so the two enum types need not share
        /// underlying numbers. Anything other than the two known layouts throws.
        /// </summary>
        private static V176MessageLayoutType UpgradeMessageLayoutType(
            V175.V175MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V175.V175MessageLayoutType.ParagraphLayout:
                    return V176MessageLayoutType.ParagraphLayout;
                case V175.V175MessageLayoutType.TableLayout:
                    return V176MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot upgrade message layout type for unknown type'{previousMessageLayoutType}'.");
            }
        }

        private static V176MarkingAsReadModeType UpgradeMarkingAsReadModeType(
            V175.V175MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V175.V175MarkingAsReadModeType.Automatic:
                    return V176MarkingAsReadModeType.Automatic;
                case V175.V175MarkingAsReadModeType.Manual:
                    return V176MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot upgrade marking as read mode type for unknown type '{previousMarkingAsReadModeType}'.");
            }
        }

        /// <summary>
        /// Ordering modes use the same member-for-member mapping; an unlisted value throws
        /// ArgumentException.
        /// </summary>
        private static V176ConversationsOrderingMode UpgradeConversationOrderingMode(
            V175.V175ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V175.V175ConversationsOrderingMode.MostRecentMessage:
                    return V176ConversationsOrderingMode.MostRecentMessage;
                case V175.V175ConversationsOrderingMode.Alphabetical:
                    return V176ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($"Cannot upgrade marking as read mode type for unknown type '{previousConversationOrderingMode}'.");
            }
        }
    }
}
