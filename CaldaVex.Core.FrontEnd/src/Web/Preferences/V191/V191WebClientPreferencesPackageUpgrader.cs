/*
 * Converts a V187 web client preferences package into the V191 shape. UpgradeAsync passes each of
 * the five enum settings through a static helper that maps V187 members to V191 members by name.
 * It copies the six booleans unchanged and supplies true for the sound-when-sending setting, which
 * the older package lacks. No state is kept between calls, and the work is synchronous, with the
 * result wrapped in a completed task.
 */
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Web.Preferences.V187;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V191
{
    /// <summary>
    /// Has no fields, so one instance can be reused for any number of upgrades.
    /// </summary>
    internal sealed class V191WebClientPreferencesPackageUpgrader : IUpgrader<V187WebClientPreferencesPackage, V191WebClientPreferencesPackage>
    {
        /// <summary>
        /// Given to PlaySoundNotificationsWhenSendingMessage in every upgraded package, because the
        /// V187 package holds nothing to derive it from; changing it changes the value every
        /// upgraded package starts with.
        /// </summary>
        private const bool DefaultPlaySoundNotificationsWhenSendingMessage = true;

        /// <summary>
        /// The method is not async, so an ArgumentException from a helper, or whatever the null
        /// assertion throws, is raised at the call itself rather than stored in a faulted task. A
        /// caller that keeps the task without awaiting it still gets the exception immediately.
        /// </summary>
        public Task<V191WebClientPreferencesPackage> UpgradeAsync(V187WebClientPreferencesPackage previous)
        {
            AssertionHelper.NotNull(previous, "previous");

            // The helpers run in field order, and the first unknown value aborts the upgrade, so
            // no partial package is ever returned.
            V191MessageLayoutType messageLayoutType = UpgradeMessageLayoutType(previous.MessageLayoutType);
            V191MarkingAsReadModeType markingAsReadModeType = UpgradeMarkingAsReadModeType(previous.MarkingAsReadModeType);
            V191ConversationsOrderingMode conversationsOrderingMode = UpgradeConversationOrderingMode(previous.ConversationsOrderingMode);
            V191MessageDisplayMode messageDisplayMode = UpgradeMessageDisplayMode(previous.MessageWhitespaceMode);
            V191ContactsOrderingMode contactsOrderingMode = UpgradeContactsOrderingMode(previous.ContactsOrderingMode);

            // Positional arguments: the booleans come from previous in the same slots they hold in
            // the V187 package, and the new default goes last as the twelfth constructor
            // parameter.
            V191WebClientPreferencesPackage upgradedWebPreferences = new V191WebClientPreferencesPackage(messageLayoutType,
                                                                                                         markingAsReadModeType,
                                                                                                         conversationsOrderingMode,
                                                                                                         previous.TitlebarNotificationsEnabled,
                                                                                                         previous.HideOfflineContacts,
                                                                                                         previous.ShowDayBreakHeaders,
                                                                                                         messageDisplayMode,
                                                                                                         previous.ShowUnreadConversationsAtTopOfDock,
                                                                                                         previous.ShowDockProfilePictures,
                                                                                                         contactsOrderingMode,
                                                                                                         previous.PlaySoundNotificationsWhenFocused,
                                                                                                         DefaultPlaySoundNotificationsWhenSendingMessage);
            // Task.FromResult gives an already completed task, so awaiting it does not yield.
            return Task.FromResult(upgradedWebPreferences);
        }

        /// <summary>
        /// Each helper maps by member name, not by numeric value, so renumbering members in either
        /// enum version does not change the result. A V187 member with no case reaches default and
        /// throws ArgumentException, so a new member needs a matching case here.
        /// </summary>
        private static V191MessageLayoutType UpgradeMessageLayoutType(V187MessageLayoutType previousMessageLayoutType)
        {
            switch (previousMessageLayoutType)
            {
                case V187MessageLayoutType.ParagraphLayout:
                    return V191MessageLayoutType.ParagraphLayout;

                case V187MessageLayoutType.TableLayout:
                    return V191MessageLayoutType.TableLayout;

                default:
                    throw new ArgumentException(string.Format("Cannot upgrade message layout type for unknown type'{0}'.", previousMessageLayoutType));
            }
        }

        private static V191MarkingAsReadModeType UpgradeMarkingAsReadModeType(V187MarkingAsReadModeType previousMarkingAsReadModeType)
        {
            switch (previousMarkingAsReadModeType)
            {
                case V187MarkingAsReadModeType.Automatic:
                    return V191MarkingAsReadModeType.Automatic;

                case V187MarkingAsReadModeType.Manual:
                    return V191MarkingAsReadModeType.Manual;

                default:
                    throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousMarkingAsReadModeType));
            }
        }

        private static V191ConversationsOrderingMode UpgradeConversationOrderingMode(V187ConversationsOrderingMode previousConversationOrderingMode)
        {
            switch (previousConversationOrderingMode)
            {
                case V187ConversationsOrderingMode.MostRecentMessage:
                    return V191ConversationsOrderingMode.MostRecentMessage;

                case V187ConversationsOrderingMode.Alphabetical:
                    return V191ConversationsOrderingMode.Alphabetical;

                default:
                    throw new ArgumentException(string.Format("Cannot upgrade marking as read mode type for unknown type '{0}'.", previousConversationOrderingMode));
            }
        }

        /// <summary>
        /// Maps all three display modes; its input comes from the V187 property named
        /// MessageWhitespaceMode, and its output feeds the V191 constructor parameter named
        /// messageDisplayMode.
        /// </summary>
        private static V191MessageDisplayMode UpgradeMessageDisplayMode(V187MessageDisplayMode previousMessageWhitespaceMode)
        {
            switch (previousMessageWhitespaceMode)
            {
                case V187MessageDisplayMode.Collapsed:
                    return V191MessageDisplayMode.Collapsed;

                case V187MessageDisplayMode.Expanded:
                    return V191MessageDisplayMode.Expanded;

                case V187MessageDisplayMode.ProfilePictures:
                    return V191MessageDisplayMode.ProfilePictures;

                default:
                    throw new ArgumentException(string.Format("Cannot upgrade message whitespace mode for unknown type '{0}'.", previousMessageWhitespaceMode));
            }
        }

        private static V191ContactsOrderingMode UpgradeContactsOrderingMode(V187ContactsOrderingMode previousContactsOrderingMode)
        {
            switch (previousContactsOrderingMode)
            {
                case V187ContactsOrderingMode.Alphabetical:
                    return V191ContactsOrderingMode.Alphabetical;

                case V187ContactsOrderingMode.Presence:
                    return V191ContactsOrderingMode.Presence;

                default:
                    throw new ArgumentException(string.Format("Cannot upgrade contacts ordering mode for unknown type '{0}'.", previousContactsOrderingMode));
            }
        }
    }
}
