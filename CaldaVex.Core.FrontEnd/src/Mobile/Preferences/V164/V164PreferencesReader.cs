/*
 * Reads V164 mobile preferences stored as one string under a single custom-preference key and
 * decodes them into a V164PreferencesPackage. IsReadableAsync only checks that a non-empty value
 * can be loaded, and it turns the known load exceptions into a rejection status. ReadAsync calls
 * it first, then loads the value again and decodes it through the repository translator. Every
 * known load or decode failure is wrapped in a DataReadException tagged Unknown or InvalidData.
 * Decoding runs from the string, to a repository DSO, to the domain package, through
 * GetPreferencesPackage and the two per-entry decoders.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V164;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V164
{
    internal sealed class V164PreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V164PreferencesPackage>
    {
        private const string OperationName = "Read Mobile Dock Preferences v16.4";

        /// <summary>
        /// This one description is passed to every readable status, rejection and read result this
        /// reader creates. Callers can therefore match any outcome to this read operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        /// <summary>
        /// Both IsReadableAsync and ReadAsync load this same key, so renaming it changes where the
        /// stored V164 preferences are looked up.
        /// </summary>
        private const string PreferenceKey = "mobile164";

        /// <summary>
        /// Turns the stored string into repository DSOs. It is supplied by the caller, checked for
        /// null, and used only in DecodeV164Preferences.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        public V164PreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Only these five exception types become rejections; any other exception from the load
            // propagates to the caller unchanged.
            try
            {
                string? preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                if (string.IsNullOrEmpty(preferencesString))
                {
                    string reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(preferencesString is null ? "<none>" : "<empty>")}'.";

                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (InvalidOperationException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (NotSupportedException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (PreferencesLoadException exception)
            {
                // The failure code from the preference service appears only in the reason text
                // here. It is not mapped to a failure reason as it is in ReadAsync.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{exception.FailureReason}'.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";

                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Reached only when the load succeeded and returned a non-empty string.
            return new ReadableStatus(ReadOperationDescription);
        }

        public async Task<ReadResult<V164PreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Checking first turns a missing, empty or unloadable value into an ArgumentException
            // before any decoding starts. As a result, the preference is loaded twice on every
            // read.
            ReadableStatus status = await IsReadableAsync(environment);
            if (!status.IsReadable)
            {
                // Thrown before the try block, so it reaches the caller unwrapped. The message
                // joins the rejected operations with commas.
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", status.RejectedOperations)}'.");
            }

            try
            {
                // A load failure here comes after IsReadableAsync has succeeded. It is wrapped in
                // a DataReadException rather than turned into a rejection status.
                string preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // Decode failures are raised by DecodeV164Preferences as DataReadException with
                // their own failure reason. Per-entry decoding is deferred until the returned
                // package is enumerated.
                return new ReadResult<V164PreferencesPackage>(DecodeV164Preferences(preferences), ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                // Each wrapped load failure keeps the original exception as its inner exception.
                // All of them report Unknown except the PreferencesLoadException case below.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.", exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.", exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException exception)
            {
                // Only invalid data from the preference service is reported as invalid data; every
                // other failure code maps to Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.", exception, exception.FailureReason == PreferencesOperationFailureReason.InvalidData ? ReadPreferencesFailureReason.InvalidData : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.", exception, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Builds the package from lazy Select projections, so each contact or group entry is
        /// decoded only when the package's sequences are enumerated. That happens after ReadAsync
        /// has returned and outside its catch blocks, so a null entry trips the per-entry assertion
        /// at that later point.
        /// </summary>
        private static V164PreferencesPackage GetPreferencesPackage(PreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));
            return new V164PreferencesPackage
            (
                repositoryDso.ContactsPreferences.Select(DecodeContactPreferencesDso),
                repositoryDso.GroupsPreferences.Select(DecodeGroupPreferencesDso)
            );
        }

        /// <summary>
        /// Contacts keep only their id and name, while groups below also keep the last-read id.
        /// </summary>
        private static V164ContactPreference DecodeContactPreferencesDso(ContactPreferencesDso chatPreferencesDso)
        {
            AssertionHelper.NotNull(chatPreferencesDso, nameof(chatPreferencesDso));
            return new V164ContactPreference(chatPreferencesDso.Id, chatPreferencesDso.Name);
        }

        private static V164GroupPreference DecodeGroupPreferencesDso(GroupPreferencesDso chatPreferencesDso)
        {
            AssertionHelper.NotNull(chatPreferencesDso, nameof(chatPreferencesDso));
            return new V164GroupPreference(chatPreferencesDso.Id, chatPreferencesDso.Name, chatPreferencesDso.LastReadId);
        }

        /// <summary>
        /// Only the DSO decode and the package construction sit inside this try. A
        /// SerializationException is reported as InvalidData, and a translator failure is reported
        /// as Unknown.
        /// </summary>
        private V164PreferencesPackage DecodeV164Preferences(string preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try
            {
                var repositoryDso = repositoryTranslator.Decode<PreferencesPackageDso>(preferencesString);
                return GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException exception)
            {
                string reason;

                // An inner InvalidCastException changes only the message, which attributes the
                // data to an alpha version; the failure reason stays InvalidData in both branches.
                if (exception.InnerException is InvalidCastException)
                {
                    reason = "Could not deserialize V164 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    reason = "Could not deserialize V164 mobile preferences. See the inner exception for details.";
                }

                throw new DataReadException<ReadPreferencesFailureReason>(reason, exception, ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                // Unlike a serialization error, a translation failure is not treated as bad stored
                // data, so it is tagged Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>("Could not deserialize V164 mobile preferences as the repository data could not be translated. See the inner exception for details.", exception, ReadPreferencesFailureReason.Unknown);
            }
        }
    }
}
