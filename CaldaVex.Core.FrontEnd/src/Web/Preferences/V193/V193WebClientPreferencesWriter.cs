using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V193;
using System;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V193
{
    /// <summary>
    /// Encodes multiple web client preferences package versions to an instance of
    /// <see cref="IWritableCustomPreferencesEnvironment"/>. <see cref="V193WebClientPreferencesPackage"/> should
    /// only be written to environments that only understand how to read the 19.3 preferences or an earlier version.
    /// </summary>
    /// <remarks>
    /// This writer is thread-safe.
    /// </remarks>
    internal sealed class V193WebClientPreferencesWriter : IWriter<IWritableCustomPreferencesEnvironment,
        V193WebClientPreferencesPackage>
    {
        /// <summary>
        /// The key that represents the web client preferences 19.3 preference.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v193";

        /// <summary>
        /// Used to encoded data  from the repository and migrate the data to the <see cref="RepositoryDsos"/>
        /// types.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Creates a new <see cref="V193WebClientPreferencesWriter"/> to encode web preferences by writing to an
        /// <see cref="IWritableCustomPreferencesEnvironment"/> according to the V193 version of the preferences.
        /// </summary>
        /// <param name="repositoryTranslator">Used to encode data from the repository.</param>
        /// <exception cref="ArgumentNullException"><paramref name="repositoryTranslator"/> is
        /// <see langword="null"/>.</exception>
        public V193WebClientPreferencesWriter(IRepositoryTranslator repositoryTranslator)
        {
            // The writer keeps no mutable state besides this field, which is set once here.
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <inheritdoc/>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment,
            V193WebClientPreferencesPackage data)
        {
            // The package argument is not checked here. A null package is rejected inside
            // EncodePreferences, which runs before SaveCustomPreferenceAsync, so nothing is saved
            // in that case.
            AssertionHelper.NotNull(environment, nameof(environment));

            // EncodePreferences runs inside this try block, but ArgumentException is not one of
            // the caught types. An unmapped enum value therefore propagates raw rather than as a
            // DataWriteException.
            try
            {
                // The key must equal the reader's PreferenceKey; the two constants are separate
                // and must be changed together.
                await environment.SaveCustomPreferenceAsync(PreferenceKey, EncodePreferences(data));
            }
            catch (ObjectDisposedException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for " +
                                                                            $"key '{PreferenceKey}' as the environment has been disposed.", ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for " +
                                                                            $"key '{PreferenceKey}' as the environment cannot be written to in its current state. " +
                                                                            $"See the inner exception for details.", ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for " +
                                                                            $"key '{PreferenceKey}' as the environment does not support saving preferences.", ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException ex)
            {
                // Environment failure codes are mapped as follows: Conflict
                // becomes Conflict; InvalidData and InvalidArguments both become InvalidData; anything
                // else becomes Unknown.
                var failureReason = ex.FailureReason ==
                                    PreferencesOperationFailureReason.Conflict
                    ? WritePreferencesFailureReason.Conflict
                    : (ex.FailureReason == PreferencesOperationFailureReason.InvalidData ||
                       ex.FailureReason == PreferencesOperationFailureReason.InvalidArguments
                        ? WritePreferencesFailureReason.InvalidData
                        : WritePreferencesFailureReason.Unknown);
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for " +
                                                                            $"key '{PreferenceKey}' as the environment failed to save preferences. " +
                                                                            $"See the inner exception for details.", ex, failureReason);
            }
            catch (TimeoutException ex)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for " +
                                                                            $"key '{PreferenceKey}' as the operation timed out.", ex,
                    WritePreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193MessageLayoutType"/> to the corresponding
        /// <see cref="V193MessageLayoutTypeDso"/> value.
        /// </summary>
        /// <param name="messageLayoutType">The <seealso cref="V193MessageLayoutType"/> to encode.</param>
        /// <returns>The encoded <seealso cref="V193MessageLayoutTypeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="messageLayoutType"/> is not concrete.
        /// </exception>
        private static V193MessageLayoutTypeDso EncodeMessageLayoutType(
            V193MessageLayoutType messageLayoutType)
        {
            // Every Encode switch must be the exact mirror of the reader's Decode switch. A member
            // encoded here but not decoded there would be written successfully and then fail on
            // read.
            switch (messageLayoutType)
            {
                case V193MessageLayoutType.ParagraphLayout:
                    return V193MessageLayoutTypeDso.ParagraphLayout;
                case V193MessageLayoutType.TableLayout:
                    return V193MessageLayoutTypeDso.TableLayout;
                default:
                    throw new ArgumentException(
                        $"Cannot convert message layout type for unknown type '{messageLayoutType}'.");
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193MarkingAsReadMode"/> to the corresponding
        /// <see cref="V193MarkingAsReadModeDso"/> value.
        /// </summary>
        /// <param name="markingAsReadModeType">The <seealso cref="V193MarkingAsReadMode"/> to encode.</param>
        /// <returns>The encoded <seealso cref="V193MarkingAsReadModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="markingAsReadModeType"/> is not concrete.
        /// </exception>
        private static V193MarkingAsReadModeDso EncodeMarkingAsReadMode(
            V193MarkingAsReadMode markingAsReadModeType)
        {
            switch (markingAsReadModeType)
            {
                case V193MarkingAsReadMode.Automatic:
                    return V193MarkingAsReadModeDso.Automatic;
                case V193MarkingAsReadMode.Manual:
                    return V193MarkingAsReadModeDso.Manual;
                default:
                    throw new ArgumentException(
                        $"Cannot convert marking as read mode type for unknown type '{markingAsReadModeType}'.");
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193ConversationsOrderingMode"/> to the corresponding
        /// <see cref="V193ConversationsOrderingModeDso"/> value.
        /// </summary>
        /// <param name="conversationsOrderingMode"> The <seealso cref="V193ConversationsOrderingMode"/>
        /// to encode.</param>
        /// <returns>The encoded <seealso cref="V193ConversationsOrderingModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="conversationsOrderingMode"/> is not concrete.
        /// </exception>
        private static V193ConversationsOrderingModeDso EncodeConversationsOrderingMode(
            V193ConversationsOrderingMode conversationsOrderingMode)
        {
            switch (conversationsOrderingMode)
            {
                case V193ConversationsOrderingMode.MostRecentMessage:
                    return V193ConversationsOrderingModeDso.MostRecentMessage;
                case V193ConversationsOrderingMode.Alphabetical:
                    return V193ConversationsOrderingModeDso.Alphabetical;
                default:
                    throw new ArgumentException(
                        $"Cannot convert conversations ordering mode for unknown type '{conversationsOrderingMode}'.");
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193UnreadConversationsGroupingMode"/> to the
        /// corresponding <see cref="V193UnreadConversationsGroupingModeDso"/> value.
        /// </summary>
        /// <param name="unreadConversationsGroupingMode"> The
        /// <seealso cref="V193UnreadConversationsGroupingMode"/> to encode.</param>
        /// <returns>The encoded <seealso cref="V193UnreadConversationsGroupingModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="unreadConversationsGroupingMode"/> is not concrete.
        /// </exception>
        private static V193UnreadConversationsGroupingModeDso EncodeUnreadConversationsGroupingMode(
            V193UnreadConversationsGroupingMode unreadConversationsGroupingMode)
        {
            switch (unreadConversationsGroupingMode)
            {
                case V193UnreadConversationsGroupingMode.Grouped:
                    return V193UnreadConversationsGroupingModeDso.Grouped;
                case V193UnreadConversationsGroupingMode.Ungrouped:
                    return V193UnreadConversationsGroupingModeDso.Ungrouped;
                default:
                    throw new ArgumentException(
                        $"Cannot convert unread conversations grouping mode for unknown type '{unreadConversationsGroupingMode}'.");
            }
        }
        
        /// <summary>
        /// Encodes an instance of <see cref="V193MessageDisplayMode"/> to the corresponding
        /// <see cref="V193MessageDisplayModeDso"/> value.
        /// </summary>
        /// <param name="messageWhitespaceMode">The <seealso cref="V193MessageDisplayMode"/> to
        /// encode.</param>
        /// <returns>The encoded <seealso cref="V193MessageDisplayModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="messageWhitespaceMode"/> is not concrete.
        /// </exception>
        private static V193MessageDisplayModeDso EncodeMessageWhitespaceMode(
            V193MessageDisplayMode messageWhitespaceMode)
        {
            // All three display modes must be listed here, matching DecodeMessageDisplayMode in
            // the reader.
            switch (messageWhitespaceMode)
            {
                case V193MessageDisplayMode.Expanded:
                    return V193MessageDisplayModeDso.Expanded;
                case V193MessageDisplayMode.Collapsed:
                    return V193MessageDisplayModeDso.Collapsed;
                case V193MessageDisplayMode.ProfilePictures:
                    return V193MessageDisplayModeDso.ProfilePictures;
                default:
                    throw new ArgumentException(
                        $"Cannot convert conversations ordering mode for unknown type '{messageWhitespaceMode}'.");
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193ContactsOrderingMode"/> to the corresponding
        /// <see cref="V193ContactsOrderingModeDso"/> value.
        /// </summary>
        /// <param name="contactsOrderingMode">The <seealso cref="V193ContactsOrderingMode"/>
        /// to encode.</param>
        /// <returns>The encoded <seealso cref="V193ContactsOrderingModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="contactsOrderingMode"/> is not concrete.
        /// </exception>
        private static V193ContactsOrderingModeDso EncodeContactsOrderingMode(
            V193ContactsOrderingMode contactsOrderingMode)
        {
            switch (contactsOrderingMode)
            {
                case V193ContactsOrderingMode.Alphabetical:
                    return V193ContactsOrderingModeDso.Alphabetical;
                case V193ContactsOrderingMode.Presence:
                    return V193ContactsOrderingModeDso.Presence;
                default:
                    throw new ArgumentException(
                        $"Cannot convert contacts ordering mode for unknown type '{contactsOrderingMode}'.");
            }
        }

        /// <summary>
        /// Encodes an instance of <see cref="V193AlertMessageDisplayMode"/> to the corresponding
        /// <see cref="V193AlertMessageDisplayModeDso"/> value.
        /// </summary>
        /// <param name="alertMessageDisplayMode">The <seealso cref="V193AlertMessageDisplayMode"/>
        /// to encode.</param>
        /// <returns>The encoded <seealso cref="V193AlertMessageDisplayModeDso"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="alertMessageDisplayMode"/> is not concrete.
        /// </exception>
        private static V193AlertMessageDisplayModeDso EncodeAlertMessageDisplayMode(
            V193AlertMessageDisplayMode alertMessageDisplayMode)
        {
            switch (alertMessageDisplayMode)
            {
                case V193AlertMessageDisplayMode.Badge:
                    return V193AlertMessageDisplayModeDso.Badge;
                case V193AlertMessageDisplayMode.TextColor:
                    return V193AlertMessageDisplayModeDso.TextColor;
                default:
                    throw new ArgumentException(
                        $"Cannot convert alert message display mode for unknown mode '{alertMessageDisplayMode}'.");
            }
        }

        /// <summary>
        /// Encodes an <see cref="V193WebClientPreferencesPackage"/> instance to a
        /// <see cref="string"/> according to the V19.3 web client preferences. If there is invalid data which
        /// prevents encoding according to the V19.3 preferences, <see cref="string.Empty"/> is returned.
        /// </summary>
        /// <param name="package">The <see cref="V193WebClientPreferencesPackage"/> to encode.</param>
        /// <returns>The encoded <see cref="V193WebClientPreferencesPackage"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is
        /// <see langword="null"/>.</exception>
        private string EncodePreferences(V193WebClientPreferencesPackage package)
        {
            // A null package throws ArgumentNullException here. That exception is not caught
            // inside this method or in WriteAsync.
            AssertionHelper.NotNull(package, nameof(package));

            // Only SerializationException is swallowed in this block. ArgumentException from the
            // enum encoders escapes to the caller.
            try
            {
                var messageLayoutType = EncodeMessageLayoutType(package.MessageLayoutType);
                var markingAsReadMode = EncodeMarkingAsReadMode(package.MarkingAsReadMode);
                var conversationsOrderingMode =
                    EncodeConversationsOrderingMode(package.ConversationsOrderingMode);
                var disableTitlebarNotifications = package.DisableTitlebarNotifications;
                var hideOfflineContacts = package.HideOfflineContacts;
                var hideDayBreakHeaders = package.HideDayBreakHeaders;
                var messageWhitespaceMode = EncodeMessageWhitespaceMode(package.MessageWhitespaceMode);
                var unreadConversationsGroupingMode =
                    EncodeUnreadConversationsGroupingMode(package.UnreadConversationsGroupingMode);
                var hideDockProfilePictures = package.HideDockProfilePictures;
                var contactsOrderingMode = EncodeContactsOrderingMode(package.ContactsOrderingMode);
                var playSoundNotificationsWhenFocused = package.PlaySoundNotificationsWhenFocused;
                var playSoundNotificationsWhenSendingMessage =
                    package.PlaySoundNotificationsWhenSendingMessage;
                var hideMessageSeparators = package.HideMessageSeparators;
                var hideUserColors = package.HideUserColors;
                var enableUnreadMessageReminder = package.EnableUnreadMessageReminder;
                var hideEmojisFromEmoticons = package.HideEmojisFromEmoticons;
                var alertMessageDisplayMode =
                    EncodeAlertMessageDisplayMode(package.AlertMessageDisplayMode);
                // The initializer assigns by property name, so its order does not matter. Every
                // field of the Dso must still be set here, because an omitted one keeps its
                // default value and is stored silently.
                var repositoryDso = new V193WebClientPreferencesPackageDso
                {
                    AlertMessageDisplayMode = alertMessageDisplayMode,
                    ContactsOrderingMode = contactsOrderingMode,
                    ConversationsOrderingMode = conversationsOrderingMode,
                    DisableTitlebarNotifications = disableTitlebarNotifications,
                    EnableUnreadMessageReminder = enableUnreadMessageReminder,
                    HideDayBreakHeaders = hideDayBreakHeaders,
                    HideDockProfilePictures = hideDockProfilePictures,
                    HideEmojisFromEmoticons = hideEmojisFromEmoticons,
                    HideMessageSeparators = hideMessageSeparators,
                    HideOfflineContacts = hideOfflineContacts,
                    HideUserColors = hideUserColors,
                    PlaySoundNotificationsWhenFocused = playSoundNotificationsWhenFocused,
                    PlaySoundNotificationsWhenSendingMessage =
                        playSoundNotificationsWhenSendingMessage,
                    MarkingAsReadMode = markingAsReadMode,
                    MessageDisplayMode = messageWhitespaceMode,
                    MessageLayoutType = messageLayoutType,
                    UnreadConversationsGroupingMode = unreadConversationsGroupingMode
                };
                return repositoryTranslator.Encode(repositoryDso);
            }
            catch (SerializationException ex)
            {
                // A serialization failure does not fail the write. The empty string is saved under
                // the key, replacing whatever was stored before, and IsReadableAsync then reports
                // the key as '<empty>'.
                Logger.Error($"Failed to serialize web preferences. See the " +
                             $"exception for details. An empty value will be stored.", ex);
                return string.Empty;
            }
        }
    }
}
