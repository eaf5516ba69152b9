/*
 * Reads the v17.6 web client preferences stored under a fixed key in a custom-preferences
 * environment. The string is decoded with the injected repository translator into a v17.6 DSO and
 * mapped into a V176WebClientPreferencesPackage. IsReadableAsync loads the value and reports a
 * missing or empty value, or one of five known load exceptions, as a rejecting ReadableStatus.
 * ReadAsync calls it first, throws ArgumentException on rejection, then loads again and decodes.
 * Load failures are rethrown as DataReadException with Unknown, and translation or enum-mapping
 * failures as DataReadException with InvalidData.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V176;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V176
{
    /// <summary>
    /// Holds only the translator given at construction; no per-read state is kept.
    /// </summary>
    internal sealed class V176WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V176WebClientPreferencesPackage>
    {
        /// <summary>
        /// One description is reused for the readable status, every rejection and the read result.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription
            = new ReadOperationDescription("Read Web Client Preferences v17.6");
        /// <summary>
        /// The key differs from the v17.5 reader's, so each version's data is looked up separately.
        /// An environment holding only v17.5 data is rejected by this reader.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v176";
        private readonly IRepositoryTranslator repositoryTranslator;
        private const string OperationName = "Read Web Client Preferences v17.6";

        public V176WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // Rejected at construction, so DecodeV176Preferences can call the translator without a
            // null check.
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Only tests that a non-empty value loads; nothing is decoded. A value that is present but
        /// malformed is therefore reported as readable and fails later in ReadAsync with
        /// InvalidData.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            try
            {
                var encodedPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                if (string.IsNullOrEmpty(encodedPreferences))
                {
                    var reason = "The value for the preferences with the expected key '" + PreferenceKey +
                                 "' is '" + (encodedPreferences == null ? "<none>" : "<empty>") + "'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                // This clause precedes the InvalidOperationException one because
                // ObjectDisposedException is a subclass of it. In the other order, disposal would
                // get the current-state message.
                var reason = "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                             "loaded as the environment has been disposed.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                var reason = "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                             "loaded as the environment cannot load preferences in its current state.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                var reason = "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                             "loaded as the environment does not support loading preferences.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException ex)
            {
                // The exception's failure code is written into the message; this is the only
                // reason here that depends on the exception's content.
                var reason = string.Format(
                    "The value for the preferences with the expected key '{0}' could not be " +
                    "loaded as the environment encountered an error with code '{1}'.",
                    PreferenceKey, ex.FailureReason);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                var reason = "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                             "loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Reached only after a non-empty value loaded without any of the caught exceptions.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// Precondition: the environment must pass IsReadableAsync. Otherwise ArgumentException is
        /// thrown with the rejections joined by ", ".
        /// </summary>
        public async Task<ReadResult<V176WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // This check triggers its own load, so a successful read calls
            // LoadCustomPreferenceAsync twice.
            var readableStatus = await IsReadableAsync(environment);
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" +
                                            string.Join(", ", readableStatus.RejectedOperations) + "'.");
            }

            try
            {
                // The package is decoded from this second load, not from the value the check saw.
                var encodedPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                var package = DecodeV176Preferences(encodedPreferences);
                return new ReadResult<V176WebClientPreferencesPackage>(package, ReadOperationDescription);
            }
            catch (ObjectDisposedException ex)
            {
                // Each load failure keeps its original exception as the inner exception and is
                // tagged ReadPreferencesFailureReason.Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                    "loaded as the environment has been disposed.",
                    ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                    "loaded as the environment cannot load preferences in its current state. See the inner " +
                    "exception for details.",
                    ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                    "loaded as the environment does not support loading preferences.",
                    ex,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException ex)
            {
                // The failure code is not in this message; it is reachable through the inner
                // exception.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                    "loaded as the environment encountered an error. See the inner exception for details.",
                    ex,
                    (ex.FailureReason == PreferencesOperationFailureReason.ConnectionFailure)
                        ? ReadPreferencesFailureReason.Unknown
                        : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "The value for the preferences with the expected key '" + PreferenceKey + "' could not be " +
                    "loaded as the operation to load preferences timed out.",
                    ex,
                    ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Copies ShowDayBreakHeaders straight from the DSO, whereas the upgrader supplies a
        /// default for it. The enum fields go through decoders that throw ArgumentException on
        /// unknown values, which DecodeV176Preferences turns into InvalidData.
        /// </summary>
        private static V176WebClientPreferencesPackage GetPreferencesPackage(V176WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // Enums are decoded in field order, so when more than one stored value is unknown, the
            // layout's exception is the one reported.
            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var conversationsOrderingModeType = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            var titlebarNotifications = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            var showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;

            return new V176WebClientPreferencesPackage(
                messageLayoutType,
                markingAsReadModeType,
                conversationsOrderingModeType,
                titlebarNotifications,
                hideOfflineContacts,
                showDayBreakHeaders);
        }

        /// <summary>
        /// Unknown stored values throw ArgumentException. DecodeV176Preferences wraps it as
        /// DataReadException.
        /// </summary>
        private static V176MessageLayoutType DecodeMessageLayoutType(V176MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V176MessageLayoutTypeDso.ParagraphLayout:
                    return V176MessageLayoutType.ParagraphLayout;
                case V176MessageLayoutTypeDso.TableLayout:
                    return V176MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{messageLayoutTypeDso}'.");
            }
        }

        /// <summary>
        /// Automatic and Manual map across by name; other values throw ArgumentException.
        /// </summary>
        private static V176MarkingAsReadModeType DecodeMarkingAsReadModeType(V176MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V176MarkingAsReadModeTypeDso.Automatic:
                    return V176MarkingAsReadModeType.Automatic;
                case V176MarkingAsReadModeTypeDso.Manual:
                    return V176MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeTypeDso}'.");
            }
        }
        /// <summary>
        /// MostRecentMessage and Alphabetical map across; any other value throws ArgumentException.
        /// </summary>
        private static V176ConversationsOrderingMode DecodeConversationsOrderingModeType(
            V176ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V176ConversationsOrderingModeDso.MostRecentMessage:
                    return V176ConversationsOrderingMode.MostRecentMessage;
                case V176ConversationsOrderingModeDso.Alphabetical:
                    return V176ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($"Cannot convert conversations ordering mode for unknown type '{conversationsOrderingModeDso}'.");
            }
        }
        /// <summary>
        /// SerializationException, RepositoryTranslationException and ArgumentException from the
        /// enum decoders become InvalidData.
        /// </summary>
        private V176WebClientPreferencesPackage DecodeV176Preferences(string encodedPreferencesString)
        {
            // This check runs before the try, so its failure is not turned into InvalidData by the
            // catch clauses below.
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                var repositoryPackage =
                    repositoryTranslator.Decode<V176WebClientPreferencesPackageDso>(encodedPreferencesString);

                return GetPreferencesPackage(repositoryPackage);
            }
            catch (SerializationException ex)
            {
                // An InvalidCastException inside the serialization error selects the alpha-version
                // message. Both messages lead to InvalidData.
                var explanation = ex.InnerException is InvalidCastException
                    ? "Could not deserialize V176 preferences as they appear to be from an alpha version. See the inner exception for details."
                    : "Could not deserialize V176 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(explanation, ex, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not deserialize V176 web preferences as the repository data could not be " +
                    "translated. See the inner exception for details.",
                    ex,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException ex)
            {
                // Catches every ArgumentException thrown within the try, whether from the
                // translator or from the three enum decoders, and reports it as a value with no
                // known mapping.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not decode V176 web preferences as they contain a value with no known " +
                    "mapping. See the inner exception for details.",
                    ex,
                    ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}
