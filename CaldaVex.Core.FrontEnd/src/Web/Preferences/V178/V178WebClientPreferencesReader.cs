/*
 * Reads V178 web client preferences from a custom preferences environment, where they are stored
 * as an encoded string under a single key. IsReadableAsync loads that string and turns a missing
 * or empty value, or any of five known load exceptions, into a rejection status instead of
 * throwing. ReadAsync runs that check first, then loads the string again and decodes it through
 * the repository translator into a storage object. Each enum of that object then goes through an
 * explicit switch into the V178 package. Load failures become DataReadException with mostly
 * Unknown reasons, while decode and mapping failures become DataReadException with InvalidData.
 */
using System;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V178;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V178
{
    /// <summary>
    /// V178 reader.
    /// </summary>
    internal sealed class V178WebClientPreferencesReader : 
        IReader<IReadableCustomPreferencesEnvironment, V178WebClientPreferencesPackage> {
        // Web specific preferences data should stay in this namespace so upgrade from web to native.

        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription(OperationName);

        private const string PreferenceKey = "mlweb.preferences.v178";
        /// <summary>
        /// Both values are compile-time constants, so the static ReadOperationDescription field
        /// above can use OperationName even though it is declared first.
        /// </summary>
        private const string OperationName = "Read Web Client Preferences v17.8";

        /// <summary>
        /// Used only by DecodeV178Preferences to turn the stored string into a
        /// V178WebClientPreferencesPackageDso.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Initialises a new instance of the <see cref="V178WebClientPreferencesReader"/> class.
        /// </summary>
        /// <param name="repositoryTranslator">Repository translator.</param>
        public V178WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // Checked here so that the decode step never runs without a translator.
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <inheritdoc />
        public async Task<ReadableStatus> IsReadableAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            // ObjectDisposedException derives from InvalidOperationException, so its handler has
            // to stay ahead of the InvalidOperationException one; the compiler rejects the reverse
            // order. Exception types not listed here still propagate to the caller.
            try
            {
                string v178Preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                if (String.IsNullOrEmpty(v178Preferences))
                {
                    string log = String.Format(
                        "The value for the preferences with the expected key '{0}' is '{1}'.",
                        PreferenceKey, v178Preferences == null ? "<none>" : "<empty>");
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
                }
            }
            catch (ObjectDisposedException)
            {
                string log = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as" +
                    " the environment has been disposed.",
                    PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
            }
            catch (InvalidOperationException)
            {
                string log = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as" +
                    " the environment cannot load preferences in its current state.",
                    PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
            }
            catch (NotSupportedException)
            {
                string log = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as" +
                    " the environment does not support loading preferences.",
                    PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
            }
            catch (PreferencesLoadException exception)
            {
                // The environment's failure code goes into the log text, but the status itself
                // does not distinguish between these rejection causes.
                string log = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as" +
                    " the environment encountered an error with code '{1}'.",
                    PreferenceKey, exception.FailureReason);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
            }
            catch (TimeoutException)
            {
                string log = String.Format(
                    "The value for the preferences with the expected key '{0}' could not be loaded as" +
                    " the operation to load preferences timed out.",
                    PreferenceKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, log));
            }

            // Reached only when a non-empty value was loaded; this status carries the description
            // without any rejection.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <inheritdoc />
        public async Task<ReadResult<V178WebClientPreferencesPackage>> ReadAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");

            // The readability check loads the value once and the try block below loads it again,
            // so every ReadAsync call performs two loads. The ArgumentException below is thrown
            // outside the try, so it reaches the caller unwrapped and lists every rejected
            // operation.
            ReadableStatus readableStatus = await IsReadableAsync(environment);
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException(
                    "This reader cannot read the environment due to '" +
                    String.Join(", ", readableStatus.RejectedOperations) + "'.");
            }

            try
            {
                // This second load can still fail, or can return something different from the
                // first, which is why the same exception types are handled again below.
                string encodedPreferencesString =
                    await environment.LoadCustomPreferenceAsync(PreferenceKey);
                // Any failure to decode or map the value comes out of DecodeV178Preferences as a
                // DataReadException with InvalidData.
                var preferences = DecodeV178Preferences(encodedPreferencesString);

                return new ReadResult<V178WebClientPreferencesPackage>(preferences, ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                // Every load failure is reported as Unknown except one. A PreferencesLoadException
                // whose FailureReason is InvalidData keeps InvalidData; any other
                // PreferencesLoadException becomes Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    String.Format(
                        "The value for the preferences with the expected key '{0}' could not be loaded as" +
                        " the environment has been disposed.",
                        PreferenceKey),
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    String.Format(
                        "The value for the preferences with the expected key '{0}' could not be loaded as" +
                        " the environment cannot load preferences in its current state. See the inner" +
                        " exception for details.",
                        PreferenceKey),
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    String.Format(
                        "The value for the preferences with the expected key '{0}' could not be loaded as" +
                        " the environment does not support loading preferences.",
                        PreferenceKey),
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    String.Format(
                        "The value for the preferences with the expected key '{0}' could not be loaded as" +
                        " the environment encountered an error. See the inner exception for details.",
                        PreferenceKey),
                    exception,
                    exception.FailureReason == PreferencesOperationFailureReason.InvalidData
                        ? ReadPreferencesFailureReason.InvalidData
                        : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    String.Format(
                        "The value for the preferences with the expected key '{0}' could not be loaded as" +
                        " the operation to load preferences timed out.",
                        PreferenceKey),
                    exception,
                    ReadPreferencesFailureReason.Unknown);
            }
        }

        // Mapping methods

        private static V178WebClientPreferencesPackage GetPreferencesPackage(
            V178WebClientPreferencesPackageDso repositoryDso)
        {
            // Each enum is decoded through an explicit switch, so an unrecognised stored value
            // throws ArgumentException, which DecodeV178Preferences reports as InvalidData.
            AssertionHelper.NotNull(repositoryDso, "repositoryDso");

            // Decode enums
            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            // Both of these switches, like the layout one, throw ArgumentException on an unnamed
            // value, so a single bad field fails the whole read.
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var conversationsOrderingMode = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);

            // Directly copy bools
            var titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            var showDayBreakHeaders = repositoryDso.ShowDayBreakHeaders;
            // Unlike the V176 to V178 upgrade, which supplies a default, this value is read from
            // the stored data and must be one of the two named modes.
            var messageWhitespaceMode = DecodeMessageWhitespaceMode(repositoryDso.MessageWhitespaceMode);

            // Arguments are positional and several share the bool type, so their order has to
            // follow the package constructor exactly.
            return new V178WebClientPreferencesPackage(
                messageLayoutType,
                markingAsReadModeType,
                conversationsOrderingMode,
                titlebarNotificationsEnabled,
                hideOfflineContacts,
                showDayBreakHeaders,
                messageWhitespaceMode);
        }

        /// <summary>
        /// Maps by member name from the storage enum to the domain enum; for example, a stored
        /// TableLayout becomes TableLayout.
        /// </summary>
        private static V178MessageLayoutType DecodeMessageLayoutType(
            V178MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V178MessageLayoutTypeDso.ParagraphLayout:
                    return V178MessageLayoutType.ParagraphLayout;
                case V178MessageLayoutTypeDso.TableLayout:
                    return V178MessageLayoutType.TableLayout;
                // Any integer stored under a value that is not a named member ends up here, and
                // DecodeV178Preferences reports it as InvalidData.
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot convert marking as read mode type for unknown type '{0}'.", messageLayoutTypeDso));
            }
        }

        private static V178MarkingAsReadModeType DecodeMarkingAsReadModeType(
            V178MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V178MarkingAsReadModeTypeDso.Automatic:
                    return V178MarkingAsReadModeType.Automatic;
                case V178MarkingAsReadModeTypeDso.Manual:
                    return V178MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot convert marking as read mode type for unknown type '{0}'.", markingAsReadModeTypeDso));
            }
        }

        private static V178ConversationsOrderingMode DecodeConversationsOrderingModeType(
            V178ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V178ConversationsOrderingModeDso.MostRecentMessage:
                    return V178ConversationsOrderingMode.MostRecentMessage;
                case V178ConversationsOrderingModeDso.Alphabetical:
                    return V178ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot convert conversations ordering mode for unknown type '{0}'.", conversationsOrderingModeDso));
            }
        }

        /// <summary>
        /// Only Expanded and Collapsed are accepted; any other stored value throws, and
        /// DecodeV178Preferences wraps it as InvalidData.
        /// </summary>
        private static V178MessageWhitespaceMode DecodeMessageWhitespaceMode(
            V178MessageWhitespaceModeDso messageWhitespaceMode)
        {
            switch (messageWhitespaceMode)
            {
                case V178MessageWhitespaceModeDso.Expanded:
                    return V178MessageWhitespaceMode.Expanded;
                case V178MessageWhitespaceModeDso.Collapsed:
                    return V178MessageWhitespaceMode.Collapsed;
                default:
                    throw new ArgumentException(String.Format(
                        "Cannot convert message whitespace mode for unknown type '{0}'.", messageWhitespaceMode));
            }
        }

        /// <summary>
        /// Wraps three failure kinds into one DataReadException with InvalidData. These are
        /// serializer errors, translator errors, and ArgumentException from the enum switches in
        /// GetPreferencesPackage.
        /// </summary>
        private V178WebClientPreferencesPackage DecodeV178Preferences(string encodedPreferencesString)
        {
            AssertionHelper.NotNull(encodedPreferencesString, "encodedPreferencesString");

            try
            {
                var repositoryDso = repositoryTranslator.Decode<V178WebClientPreferencesPackageDso>(
                    encodedPreferencesString);
                return GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException exception)
            {
                // A SerializationException whose inner exception is an InvalidCastException gets
                // the alpha-version message; every other serialization failure gets the generic
                // one. Both use InvalidData as the reason.
                var message =
                    exception.InnerException is InvalidCastException
                        ? "Could not deserialize V178 preferences as they appear to be from an alpha version." +
                          " See the inner exception for details."
                        :
                        "Could not deserialize V178 web preferences. See the inner exception for details.";

                throw new DataReadException<ReadPreferencesFailureReason>(
                    message,
                    exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not deserialize V178 web preferences as the repository data could not be translated." +
                    " See the inner exception for details.",
                    exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException exception)
            {
                // This handler catches the ArgumentException thrown by the mapping switches, and
                // also any raised inside the translator's Decode call.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not decode V178 web preferences as they contain a value with no known mapping." +
                    " See the inner exception for details.",
                    exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}
