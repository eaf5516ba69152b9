/*
 * Reads the v2.10 Apple notification preferences package from a custom-preferences environment,
 * where it is stored as one encoded string under a single key. IsReadableAsync loads that string
 * and turns a missing or empty value, or any of five known load exceptions, into a rejection
 * instead of throwing. ReadAsync runs that check first, then loads the string a second time,
 * decodes it through the injected repository translator and maps the resulting DSO into the domain
 * package. Enum values are converted name for name, and unrecognised values fall back to fixed
 * defaults. Load failures during the read are rethrown as DataReadException with a failure reason.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V210;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V210
{
    internal sealed class V210AppleNotificationPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V210AppleNotificationPreferencesPackage>
    {
        /// <summary>
        /// The writer uses this same key string; the two must stay equal or a package saved by the
        /// writer will not be found here.
        /// </summary>
        private const string PreferenceKey = "mlm.notifications.v210.apple";
        private const string OperationName = "Read Apple Notification Preferences v2.10";

        /// <summary>
        /// One static description is shared by every rejection, status and read result this reader
        /// produces, so callers see a single description for both outcomes.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);

        private readonly IRepositoryTranslator repositoryTranslator;

        public V210AppleNotificationPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// The five caught exception types never escape: each becomes a ReadableStatus holding one
        /// rejection whose reason names the key and the cause. Any other exception from the
        /// environment propagates. A non-empty value counts as readable without being decoded, so a
        /// malformed string passes this check and only fails later inside ReadAsync.
        /// </summary>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            try
            {
                string preference = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                if (string.IsNullOrEmpty(preference))
                {
                    string reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(preference == null ? "<none>" : "<empty>")}'.";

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
            catch (PreferencesLoadException ple)
            {
                // The environment's failure code appears only in the text. Here, Conflict gets no
                // separate treatment, unlike in ReadAsync.
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{ple.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                string reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Reached only when a non-empty string was loaded; this status carries no rejection.
            return new ReadableStatus(ReadOperationDescription);
        }

        public async Task<ReadResult<V210AppleNotificationPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // The preference is loaded once inside this check and again below. The value returned
            // by the second load is the one that gets decoded.
            ReadableStatus readableStatus = await IsReadableAsync(environment);

            if (!readableStatus.IsReadable)
            {
                // A failed check becomes an exception whose message joins all rejected operations
                // with commas. Callers that want a non-throwing path must call IsReadableAsync
                // themselves.
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                string preferences = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // Decoding runs inside this try. Its own failures are thrown as DataReadException
                // carrying ReadNotificationPreferencesFailureReason, not
                // ReadPreferencesFailureReason.
                return new ReadResult<V210AppleNotificationPreferencesPackage>(DecodeV210Preferences(preferences), ReadOperationDescription);
            }
            catch (ObjectDisposedException ode)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.", ode, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ioe)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", ioe, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException nse)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.", nse, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException ple)
            {
                // Only a Conflict code is kept as ReadPreferencesFailureReason.Conflict; every
                // other code becomes Unknown.
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.", ple, ple.FailureReason == PreferencesOperationFailureReason.Conflict ? ReadPreferencesFailureReason.Conflict : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException te)
            {
                throw new DataReadException<ReadPreferencesFailureReason>($"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.", te, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Select is deferred, so each chat DSO is converted, with its null assertion, only when
        /// ChatPreferences is enumerated. That happens after DecodeV210Preferences and its catch
        /// blocks have already returned.
        /// </summary>
        private static V210AppleNotificationPreferencesPackage GetPreferencesPackage(AppleNotificationPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));
            return new V210AppleNotificationPreferencesPackage(ConvertAppleGlobalNotificationMode(repositoryDso.GlobalNotificationMode), repositoryDso.ChatPreferences.Select(DecodeNotificationPreferenceDso));
        }

        /// <summary>
        /// Each of the five known DSO modes maps to the domain mode of the same name. Any other
        /// value, such as an out-of-range integer cast to the enum, becomes LiveStream.
        /// </summary>
        private static V210AppleGlobalNotificationMode ConvertAppleGlobalNotificationMode(AppleGlobalNotificationModeDso mode)
        {
            switch (mode)
            {
                case AppleGlobalNotificationModeDso.LiveStream:
                    return V210AppleGlobalNotificationMode.LiveStream;
                case AppleGlobalNotificationModeDso.Group:
                    return V210AppleGlobalNotificationMode.Group;
                case AppleGlobalNotificationModeDso.Custom:
                    return V210AppleGlobalNotificationMode.Custom;
                case AppleGlobalNotificationModeDso.Mentions:
                    return V210AppleGlobalNotificationMode.Mentions;
                case AppleGlobalNotificationModeDso.LiveStreamAndMentions:
                    return V210AppleGlobalNotificationMode.LiveStreamAndMentions;
                default:
                    return V210AppleGlobalNotificationMode.LiveStream;
            }
        }

        private static V210AppleChatSpecificNotificationPreference DecodeNotificationPreferenceDso(AppleChatSpecificNotificationPreferenceDso notificationPreferenceDso)
        {
            AssertionHelper.NotNull(notificationPreferenceDso, nameof(notificationPreferenceDso));

            return new V210AppleChatSpecificNotificationPreference(notificationPreferenceDso.Id, ConvertCustomNotificationMode(notificationPreferenceDso.CustomNotificationMode));
        }

        /// <summary>
        /// The five per-chat modes map by name, and unknown values fall back to None, a different
        /// default from the global mode's LiveStream.
        /// </summary>
        private static V210AppleCustomNotificationMode ConvertCustomNotificationMode(AppleCustomNotificationModeDso mode)
        {
            switch (mode)
            {
                case AppleCustomNotificationModeDso.All:
                    return V210AppleCustomNotificationMode.All;
                case AppleCustomNotificationModeDso.Alert:
                    return V210AppleCustomNotificationMode.Alert;
                case AppleCustomNotificationModeDso.None:
                    return V210AppleCustomNotificationMode.None;
                case AppleCustomNotificationModeDso.Mentions:
                    return V210AppleCustomNotificationMode.Mentions;
                case AppleCustomNotificationModeDso.AlertsAndMentions:
                    return V210AppleCustomNotificationMode.AlertsAndMentions;
                default:
                    return V210AppleCustomNotificationMode.None;
            }
        }

        /// <summary>
        /// Serializer and translator failures are both reported as InvalidData, so only the inner
        /// exception tells them apart.
        /// </summary>
        private V210AppleNotificationPreferencesPackage DecodeV210Preferences(string preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try
            {
                AppleNotificationPreferencesPackageDso packageDso = repositoryTranslator.Decode<AppleNotificationPreferencesPackageDso>(preferencesString);

                return GetPreferencesPackage(packageDso);
            }
            catch (SerializationException se)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>("Cannot read notification preferences as the preferences could not be deserialized. See the inner exception for details.", se, ReadNotificationPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException rte)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>("Cannot read notification preferences as the preferences could not be translated. See the inner exception for details.", rte, ReadNotificationPreferencesFailureReason.InvalidData);
            }
        }
    }
}
