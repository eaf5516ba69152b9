using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// Reader for the v2.5 Apple notification preferences.
    /// </summary>
    internal sealed class V25AppleNotificationPreferencesReader
        : IReader<IReadableCustomPreferencesEnvironment, V25AppleNotificationPreferencesPackage>
    {
        /// <summary>
        /// The preference key used to load and save the v2.5 Apple notification preferences under.
        /// </summary>
        private const string PreferenceKey = "mlm.notifications.v25.apple";

        /// <summary>
        /// The operation description for this operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read Apple Notification Preferences v2.5");

        /// <summary>
        /// The operation name used for logging.
        /// </summary>
        private const string OperationName = "Read Apple Notification Preferences v2.5";

        /// <summary>
        /// A repository translator for decoding binary information.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        /// <summary>
        /// Initializes a new instance of the <see cref="V25AppleNotificationPreferencesReader"/> class.
        /// </summary>
        /// <param name="repositoryTranslator">
        /// A repository translator for decoding binary information.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="repositoryTranslator"/> is <c>null</c>.
        /// </exception>
        public V25AppleNotificationPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        /// <inheritdoc/>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="environment"/> is <c>null</c>.
        /// </exception>
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            // Check input
            AssertionHelper.NotNull(environment, nameof(environment));

            // Load preferences
            try
            {
                // The value is loaded here only to test for presence; ReadAsync loads it again, so
                // the store is queried twice per read.
                var value = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // Return an unreadable status report if the value does not exist
                if (string.IsNullOrEmpty(value))
                {
                    // Null and empty are reported separately so the rejection tells a missing key
                    // apart from a stored blank value.
                    var reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(value == null ? "<none>" : "<empty>")}'.";
                    var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                    return new ReadableStatus(rejection);
                }
            }
            catch (ObjectDisposedException)
            {
                // Each load failure becomes a rejection rather than an exception, so callers can
                // probe readability without handling store errors.
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (InvalidOperationException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (NotSupportedException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (PreferencesLoadException exception)
            {
                // The failure code from the store is kept in the reason text, since the rejection
                // has no other field for it.
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{exception.FailureReason}'.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }
            catch (TimeoutException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                return new ReadableStatus(rejection);
            }

            // Return a readable status report.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <inheritdoc/>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="environment"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Thrown when the reader cannot read the environment; see
        /// <see cref="IsReadableAsync(IReadableCustomPreferencesEnvironment)"/>.
        /// </exception>
        /// <exception cref="DataReadException">
        /// Thrown when an error occurred while reading the data.
        /// </exception>
        public async Task<ReadResult<V25AppleNotificationPreferencesPackage>> ReadAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            // Check input
            AssertionHelper.NotNull(environment, nameof(environment));

            // Verify whether we can read the environment
            var isReadable = await IsReadableAsync(environment);
            // ReadAsync refuses an unreadable environment with ArgumentException, so
            // DataReadException below only covers failures that happen after the check passed.
            if (!isReadable.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" +
                                            string.Join(",", isReadable.RejectedOperations) + "'.");
            }

            // Read notification preferences
            try
            {
                // The value can change between the readability check and this second load; a null
                // here fails the null assertion in DecodeV25Preferences.
                var preferencesToRead = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                var readPreferences = DecodeV25Preferences(preferencesToRead);
                return new ReadResult<V25AppleNotificationPreferencesPackage>(readPreferences, ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                var message =
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                var message =
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                var message =
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException exception)
            {
                var message =
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.";
                // Only a rejected load maps to Unauthorized; every other store failure code
                // becomes Unknown.
                var loadPreferencesFailureReason = (ReadPreferencesFailureReason)(exception.FailureReason == PreferencesOperationFailureReason.RequestFailure
                    ? ReadPreferencesFailureReason.Unknown
                    : ReadPreferencesFailureReason.Unknown);
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, loadPreferencesFailureReason);
            }
            catch (TimeoutException exception)
            {
                var message =
                    $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Converts a repository <see cref="AppleNotificationPreferencesPackageDso"/> to a
        /// <see cref="V25AppleNotificationPreferencesPackage"/> instance.
        /// </summary>
        /// <param name="repositoryDso">
        /// The repository DSO.
        /// </param>
        /// <returns>
        /// The decoded data.
        /// </returns>
        private static V25AppleNotificationPreferencesPackage GetPreferencesPackage(AppleNotificationPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // Select is deferred, so each chat entry is converted only when ChatPreferences is
            // enumerated, and it is converted again on every enumeration; a null chat entry throws
            // then, not here.
            return new V25AppleNotificationPreferencesPackage(
                ConvertAppleGlobalNotificationMode(repositoryDso.GlobalNotificationMode),
                repositoryDso.ChatPreferences.Select(DecodeNotificationPreferenceDso));
        }

        /// <summary>
        /// Converts a repository DSO Apple global notification mode to a domain Apple global notification mode.
        /// </summary>
        /// <param name="mode">The repository DSO.</param>
        /// <returns>The decoded data.</returns>
        private static V25AppleGlobalNotificationMode ConvertAppleGlobalNotificationMode(AppleGlobalNotificationModeDso mode)
        {
            // An unrecognised stored global mode falls back to LiveStream instead of failing the
            // read.
            switch (mode)
            {
                case AppleGlobalNotificationModeDso.LiveStream:
                    return V25AppleGlobalNotificationMode.LiveStream;
                case AppleGlobalNotificationModeDso.Group:
                    return V25AppleGlobalNotificationMode.Group;
                case AppleGlobalNotificationModeDso.Custom:
                    return V25AppleGlobalNotificationMode.Custom;
                default:
                    return V25AppleGlobalNotificationMode.LiveStream;
            }
        }

        /// <summary>
        /// Converts a repository <see cref="AppleChatSpecificNotificationPreferenceDso"/> to a
        /// <see cref="V25AppleChatSpecificNotificationPreference"/> instance.
        /// </summary>
        /// <param name="notificationPreferenceDso">
        /// The repository DSO.
        /// </param>
        /// <returns>
        /// The decoded notification preference.
        /// </returns>
        private static V25AppleChatSpecificNotificationPreference DecodeNotificationPreferenceDso(
            AppleChatSpecificNotificationPreferenceDso notificationPreferenceDso)
        {
            AssertionHelper.NotNull(notificationPreferenceDso, nameof(notificationPreferenceDso));

            return new V25AppleChatSpecificNotificationPreference(notificationPreferenceDso.Id,
                ConvertCustomNotificationMode(notificationPreferenceDso.CustomNotificationMode));
        }

        /// <summary>
        /// Converts a repository DSO Apple custom notification mode to a domain Apple custom notification mode.
        /// </summary>
        /// <param name="mode">The repository DSO.</param>
        /// <returns>The decoded data.</returns>
        private static V25AppleCustomNotificationMode ConvertCustomNotificationMode(AppleCustomNotificationModeDso mode)
        {
            // An unrecognised stored chat mode falls back to None, the same value as an explicit
            // None.
            switch (mode)
            {
                case AppleCustomNotificationModeDso.All:
                    return V25AppleCustomNotificationMode.All;
                case AppleCustomNotificationModeDso.Alert:
                    return V25AppleCustomNotificationMode.Alert;
                case AppleCustomNotificationModeDso.None:
                    return V25AppleCustomNotificationMode.None;
                default:
                    return V25AppleCustomNotificationMode.None;
            }
        }

        /// <summary>
        /// Decodes a <see cref="V25AppleNotificationPreferencesPackage"/> object from a serialized version of a
        /// <see cref="AppleNotificationPreferencesPackageDso"/> object.
        /// </summary>
        /// <param name="preferencesString">
        /// The serialized <see cref="AppleNotificationPreferencesPackageDso"/> object.
        /// </param>
        /// <returns>
        /// The decoded data.
        /// </returns>
        /// <exception cref="DataReadException">
        /// Thrown when the serialised data could not be deserialized or translated.
        /// </exception>
        private V25AppleNotificationPreferencesPackage DecodeV25Preferences(string preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try
            {
                // Errors raised later, while the deferred chat list is enumerated, are not caught
                // here and so are not wrapped as DataReadException.
                return GetPreferencesPackage(repositoryTranslator.Decode<AppleNotificationPreferencesPackageDso>(preferencesString));
            }
            catch (SerializationException exception)
            {
                var message =
                    string.Format(CultureInfo.CurrentCulture, "Cannot read notification preferences as the preferences could not be deserialized. See the inner exception for details.");
                // Unlike the other failures in this reader, decode failures use
                // ReadNotificationPreferencesFailureReason rather than
                // ReadPreferencesFailureReason.
                throw new DataReadException<ReadNotificationPreferencesFailureReason>(message, exception, ReadNotificationPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                // A translation failure is also classed as InvalidData here, while the mobile
                // preferences reader classes it as Unknown.
                throw new DataReadException<ReadNotificationPreferencesFailureReason>(
                    "Cannot read notification preferences as the preferences could not be translated. See the inner exception for details.",
                    exception, ReadNotificationPreferencesFailureReason.InvalidData);
            }
        }
    }
}
