/*
 * Reads v17.3 web client preferences from a custom-preferences environment, where they are stored
 * as one encoded string under a fixed key. IsReadableAsync loads that string and turns an empty
 * value or any of five known load failures into a rejection. ReadAsync repeats that check, loads
 * the string again, decodes it into a DSO through the repository translator and maps the DSO onto
 * the domain package. Undecodable data and unmapped enum values reach callers as DataReadException
 * with failure reason InvalidData.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V173;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V173
{
    internal sealed class V173WebClientPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V173WebClientPreferencesPackage>
    {
        /// <summary>
        /// The translator is stored for DecodeV173Preferences, the only member that uses it.
        /// </summary>
        public V173WebClientPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Only checks that a non-empty value can be loaded and does not decode it, so a readable
        /// status can still be followed by an InvalidData failure in ReadAsync. Exception types
        /// other than the five caught here propagate instead of becoming rejections.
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
                // ObjectDisposedException derives from InvalidOperationException, so this handler
                // has to stay ahead of the InvalidOperationException one, or a disposed
                // environment would be reported as being in the wrong state.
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
                // The environment's failure code only goes into the reason text here; ReadAsync is
                // where that code selects a failure reason.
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
        /// Calls IsReadableAsync first, so a successful read loads the preference twice. A load
        /// failure during the check ends as ArgumentException, and one during the second load ends
        /// as DataReadException.
        /// </summary>
        public async Task<ReadResult<V173WebClientPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            var readableStatus = await IsReadableAsync(environment).ConfigureAwait(continueOnCapturedContext: false);
            if (!readableStatus.IsReadable)
            {
                // An unreadable environment is treated as a caller error and reported as
                // ArgumentException, with the rejections joined by a bare comma, not as
                // DataReadException.
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                // Loaded again instead of reusing the value from the check, so
                // DecodeV173Preferences receives whatever this second load returns.
                var encodedWebClientPreferences = await environment.LoadCustomPreferenceAsync(PreferenceKey).ConfigureAwait(continueOnCapturedContext: false);
                return new ReadResult<V173WebClientPreferencesPackage>(DecodeV173Preferences(encodedWebClientPreferences),
                    ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                // Keeps the same handler order as IsReadableAsync, with the disposed case ahead of
                // InvalidOperationException. These wrappers keep the original exception as the
                // inner exception and pass no failure reason.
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
                // Only a load failure coded InvalidData is reported as InvalidData; every other
                // environment code becomes Unknown.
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
        /// Builds the domain package from a decoded DSO: enum fields go through the switch helpers,
        /// which throw ArgumentException for unmapped values, and the two flags are copied
        /// unchanged. It is called only from DecodeV173Preferences, whose ArgumentException handler
        /// turns those throws into InvalidData.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "False positive, there's no over complicated code intention here. There's no actual inheritance here, just overridden methods.")]
        private static V173WebClientPreferencesPackage GetPreferencesPackage(V173WebClientPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            var messageLayoutType = DecodeMessageLayoutType(repositoryDso.MessageLayoutType);
            var markingAsReadModeType = DecodeMarkingAsReadModeType(repositoryDso.MarkingAsReadModeType);
            var titlebarNotificationsEnabled = repositoryDso.TitlebarNotificationsEnabled;
            var hideOfflineContacts = repositoryDso.HideOfflineContacts;

            return new V173WebClientPreferencesPackage(messageLayoutType,
                markingAsReadModeType,
                titlebarNotificationsEnabled,
                hideOfflineContacts);
        }

#pragma warning disable 6506
        /// <summary>
        /// Maps by member name, so the domain enum need not share numbers with the DSO enum; a
        /// stored value with no DSO member falls to the default and throws.
        /// </summary>
        private static V173MessageLayoutType DecodeMessageLayoutType(
            V173MessageLayoutTypeDso messageLayoutTypeDso)
        {
            switch (messageLayoutTypeDso)
            {
                case V173MessageLayoutTypeDso.ParagraphLayout:
                    return V173MessageLayoutType.ParagraphLayout;
                case V173MessageLayoutTypeDso.TableLayout:
                    return V173MessageLayoutType.TableLayout;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{messageLayoutTypeDso}'.");
            }
        }
#pragma warning restore 6506

#pragma warning disable 6506
        /// <summary>
        /// Same name-based mapping for marking-as-read mode, accepting only Automatic and Manual.
        /// </summary>
        private static V173MarkingAsReadModeType DecodeMarkingAsReadModeType(
            V173MarkingAsReadModeTypeDso markingAsReadModeTypeDso)
        {
            switch (markingAsReadModeTypeDso)
            {
                case V173MarkingAsReadModeTypeDso.Automatic:
                    return V173MarkingAsReadModeType.Automatic;
                case V173MarkingAsReadModeTypeDso.Manual:
                    return V173MarkingAsReadModeType.Manual;
                default:
                    throw new ArgumentException($"Cannot convert marking as read mode type for unknown type '{markingAsReadModeTypeDso}'.");
            }
        }
#pragma warning restore 6506

        /// <summary>
        /// One shared description instance, attached both to rejections and to successful read
        /// results from this reader.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read Web Client Preferences v17.3");

        /// <summary>
        /// Turns the stored string into the domain package and converts each decode or mapping
        /// failure into DataReadException with failure reason InvalidData, which keeps bad stored
        /// data apart from load failures.
        /// </summary>
        private V173WebClientPreferencesPackage DecodeV173Preferences(string encodedPreferencesString)
        {
            AssertionHelper.NotNull(encodedPreferencesString, nameof(encodedPreferencesString));

            try
            {
                return GetPreferencesPackage(repositoryTranslator.Decode<V173WebClientPreferencesPackageDso>(encodedPreferencesString));
            }
            catch (SerializationException exception)
            {
                // A SerializationException wrapping an InvalidCastException gets the alpha-version
                // message. In both cases the failure reason is InvalidData, and the original
                // exception is kept as the inner exception.
                var alpha1Error = exception.InnerException is InvalidCastException;
                var reason = alpha1Error
                    ? "Could not deserialize V173 preferences as they appear to be from an alpha version. See the inner exception for details."
                    : "Could not deserialize V173 web preferences. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(reason,
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>("Could not deserialize V173 web preferences as the repository data could not be translated. See the inner exception for details.",
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
            catch (ArgumentException exception)
            {
                // Reached when a decode helper meets an enum value with no mapping, for example a
                // member present in a DSO enum but absent from its switch.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not decode V173 web preferences as they contain a value with no known mapping. See the inner exception for details.",
                    exception,
                    failureReason: ReadPreferencesFailureReason.InvalidData);
            }
        }

        /// <summary>
        /// This reader looks only under this key, so it sees only data saved in the v17.3 format;
        /// the v18.4 reader uses a separate key.
        /// </summary>
        private const string PreferenceKey = "mlweb.preferences.v173";
        private const string OperationName = "Read Web Client Preferences v17.3";

        /// <summary>
        /// Set once in the constructor and never replaced; used only by DecodeV173Preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;
    }
}
