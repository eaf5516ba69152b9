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
    /// Encodes web client preferences version 19.3 to and from instances of <see cref="IReadableCustomPreferencesEnvironment"/>.
    /// </summary>
    /// <remarks>
    /// This reader is thread-safe.
    /// </remarks>
    internal sealed class V193WebClientPreferencesReader : IReader<
            IReadableCustomPreferencesEnvironment, V193WebClientPreferencesPackage>
    {
        /// <summary>
        /// The key that represents the web client preferences 19.3 preference.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v193";

        /// <summary>
        /// The name of the read operation performed by this reader.
        /// </summary>
        private const string OperationName = "Read Web Client Preferences v19.3";

        /// <summary>
        /// A <see cref="IReadOperationDescription"/> with the description "Read Web Client Preferences v19.3".
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read Web Client Preferences v19.3");

        /// <summary>
        /// Used to decode data from the repository and migrate the data to the <see cref="RepositoryDsos"/> types.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Creates a new <see cref="V193WebClientPreferencesReader"/> to read web preferences from an
        /// <see cref="IReadableCustomPreferencesEnvironment"/> according to the V193 version of the preferences.
        /// </summary>
        /// <param name="repositoryTranslator">Used to decode data from the repository.</param>
        /// <exception cref="ArgumentNullException"><paramref name="repositoryTranslator"/> is
        /// <see langword="null"/>.</exception>
        public V193WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // The reader holds no mutable state besides this field, which is set once here; that
            // is what lets one instance be shared across concurrent calls.
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <inheritdoc/>
        public async Task<ReadableStatus> IsReadableAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            // The null check runs before the try block, so a null environment surfaces as an
            // exception rather than as a rejected status.
            AssertionHelper.NotNull(environment, nameof(environment));

            // Each expected load failure is turned into a rejection with a reason string instead
            // of propagating, so callers can probe readability without handling exceptions.
            // Exception types not listed here still propagate.
            try
            {
                // This load result is discarded; ReadAsync loads the key a second time, so the
                // store is hit twice for one read.
                var value = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // A missing key (null) and a stored empty string are both rejected. The empty case
                // matters because the writer stores an empty string when serialization fails.
                if (string.IsNullOrEmpty(value))
                {
                    var reason = $"The value for the preferences with the expected " +
                                 $"key '{PreferenceKey}' is '{(value == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                        reason));
                }
            }
            catch (ObjectDisposedException)
            {
                var reason = $"The value for the preferences with the expected " +
                             $"key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    reason));
            }
            catch (InvalidOperationException)
            {
                var reason = $"The value for the preferences with the expected " +
                             $"key '{PreferenceKey}' could not be loaded as the environment cannot load " +
                             $"preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    reason));
            }
            catch (NotSupportedException)
            {
                var reason = $"The value for the preferences with the expected " +
                             $"key '{PreferenceKey}' could not be loaded as the environment does not support " +
                             $"loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    reason));
            }
            catch (PreferencesLoadException ex)
            {
                // The failure reason code is only embedded in the text here; ReadAsync is where it
                // is mapped to a typed read failure reason.
                var reason = $"The value for the preferences with the expected " +
                             $"key '{PreferenceKey}' could not be loaded as the environment encountered an error " +
                             $"with code '{ex.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    reason));
            }
            catch (TimeoutException)
            {
                var reason = $"The value for the preferences with the expected " +
                             $"key '{PreferenceKey}' could not be loaded as the operation to load preferences " +
                             $"timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription,
                    reason));
            }

            // Reaching this line means a non-empty value exists under the key. Whether it decodes
            // as 19.3 data is not checked until ReadAsync.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <inheritdoc/>
        public async Task<ReadResult<V193WebClientPreferencesPackage>> ReadAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            // This precondition is checked again here because ReadAsync is public and does not
            // rely on IsReadableAsync alone.
            AssertionHelper.NotNull(environment, nameof(environment));

            // Ensure readable
            var readableStatus = await IsReadableAsync(environment);
            // A non-readable environment is treated as a caller error (ArgumentException), not as
            // a DataReadException. Callers are expected to call IsReadableAsync first to avoid
            // this.
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException(
                    $"This reader cannot read the environment due to " +
                    $"'{string.Join(", ", readableStatus.RejectedOperations)}'.");
            }

            // The value is loaded again after the readability check, so it can differ from what
            // IsReadableAsync saw. The same exception types are caught here and rethrown as
            // DataReadException.
            try
            {
                // If the value became null between the two loads, the null check in
                // DecodeV193Preferences throws before decoding.
                var value = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // Decode failures from DecodeV193Preferences are already DataReadException, so the
                // catch blocks below do not wrap them a second time.
                return new ReadResult<V193WebClientPreferencesPackage>(DecodeV193Preferences(value),
                    ReadOperationDescription);
            }
            catch (ObjectDisposedException ex)
            {
                // Load failures other than a PreferencesLoadException carrying InvalidData are all
                // reported with the Unknown reason.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected " +
                                                                          $"key '{PreferenceKey}' could not be loaded as the environment has been disposed.",
                    ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected " +
                                                                          $"key '{PreferenceKey}' could not be loaded as the environment cannot load preferences " +
                                                                          $"in its current state. See the inner exception for details.",
                    ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected " +
                                                                          $"key '{PreferenceKey}' could not be loaded as the environment does not " +
                                                                          $"support loading preferences.",
                    ex, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException ex)
            {
                // Only an environment InvalidData code is kept as InvalidData; every other
                // environment code collapses to Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected " +
                                                                          $"key '{PreferenceKey}' could not be loaded as the environment encountered an error. " +
                                                                          $"See the inner exception for details.", ex,
                    ex.FailureReason == PreferencesOperationFailureReason.InvalidData
                        ? ReadPreferencesFailureReason.InvalidData
                        : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected " +
                                                                          $"key '{PreferenceKey}' could not be loaded as the operation to load preferences " +
                                                                          $"timed out.", ex, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Creates a <see cref="V193WebClientPreferencesPackage"/> from the given
        /// <see cref="V193WebClientPreferencesPackageDso"/>.
        /// </summary>
        /// <param name="repositoryDso">The <see cref="V193WebClientPreferencesPackageDso"/> to use to create the
        /// <see cref="V193WebClientPreferencesPackage"/>.</param>
        /// <returns>The created <see cref="V193WebClientPreferencesPackage"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="repositoryDso"/> is not valid.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="repositoryDso"/> is <see langword="null"/>.
        /// </exception>
        private static V193WebClientPreferencesPackage GetPreferencesPackage(
            V193WebClientPreferencesPackageDso repositoryDso)
        {
            // Each enum field is decoded through a strict switch, so any stored value outside the
            // known members throws ArgumentException. DecodeV193Preferences reports that exception
            // to the ReadAsync caller as an InvalidData read failure.
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));
            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadMode = DecodeMarkingAsReadMode(repositoryDso.MarkingAsReadMode);
            var conversationsOrderingMode =
                DecodeConversationsOrderingMode(repositoryDso.ConversationsOrderingMode);
            var disableTitlebarNotifications = repositoryDso.DisableTitlebarNotifications;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            var hideDayBreakHeaders = repositoryDso.HideDayBreakHeaders;
            // The stored field is named MessageDisplayMode, but in the package it is passed in the
            // whitespace-mode position; the writer reads it back from MessageWhitespaceMode.
            var messageWhitespaceMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            var unreadConversationsGroupingMode =
                DecodeUnreadConversationsGroupingMode(repositoryDso.UnreadConversationsGroupingMode);
            var hideDockProfilePictures = repositoryDso.HideDockProfilePictures;
            var contactsOrderingMode =
                DecodeContactsOrderingModeType(repositoryDso.ContactsOrderingMode);
            var playSoundNotificationsWhenFocused = repositoryDso.PlaySoundNotificationsWhenFocused;
            var playSoundNotificationsWhenSendingMessage =
                repositoryDso.PlaySoundNotificationsWhenSendingMessage;
            var hideMessageSeparators = repositoryDso.HideMessageSeparators;
            var hideUserColors = repositoryDso.HideUserColors;
            var enableUnreadMessageReminder = repositoryDso.EnableUnreadMessageReminder;
            var hideEmojisFromEmoticons = repositoryDso.HideEmojisFromEmoticons;
            var alertMessageDisplayMode = DecodeAlertMessageDisplayMode(repositoryDso.AlertMessageDisplayMode);
            // The constructor arguments are positional, and alertMessageDisplayMode comes before
            // hideEmojisFromEmoticons. Any reordering here must match the package constructor's
            // parameter order, not the order in which values were read.
            return new V193WebClientPreferencesPackage(messageLayoutType, markingAsReadMode,
                conversationsOrderingMode, disableTitlebarNotifications, hideOfflineContacts,
                hideDayBreakHeaders, messageWhitespaceMode, unreadConversationsGroupingMode,
                hideDockProfilePictures, contactsOrderingMode,
                playSoundNotificationsWhenFocused,
                playSoundNotificationsWhenSendingMessage, hideMessageSeparators,
                hideUserColors, enableUnreadMessageReminder, alertMessageDisplayMode, hideEmojisFromEmoticons);
        }

        /// <summary>
        /// Decodes an instance of a type of <see cref="V193MessageLayoutTypeDso"/> to the corresponding
        /// <see cref="V193MessageLayoutType"/> value.
        /// </summary>
        /// <param name="messageLayoutTypeDso">The value to decode.</param>
        /// <returns>The decoded <see cref="V193MessageLayoutType"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="messageLayoutTypeDso"/> is not concrete.</exception>
        private static V193MessageLayoutType DecodeMessageLayoutType(
            V193MessageLayoutTypeDso messageLayoutTypeDso)
        {
            // Every Decode method maps members by name one to one. A member added to a Dso enum
            // without a case here makes stored data containing it unreadable. The writer's Encode
            // methods must stay the mirror image so that a round trip preserves every value.
            switch (messageLayoutTypeDso)
            {
                case V193MessageLayoutTypeDso.ParagraphLayout:
                    return V193MessageLayoutType.ParagraphLayout;
                case V193MessageLayoutTypeDso.TableLayout:
                    return V193MessageLayoutType.TableLayout;
                // This default also catches undefined numeric values, because C# enums can hold
                // any value of their underlying type.
                default:
                    throw new ArgumentException(
                        $"Cannot convert marking as read mode type for unknown value '{messageLayoutTypeDso}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of <see cref="V193MarkingAsReadModeDso"/> to the corresponding
        /// <see cref="V193MarkingAsReadMode"/> value.
        /// </summary>
        /// <param name="markingAsReadModeTypeDso">The value to decode.</param>
        /// <returns>The decoded <see cref="V193MarkingAsReadMode"/> value.</returns>
        /// <exception cref="ArgumentException"><paramref name="markingAsReadModeTypeDso"/> is not concrete.
        /// </exception>
        private static V193MarkingAsReadMode DecodeMarkingAsReadMode(
            V193MarkingAsReadModeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V193MarkingAsReadModeDso.Automatic:
                    return V193MarkingAsReadMode.Automatic;
                case V193MarkingAsReadModeDso.Manual:
                    return V193MarkingAsReadMode.Manual;
                default:
                    throw new ArgumentException(
                        $"Cannot convert marking as read mode type for unknown value '{markingAsReadModeTypeDso}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of type of <see cref="V193ConversationsOrderingModeDso"/> to the corresponding
        /// <see cref="V193ConversationsOrderingMode"/> value.
        /// </summary>
        /// <param name="conversationsOrderingModeDso">The value to decode.</param>
        /// <returns>The decoded <see cref="V193ConversationsOrderingMode"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="conversationsOrderingModeDso"/> is not concrete.
        /// </exception>
        private static V193ConversationsOrderingMode DecodeConversationsOrderingMode(
            V193ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V193ConversationsOrderingModeDso.MostRecentMessage:
                    return V193ConversationsOrderingMode.MostRecentMessage;
                case V193ConversationsOrderingModeDso.Alphabetical:
                    return V193ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(
                        $"Cannot convert conversations ordering mode for unknown value '{conversationsOrderingModeDso}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of <see cref="V193UnreadConversationsGroupingModeDso"/> to the corresponding
        /// <see cref="V193UnreadConversationsGroupingMode"/> value.
        /// </summary>
        /// <param name="unreadConversationsGroupingModeDso">The value to decode.</param>
        /// <returns>The decoded <see cref="V193UnreadConversationsGroupingMode"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="unreadConversationsGroupingModeDso"/> is not concrete.
        /// </exception>
        private static V193UnreadConversationsGroupingMode DecodeUnreadConversationsGroupingMode(
            V193UnreadConversationsGroupingModeDso unreadConversationsGroupingModeDso)
        {
            switch (unreadConversationsGroupingModeDso)
            {
                case V193UnreadConversationsGroupingModeDso.Grouped:
                    return V193UnreadConversationsGroupingMode.Grouped;
                case V193UnreadConversationsGroupingModeDso.Ungrouped:
                    return V193UnreadConversationsGroupingMode.Ungrouped;
                default:
                    throw new ArgumentException(
                        $"Cannot convert unread conversations grouping mode for unknown value '{unreadConversationsGroupingModeDso}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of <see cref="V193MessageDisplayModeDso"/> to the corresponding
        /// <see cref="V193MessageDisplayMode"/> value.
        /// </summary>
        /// <param name="messageDisplayMode">The value to decode.</param>
        /// <returns>The decoded <see cref="V193MessageDisplayMode"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="messageDisplayMode"/> is not concrete.
        /// </exception>
        private static V193MessageDisplayMode DecodeMessageDisplayMode(
            V193MessageDisplayModeDso messageDisplayMode)
        {
            // This is the only enum with three members. All three must be listed in both this
            // method and EncodeMessageWhitespaceMode.
            switch (messageDisplayMode)
            {
                case V193MessageDisplayModeDso.Expanded:
                    return V193MessageDisplayMode.Expanded;
                case V193MessageDisplayModeDso.Collapsed:
                    return V193MessageDisplayMode.Collapsed;
                case V193MessageDisplayModeDso.ProfilePictures:
                    return V193MessageDisplayMode.ProfilePictures;
                default:
                    throw new ArgumentException(
                        $"Cannot convert message whitespace mode for unknown value '{messageDisplayMode}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of <see cref="V193ContactsOrderingModeDso"/> to the corresponding
        /// <see cref="V193ContactsOrderingMode"/> value.
        /// </summary>
        /// <param name="contactsOrderingModeDso">The value to decode.</param>
        /// <returns>The decoded <see cref="V193ContactsOrderingMode"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="contactsOrderingModeDso"/> is not concrete.
        /// </exception>
        private static V193ContactsOrderingMode DecodeContactsOrderingModeType(
            V193ContactsOrderingModeDso contactsOrderingModeDso)
        {
            switch (contactsOrderingModeDso)
            {
                case V193ContactsOrderingModeDso.Alphabetical:
                    return V193ContactsOrderingMode.Alphabetical;
                case V193ContactsOrderingModeDso.Presence:
                    return V193ContactsOrderingMode.Presence;
                default:
                    throw new ArgumentException(
                        $"Cannot convert contacts ordering mode for unknown value '{contactsOrderingModeDso}'.");
            }
        }

        /// <summary>
        /// Decodes an instance of <see cref="V193AlertMessageDisplayModeDso"/> to the corresponding
        /// <see cref="V193AlertMessageDisplayMode"/> value.
        /// </summary>
        /// <param name="alertMessageDisplayMode">The value to decode.</param>
        /// <returns>The decoded <see cref="V193AlertMessageDisplayMode"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="alertMessageDisplayMode"/> is not concrete.
        /// </exception>
        private static V193AlertMessageDisplayMode DecodeAlertMessageDisplayMode(
            V193AlertMessageDisplayModeDso alertMessageDisplayMode)
        {
            switch (alertMessageDisplayMode)
            {
                case V193AlertMessageDisplayModeDso.Badge:
                    return V193AlertMessageDisplayMode.Badge;
                case V193AlertMessageDisplayModeDso.TextColor:
                    return V193AlertMessageDisplayMode.TextColor;
                default:
                    throw new ArgumentException(
                        $"Cannot convert alert message display mode for unknown value '{alertMessageDisplayMode}'.");
            }
        }

        /// <summary>
        /// Decodes the given value from the repository as a
        /// <see cref="V193WebClientPreferencesPackageDso"/> using
        /// <see cref="repositoryTranslator"/>.
        /// </summary>
        /// <param name="encodedPreferencesString">The encoded value from the repository.</param>
        /// <returns>The decoded <see cref="V193WebClientPreferencesPackage"/>.</returns>
        /// <exception cref="DataReadException{FailureReasonType}">
        /// There is invalid data in <paramref name="encodedPreferencesString"/> according to V19.3.
        /// See the inner exception for details.
        /// </exception>
        private V193WebClientPreferencesPackage DecodeV193Preferences(
            string encodedPreferencesString)
        {
            // Null is rejected here so that the translator is never asked to decode null.
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                // SerializationException, RepositoryTranslationException and an ArgumentException
                // from the enum decoding in GetPreferencesPackage are turned into InvalidData read
                // failures.
                var repositoryDso = repositoryTranslator
                    .Decode<V193WebClientPreferencesPackageDso>(encodedPreferencesString);
                return GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException ex)
            {
                // An inner InvalidCastException is taken as a sign of data in an alpha-format
                // layout, and only the message text changes; the failure reason is InvalidData in
                // both cases.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    ex.InnerException is InvalidCastException
                        ? "Could not deserialize V193 preferences as they appear to be from an alpha version. See the inner exception for details."
                        : "Could not deserialize V193 web preferences. See the inner exception for details.",
                    ex, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"Could not deserialize V193 web preferences as the repository data could not be translated. " +
                    $"See the inner exception for details.", ex, ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    $"Could not decode V193 web preferences as the repository data contains an unknown value. " +
                    $"See the inner exception for details.", ex, ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}
