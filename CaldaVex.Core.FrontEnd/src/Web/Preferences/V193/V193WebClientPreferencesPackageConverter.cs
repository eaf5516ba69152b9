/*
 * Converts web client preferences between the shared WebClientPreferencesPackage model and its
 * V193 form, in both directions. GetPreferencesPackage reads each property of a V193 package, and
 * GetWriteablePreferences builds a V193 package through its positional constructor. Boolean
 * settings are copied unchanged. Each enum setting goes through a private switch that maps every
 * named member to the member of the same name on the other side. The switches are overloads
 * sharing one name per setting, so the argument type picks the direction; only the alert mode pair
 * has two separate names. Neither method keeps state, and any enum value without a named case
 * makes the whole conversion throw ArgumentException.
 */
#region Using Directives

using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;
using V193MessageLayoutType = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193MessageLayoutType;
using V193MarkingAsReadMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193MarkingAsReadMode;
using V193ConversationsOrderingMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193ConversationsOrderingMode;
using V193UnreadConversationsGroupingMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193UnreadConversationsGroupingMode;
using V193MessageDisplayMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193MessageDisplayMode;
using V193ContactsOrderingMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193ContactsOrderingMode;
using V193AlertMessageDisplayMode = CaldaVex.Core.FrontEnd.Web.Preferences.V193.V193AlertMessageDisplayMode;

#endregion

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V193
{
    /// <summary>
    /// Provides the ability to convert a <see cref="V193WebClientPreferencesPackage"/> to a <see cref="WebClientPreferencesPackage"/>.
    /// </summary>
    public sealed class V193WebClientPreferencesPackageConverter : IPreferencesPackageConverter<WebClientPreferencesPackage, V193WebClientPreferencesPackage>
    {
        /// <summary>
        /// Builds the model package with an object initializer. AlertMessageDisplayMode goes
        /// through GetModelAlertMessageDisplayMode, and every other enum goes through the overload
        /// that takes the V193 type; the twelve bool settings are assigned directly.
        /// </summary>
        public WebClientPreferencesPackage GetPreferencesPackage(V193WebClientPreferencesPackage writeablePreferences)
        {
            // The check runs before any property of the V193 package is read.
            AssertionHelper.NotNull(writeablePreferences, nameof(writeablePreferences));

            // MessageWhitespaceMode is converted by the MessageDisplayMode overloads, so the
            // property name and the converter name differ. A setting added to either package has
            // to be added both here and in GetWriteablePreferences, or one direction will not
            // carry it.
            return new WebClientPreferencesPackage
            {
                AlertMessageDisplayMode = GetModelAlertMessageDisplayMode(writeablePreferences.AlertMessageDisplayMode),
                ContactsOrderingMode = GetContactsOrderingMode(writeablePreferences.ContactsOrderingMode),
                ConversationsOrderingMode = GetConversationsOrderingMode(writeablePreferences.ConversationsOrderingMode),
                DisableTitlebarNotifications = writeablePreferences.DisableTitlebarNotifications,
                EnableUnreadMessageReminder = writeablePreferences.EnableUnreadMessageReminder,
                HideDayBreakHeaders = writeablePreferences.HideDayBreakHeaders,
                HideDockProfilePictures = writeablePreferences.HideDockProfilePictures,
                HideEmojisFromEmoticons = writeablePreferences.HideEmojisFromEmoticons,
                HideMessageSeparators = writeablePreferences.HideMessageSeparators,
                HideOfflineContacts = writeablePreferences.HideOfflineContacts,
                HideUserColors = writeablePreferences.HideUserColors,
                MarkingAsReadMode = GetMarkingAsReadMode(writeablePreferences.MarkingAsReadMode),
                MessageLayoutType = GetMessageLayoutType(writeablePreferences.MessageLayoutType),
                MessageWhitespaceMode = GetMessageDisplayMode(writeablePreferences.MessageWhitespaceMode),
                PlaySoundNotificationsWhenFocused = writeablePreferences.PlaySoundNotificationsWhenFocused,
                PlaySoundNotificationsWhenSendingMessage = writeablePreferences.PlaySoundNotificationsWhenSendingMessage,
                UnreadConversationsGroupingMode = GetUnreadConversationsGroupingMode(writeablePreferences.UnreadConversationsGroupingMode)
            };
        }

        /// <summary>
        /// Works in reverse to GetPreferencesPackage. Model enums go through the overloads that
        /// take model types, and the alert mode goes through GetVersionedAlertMessageDisplayMode.
        /// </summary>
        public V193WebClientPreferencesPackage GetWriteablePreferences(WebClientPreferencesPackage preferencesPackage)
        {
            AssertionHelper.NotNull(preferencesPackage, nameof(preferencesPackage));

            // The arguments are positional, so their order must follow the V193 constructor's
            // parameter list. Many of them are bool, so swapping two still compiles and silently
            // moves one setting into another's place. The upgrader calls this constructor with the
            // values in this same order.
            return new V193WebClientPreferencesPackage(
                GetMessageLayoutType(preferencesPackage.MessageLayoutType),
                GetMarkingAsReadMode(preferencesPackage.MarkingAsReadMode),
                GetConversationsOrderingMode(preferencesPackage.ConversationsOrderingMode),
                preferencesPackage.DisableTitlebarNotifications,
                preferencesPackage.HideOfflineContacts,
                preferencesPackage.HideDayBreakHeaders,
                GetMessageDisplayMode(preferencesPackage.MessageWhitespaceMode),
                GetUnreadConversationsGroupingMode(preferencesPackage.UnreadConversationsGroupingMode),
                preferencesPackage.HideDockProfilePictures,
                GetContactsOrderingMode(preferencesPackage.ContactsOrderingMode),
                preferencesPackage.PlaySoundNotificationsWhenFocused,
                preferencesPackage.PlaySoundNotificationsWhenSendingMessage,
                preferencesPackage.HideMessageSeparators,
                preferencesPackage.HideUserColors,
                preferencesPackage.EnableUnreadMessageReminder,
                GetVersionedAlertMessageDisplayMode(preferencesPackage.AlertMessageDisplayMode),
                preferencesPackage.HideEmojisFromEmoticons
            );
        }

        /// <summary>
        /// Model to V193 direction. Each of the two known layouts maps to the V193 member of the
        /// same name.
        /// </summary>
        private static V193MessageLayoutType GetMessageLayoutType(MessageLayoutType messageLayoutType)
        {
            switch (messageLayoutType)
            {
                case MessageLayoutType.ParagraphLayout:
                    return V193MessageLayoutType.ParagraphLayout;
                case MessageLayoutType.TableLayout:
                    return V193MessageLayoutType.TableLayout;
                // An enum variable can hold any value of its underlying type, for example
                // (MessageLayoutType)99. Such values match no case, land here and abort the whole
                // package conversion.
                default:
                    throw new ArgumentException($@"Cannot convert message layout type for unknown value '{messageLayoutType}'.");
            }
        }

        /// <summary>
        /// Model to V193 direction for the read-marking choice; Automatic and Manual map by name.
        /// </summary>
        private static V193MarkingAsReadMode GetMarkingAsReadMode(MarkingAsReadMode markingAsReadMode)
        {
            switch (markingAsReadMode)
            {
                case MarkingAsReadMode.Automatic:
                    return V193MarkingAsReadMode.Automatic;
                case MarkingAsReadMode.Manual:
                    return V193MarkingAsReadMode.Manual;
                default:
                    throw new ArgumentException($@"Cannot convert marking as read mode for unknown value '{markingAsReadMode}'.");
            }
        }

        /// <summary>
        /// Model to V193 direction; MostRecentMessage and Alphabetical are the only values
        /// accepted.
        /// </summary>
        private static V193ConversationsOrderingMode GetConversationsOrderingMode(ConversationsOrderingMode conversationsOrderingMode)
        {
            switch (conversationsOrderingMode)
            {
                case ConversationsOrderingMode.MostRecentMessage:
                    return V193ConversationsOrderingMode.MostRecentMessage;
                case ConversationsOrderingMode.Alphabetical:
                    return V193ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($@"Cannot convert conversations ordering mode for unknown value '{conversationsOrderingMode}'.");
            }
        }

        /// <summary>
        /// Model to V193 direction; Grouped and Ungrouped map by name, and anything else throws.
        /// </summary>
        private static V193UnreadConversationsGroupingMode GetUnreadConversationsGroupingMode(UnreadConversationsGroupingMode unreadConversationsGroupingMode)
        {
            switch (unreadConversationsGroupingMode)
            {
                case UnreadConversationsGroupingMode.Grouped:
                    return V193UnreadConversationsGroupingMode.Grouped;
                case UnreadConversationsGroupingMode.Ungrouped:
                    return V193UnreadConversationsGroupingMode.Ungrouped;
                default:
                    throw new ArgumentException($@"Cannot convert unread conversations grouping mode for unknown value '{unreadConversationsGroupingMode}'.");
            }
        }

        /// <summary>
        /// The only mapping here with three members. It serves the MessageWhitespaceMode property
        /// of both packages.
        /// </summary>
        private static V193MessageDisplayMode GetMessageDisplayMode(MessageDisplayMode messageDisplayMode)
        {
            switch (messageDisplayMode)
            {
                case MessageDisplayMode.Expanded:
                    return V193MessageDisplayMode.Expanded;
                case MessageDisplayMode.Collapsed:
                    return V193MessageDisplayMode.Collapsed;
                case MessageDisplayMode.ProfilePictures:
                    return V193MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException($@"Cannot convert message display mode for unknown value '{messageDisplayMode}'.");
            }
        }

        /// <summary>
        /// Model to V193 direction; Alphabetical and Presence map by name.
        /// </summary>
        private static V193ContactsOrderingMode GetContactsOrderingMode(ContactsOrderingMode contactsOrderingMode)
        {
            switch (contactsOrderingMode)
            {
                case ContactsOrderingMode.Alphabetical:
                    return V193ContactsOrderingMode.Alphabetical;
                case ContactsOrderingMode.Presence:
                    return V193ContactsOrderingMode.Presence;
                default:
                    throw new ArgumentException($@"Cannot convert contacts ordering mode for unknown value '{contactsOrderingMode}'.");
            }
        }

        /// <summary>
        /// Called only from GetWriteablePreferences; GetModelAlertMessageDisplayMode is its
        /// inverse. It has a separate name where the other settings share one overloaded name.
        /// </summary>
        private static V193AlertMessageDisplayMode GetVersionedAlertMessageDisplayMode(AlertMessageDisplayMode alertMessageDisplayMode)
        {
            switch (alertMessageDisplayMode)
            {
                case AlertMessageDisplayMode.Badge:
                    return V193AlertMessageDisplayMode.Badge;
                case AlertMessageDisplayMode.TextColor:
                    return V193AlertMessageDisplayMode.TextColor;
                default:
                    throw new ArgumentException($@"Cannot convert alert message display mode for unknown value '{alertMessageDisplayMode}'.");
            }
        }

        #region Versioned Conversion Methods

        /// <summary>
        /// V193 to model direction, used by GetPreferencesPackage. Because the parameter is the
        /// V193 type, overload resolution keeps it apart from the model-to-V193 method of the same
        /// name.
        /// </summary>
        private static MessageLayoutType GetMessageLayoutType(V193MessageLayoutType versionedMessageLayoutType)
        {
            switch (versionedMessageLayoutType)
            {
                case V193MessageLayoutType.ParagraphLayout:
                    return MessageLayoutType.ParagraphLayout;
                case V193MessageLayoutType.TableLayout:
                    return MessageLayoutType.TableLayout;
                // A stored V193 value outside the two named layouts cannot be represented in the
                // model and stops the conversion here.
                default:
                    throw new ArgumentException($@"Cannot convert message layout type for unknown value '{versionedMessageLayoutType}'.");
            }
        }

        /// <summary>
        /// V193 to model direction; the same two members as the forward mapping, so a round trip
        /// returns the starting value.
        /// </summary>
        private static MarkingAsReadMode GetMarkingAsReadMode(V193MarkingAsReadMode versionedMarkingAsReadMode)
        {
            switch (versionedMarkingAsReadMode)
            {
                case V193MarkingAsReadMode.Automatic:
                    return MarkingAsReadMode.Automatic;
                case V193MarkingAsReadMode.Manual:
                    return MarkingAsReadMode.Manual;
                default:
                    throw new ArgumentException($@"Cannot convert marking as read mode type for unknown value '{versionedMarkingAsReadMode}'.");
            }
        }

        /// <summary>
        /// V193 to model direction for conversation ordering; the inverse of the overload taking
        /// ConversationsOrderingMode.
        /// </summary>
        private static ConversationsOrderingMode GetConversationsOrderingMode(V193ConversationsOrderingMode versionedConversationsOrderingMode)
        {
            switch (versionedConversationsOrderingMode)
            {
                case V193ConversationsOrderingMode.MostRecentMessage:
                    return ConversationsOrderingMode.MostRecentMessage;
                case V193ConversationsOrderingMode.Alphabetical:
                    return ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($@"Cannot convert conversations ordering mode for unknown value '{versionedConversationsOrderingMode}'.");
            }
        }

        /// <summary>
        /// V193 to model direction; Grouped and Ungrouped come back unchanged, so a round trip is
        /// lossless.
        /// </summary>
        private static UnreadConversationsGroupingMode GetUnreadConversationsGroupingMode(V193UnreadConversationsGroupingMode versionedUnreadConversationsGroupingMode)
        {
            switch (versionedUnreadConversationsGroupingMode)
            {
                case V193UnreadConversationsGroupingMode.Grouped:
                    return UnreadConversationsGroupingMode.Grouped;
                case V193UnreadConversationsGroupingMode.Ungrouped:
                    return UnreadConversationsGroupingMode.Ungrouped;
                default:
                    throw new ArgumentException($@"Cannot convert unread conversations grouping mode for unknown value '{versionedUnreadConversationsGroupingMode}'.");
            }
        }

        /// <summary>
        /// V193 to model direction for all three display modes. Expanded, Collapsed and
        /// ProfilePictures each map by name.
        /// </summary>
        private static MessageDisplayMode GetMessageDisplayMode(V193MessageDisplayMode messageDisplayMode)
        {
            switch (messageDisplayMode)
            {
                case V193MessageDisplayMode.Expanded:
                    return MessageDisplayMode.Expanded;
                case V193MessageDisplayMode.Collapsed:
                    return MessageDisplayMode.Collapsed;
                case V193MessageDisplayMode.ProfilePictures:
                    return MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException($@"Cannot convert message display mode for unknown value '{messageDisplayMode}'.");
            }
        }

        /// <summary>
        /// V193 to model direction; Alphabetical and Presence map by name.
        /// </summary>
        private static ContactsOrderingMode GetContactsOrderingMode(V193ContactsOrderingMode contactsOrderingMode)
        {
            switch (contactsOrderingMode)
            {
                case V193ContactsOrderingMode.Alphabetical:
                    return ContactsOrderingMode.Alphabetical;
                case V193ContactsOrderingMode.Presence:
                    return ContactsOrderingMode.Presence;
                default:
                    throw new ArgumentException($@"Cannot convert contacts ordering mode for unknown value '{contactsOrderingMode}'.");
            }
        }

        /// <summary>
        /// Used only by GetPreferencesPackage. Badge and TextColor are the only V193 alert modes it
        /// accepts.
        /// </summary>
        private static AlertMessageDisplayMode GetModelAlertMessageDisplayMode(V193AlertMessageDisplayMode alertMessageDisplayMode)
        {
            switch (alertMessageDisplayMode)
            {
                case V193AlertMessageDisplayMode.Badge:
                    return AlertMessageDisplayMode.Badge;
                case V193AlertMessageDisplayMode.TextColor:
                    return AlertMessageDisplayMode.TextColor;
                // A stored alert mode outside Badge and TextColor fails the whole conversion here.
                default:
                    throw new ArgumentException($@"Cannot convert alert message display mode for unknown value '{alertMessageDisplayMode}'.");
            }
        }

        #endregion
    }
}
