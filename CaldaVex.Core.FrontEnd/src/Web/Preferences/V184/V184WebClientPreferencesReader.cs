/*
 * Reads v18.4 web client preferences, stored as one encoded string under a fixed key in a
 * custom-preferences environment, using the same check-then-read flow as the v17.3 reader over a
 * larger record. IsReadableAsync only confirms that a non-empty value can be loaded, and reports
 * an empty value or any of five known load failures as a rejection. ReadAsync repeats that check,
 * loads the value again, decodes it into a v18.4 DSO with the repository translator and maps it
 * onto a nine-field domain package: four fields go through enum switches and five are copied
 * directly. Bad stored data ends as DataReadException with failure reason InvalidData.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V184;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V184
{
    internal sealed class V184WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V184WebClientPreferencesPackage>
    {
        /// <summary>
        /// Stores the translator, which only DecodeV184Preferences uses.
        /// </summary>
        public V184WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Does not decode, so passing this check does not guarantee that ReadAsync succeeds.
        /// Exception types other than the five caught here are not turned into rejections and
        /// propagate.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            try
            {
                var encodedWebClientPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey).ConfigureAwait(continueOnCapturedContext: false);

                if (string.IsNullOrEmpty(encodedWebClientPreferences))
                {
                    var reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(encodedWebClientPreferences == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                // Must stay before the InvalidOperationException handler; ObjectDisposedException
                // derives from it and would otherwise be reported as a state problem.
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException loadException)
            {
                // Puts the environment's failure code into the reason text only; the code does not
                // change the status.
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{loadException.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // We have sufficient to read the data; we'll let the read itself determine if we can translate it.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Re-runs the readiness check, so the environment is asked for the value twice per
        /// successful read. A failure on the first load surfaces as ArgumentException, and one on
        /// the second as DataReadException.
        /// </summary>
        public async Task<ReadResult<V184WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            var readableStatus = await IsReadableAsync(environment).ConfigureAwait(continueOnCapturedContext: false);
            if (!readableStatus.IsReadable)
            {
                // The rejections are joined with a comma and a space to build the message.
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(", ", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                // The decoded value is the result of this second load, not the value seen by the
                // check.
                var encodedWebClientPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey).ConfigureAwait(continueOnCapturedContext: false);
                return new ReadResult<V184WebClientPreferencesPackage>(DecodeV184Preferences(encodedWebClientPreferences),
                    ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                // As in IsReadableAsync, this handler must come before the
                // InvalidOperationException one. These wrappers keep the original as the inner
                // exception and pass no failure reason.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.",
                    exception);
            }
            catch (InvalidOperationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.",
                    exception);
            }
            catch (NotSupportedException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.",
                    exception);
            }
            catch (PreferencesLoadException loadException)
            {
                // Maps the environment's code: InvalidData stays InvalidData, and any other code
                // becomes Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.",
                    loadException,
                    failureReason: loadException.FailureReason == PreferencesOperationFailureReason.InvalidData ? ReadPreferencesFailureReason.InvalidData : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.",
                    exception);
            }
        }

        /// <summary>
        /// Decodes the four enum settings through the switches below and copies the other five
        /// fields unchanged. Any unmapped enum value throws ArgumentException, which
        /// DecodeV184Preferences reports as InvalidData.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "False positive, there's no over complicated code intention here. There's no actual inheritance here, just overridden methods.")]
        private static V184WebClientPreferencesPackage GetPreferencesPackage(V184WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var conversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            var titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            var showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            var messageDisplayMode = DecodeMessageDisplayMode(repositoryDso.MessageDisplayMode);
            var showUnreadConversationsAtTopOfDock = repositoryDso.ShowUnreadConversationsAtTopOfDock;
            var showDockProfilePictures = repositoryDso.ShowDockProfilePictures;

            // The arguments are positional, so their order must match the package constructor; a
            // swapped pair of same-typed values would compile without any warning.
            return new V184WebClientPreferencesPackage(
                messageLayoutType,
                markingAsReadModeType,
                conversationsOrderingMode,
                titlebarNotificationsEnabled,
                hideOfflineContacts,
                showDayBreakHeaders,
                messageDisplayMode,
                showUnreadConversationsAtTopOfDock,
                showDockProfilePictures);
        }

#pragma warning disable 6506
        /// <summary>
        /// Name-based mapping of the two layouts; an undefined stored value falls to the default
        /// and throws.
        /// </summary>
        private static V184MessageLayoutType DecodeMessageLayoutType(
            V184MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V184MessageLayoutTypeDso.ParagraphLayout:
                    return V184MessageLayoutType.ParagraphLayout;
                case V184MessageLayoutTypeDso.TableLayout:
                    return V184MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{messageLayoutTypeDso}'.");
            }
        }
#pragma warning restore 6506

#pragma warning disable 6506
        /// <summary>
        /// Accepts only Automatic and Manual; any other value throws.
        /// </summary>
        private static V184MarkingAsReadModeType DecodeMarkingAsReadModeType(
            V184MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V184MarkingAsReadModeTypeDso.Automatic:
                    return V184MarkingAsReadModeType.Automatic;
                case V184MarkingAsReadModeTypeDso.Manual:
                    return V184MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeTypeDso}'.");
            }
        }
#pragma warning restore 6506

#pragma warning disable 6506
        /// <summary>
        /// MostRecentMessage and Alphabetical map one to one; anything else throws
        /// ArgumentException.
        /// </summary>
        private static V184ConversationsOrderingMode DecodeConversationsOrderingModeType(
            V184ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V184ConversationsOrderingModeDso.MostRecentMessage:
                    return V184ConversationsOrderingMode.MostRecentMessage;
                case V184ConversationsOrderingModeDso.Alphabetical:
                    return V184ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($"Cannot convert conversations ordering mode for unknown type '{conversationsOrderingModeDso}'.");
            }
        }
#pragma warning restore 6506

#pragma warning disable 6506
        /// <summary>
        /// The only three-way mapping in this reader: Expanded, Collapsed and ProfilePictures are
        /// accepted, and any other value throws.
        /// </summary>
        private static V184MessageDisplayMode DecodeMessageDisplayMode(
            V184MessageDisplayModeDso messageDisplayMode)
        {
            switch (messageDisplayMode)
            {
            case V184MessageDisplayModeDso.Expanded:
                return V184MessageDisplayMode.Expanded;
            case V184MessageDisplayModeDso.Collapsed:
                return V184MessageDisplayMode.Collapsed;
            case V184MessageDisplayModeDso.ProfilePictures:
                return V184MessageDisplayMode.ProfilePictures;
            default:
                throw new ArgumentException($"Cannot convert message whitespace mode for unknown type '{messageDisplayMode}'.");
            }
        }
#pragma warning restore 6506

        /// <summary>
        /// Shared description attached to every rejection and every successful result from this
        /// reader.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read Web Client Preferences v18.4");

        /// <summary>
        /// Converts the stored string to the domain package; translation, serialization and mapping
        /// failures all become DataReadException with reason InvalidData.
        /// </summary>
        private V184WebClientPreferencesPackage DecodeV184Preferences(string encodedPreferencesString)
        {
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                return GetPreferencesPackage(repositoryTranslator.Decode<V184WebClientPreferencesPackageDso>(encodedPreferencesString));
            }
            catch (SerializationException exception)
            {
                // An InvalidCastException inside the SerializationException selects the
                // alpha-version message; only the text changes, not the failure reason.
                var alpha1Error = exception.InnerException is InvalidCastException;
                var reason = alpha1Error
                    ? "Could not deserialize V184 preferences as they appear to be from an alpha version. See the inner exception for details."
                    : "Could not deserialize V184 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(reason,
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                // Covers translator failures reported as RepositoryTranslationException, again
                // marked as invalid data.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not deserialize V184 web preferences as the repository data could not be translated. See the inner exception for details.",
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException exception)
            {
                // Catches the ArgumentException from the enum switches, so an unknown stored
                // member counts as invalid data and not as a caller error.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not decode V184 web preferences as they contain a value with no known mapping. See the inner exception for details.",
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
        }

        /// <summary>
        /// Kept separate from the v17.3 key, so data saved in each format is read only by the
        /// reader for that version.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v184";
        private const string OperationName = "Read Web Client Preferences v18.4";

        /// <summary>
        /// Assigned once in the constructor and read only when decoding.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;
    }
}
