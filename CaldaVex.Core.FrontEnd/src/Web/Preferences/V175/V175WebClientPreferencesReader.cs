/*
 * Reads the v17.5 web client preferences from a custom-preferences environment. A string stored
 * under a fixed key is loaded, decoded by the injected repository translator into a repository
 * DSO, and mapped field by field into a V175WebClientPreferencesPackage. IsReadableAsync is the
 * probe: it loads the value and turns a missing or empty value, or any of five known load
 * exceptions, into a rejection instead of throwing. ReadAsync runs that probe first and throws
 * ArgumentException if it rejects, then loads the value a second time and decodes it. Load
 * failures become DataReadException with Unknown, and decode or mapping failures become
 * DataReadException with InvalidData.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V175;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V175
{
    /// <summary>
    /// Apart from the translator set in the constructor, the reader keeps no state between calls;
    /// every field is static, constant or readonly.
    /// </summary>
    internal sealed class V175WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V175WebClientPreferencesPackage>
    {
        /// <summary>
        /// Shared by the readable status, every rejection and the read result, so all of them name
        /// the same operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription
            = new ReadOperationDescription("Read Web Client Preferences v17.5");
        /// <summary>
        /// The key passed to LoadCustomPreferenceAsync by both IsReadableAsync and ReadAsync; it is
        /// also quoted in every load-failure message.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v175";
        private readonly IRepositoryTranslator repositoryTranslator;
        private const string OperationName = "Read Web Client Preferences v17.5";

        public V175WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            // Fails at construction, so DecodeV175Preferences can use the translator without
            // checking it for null.
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Returns a rejecting status instead of throwing for the cases it knows, so a caller can
        /// probe a reader without exception handling. Any other exception type from the load passes
        /// through unchanged. Only presence is tested here, so a non-empty string counts as
        /// readable even if it later fails to decode.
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
                // ObjectDisposedException derives from InvalidOperationException, so this clause
                // has to stay ahead of the InvalidOperationException one; otherwise a disposed
                // environment would be reported with the current-state reason.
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
                // This is the only rejection that embeds the environment's failure code, which is
                // formatted into the '{1}' slot of the message.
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

            // Reached only when a non-empty value loaded without exception; this constructor form
            // carries no rejection.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <summary>
        /// The caller gets either a fully decoded package or an exception; no partial package is
        /// returned.
        /// </summary>
        public async Task<ReadResult<V175WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // The readability check does its own load, so a failing environment shows up here
            // first as a rejection. It is reported as ArgumentException, not DataReadException,
            // because this throw sits outside the try below.
            var readableStatus = await IsReadableAsync(environment);
            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" +
                                            string.Join(", ", readableStatus.RejectedOperations) + "'.");
            }

            try
            {
                // The value is loaded again instead of being reused from the check, so the decode
                // works on whatever this second load returns.
                var encodedPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                var package = DecodeV175Preferences(encodedPreferences);
                return new ReadResult<V175WebClientPreferencesPackage>(package, ReadOperationDescription);
            }
            catch (ObjectDisposedException ex)
            {
                // These are the same exception types, in the same order, as in IsReadableAsync.
                // Here each becomes a DataReadException that keeps the original as its inner
                // exception and carries ReadPreferencesFailureReason.Unknown.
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
                // Unlike the rejection text in IsReadableAsync, this message leaves out the
                // failure code; the code is still reachable through the inner exception.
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
        /// The three enum fields go through decoders that throw ArgumentException on unknown
        /// values, and the two booleans are copied as they are. This method runs inside the try of
        /// DecodeV175Preferences, so those throws are reported as InvalidData.
        /// </summary>
        private static V175WebClientPreferencesPackage GetPreferencesPackage(V175WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // The enums are decoded in field order, so if several stored values are unknown, the
            // layout's exception is the one that surfaces.
            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var conversationsOrderingModeType = DecodeConversationsOrderingModeType(repositoryDso.ConversationsOrderingMode);
            var titlebarNotifications = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;
            
            return new V175WebClientPreferencesPackage(messageLayoutType, markingAsReadModeType, conversationsOrderingModeType, titlebarNotifications, hideOfflineContacts);
        }

        /// <summary>
        /// An unknown stored layout value throws ArgumentException, which DecodeV175Preferences
        /// reports to the caller as InvalidData.
        /// </summary>
        private static V175MessageLayoutType DecodeMessageLayoutType(V175MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V175MessageLayoutTypeDso.ParagraphLayout:
                    return V175MessageLayoutType.ParagraphLayout;
                case V175MessageLayoutTypeDso.TableLayout:
                    return V175MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{messageLayoutTypeDso}'.");
            }
        }

        /// <summary>
        /// The two known values map across by name. Any other value, such as an out-of-range number
        /// held in the DSO enum, throws ArgumentException.
        /// </summary>
        private static V175MarkingAsReadModeType DecodeMarkingAsReadModeType(V175MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V175MarkingAsReadModeTypeDso.Automatic:
                    return V175MarkingAsReadModeType.Automatic;
                case V175MarkingAsReadModeTypeDso.Manual:
                    return V175MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeTypeDso}'.");
            }
        }

        /// <summary>
        /// MostRecentMessage and Alphabetical map across by name; anything else throws
        /// ArgumentException.
        /// </summary>
        private static V175ConversationsOrderingMode DecodeConversationsOrderingModeType(
            V175ConversationsOrderingModeDso conversationsOrderingModeDso)
        {
            switch (conversationsOrderingModeDso)
            {
                case V175ConversationsOrderingModeDso.MostRecentMessage:
                    return V175ConversationsOrderingMode.MostRecentMessage;
                case V175ConversationsOrderingModeDso.Alphabetical:
                    return V175ConversationsOrderingMode.Alphabetical;
                default:
                    throw new ArgumentException($"Cannot convert conversations ordering mode for unkown type '{conversationsOrderingModeDso}'.");
            }
        }

        /// <summary>
        /// Translator failures and ArgumentException from the enum decoders become
        /// DataReadException with InvalidData.
        /// </summary>
        private V175WebClientPreferencesPackage DecodeV175Preferences(string encodedPreferencesString)
        {
            // This check runs before the try, so whatever it throws is not handled by the catch
            // clauses below.
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                var repositoryPackage =
                    repositoryTranslator.Decode<V175WebClientPreferencesPackageDso>(encodedPreferencesString);

                return GetPreferencesPackage(repositoryPackage);
            }
            catch (SerializationException ex)
            {
                // An InvalidCastException as the inner cause selects the alpha-version message.
                // Either message leads to the same InvalidData reason.
                var explanation = ex.InnerException is InvalidCastException
                    ? "Could not deserialize V175 preferences as they appear to be from an alpha version. See the inner exception for details."
                    : "Could not deserialize V175 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(explanation, ex, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException ex)
            {
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not deserialize V175 web preferences as the repository data could not be " +
                    "translated. See the inner exception for details.",
                    ex,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException ex)
            {
                // This catches every ArgumentException raised inside the try, from the translator
                // as well as from the enum decoders, and reports each one as an unmapped value.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not decode V175 web preferences as they contain a value with no known " +
                    "mapping. See the inner exception for details.",
                    ex,
                    ReadPreferencesFailureReason.InvalidData);
            }
        }
    }
}
