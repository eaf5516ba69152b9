using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V25;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// Reader for v2.5 mobile preferences.
    /// </summary>
    internal sealed class V25PreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V25PreferencesPackage>
    {
        #region Constants
        /// <summary>
        /// The preference key used to load and save the v2.5 mobile preferences under.
        /// </summary>
        private const string PreferenceKey = "mobile25";

        /// <summary>
        /// The operation name used for logging.
        /// </summary>
        private const string OperationName = "Read Mobile Dock Preferences v2.5";

        /// <summary>
        /// The operation description for this operation.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription =
            new ReadOperationDescription("Read Mobile Dock Preferences v2.5");
        #endregion

        #region Fields
        /// <summary>
        /// A repository translator for decoding binary information.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="V25PreferencesReader"/> class.
        /// </summary>
        /// <param name="repositoryTranslator">
        /// A repository translator for decoding binary information.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when <paramref name="repositoryTranslator"/> is <c>null</c>.
        /// </exception>
        public V25PreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }
        #endregion

        #region Methods

        #region IReader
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
                // Presence check only; ReadAsync loads the same key a second time.
                var value = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // Return an unreadable status report if the value does not exist
                if (string.IsNullOrEmpty(value))
                {
                    // Null and empty are reported separately to distinguish a missing key from a
                    // stored blank value.
                    var reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(value == null ? "<none>" : "<empty>")}'.";
                    var rejection = new ReadOperationRejection(ReadOperationDescription, reason);
                    return new ReadableStatus(rejection);
                }
            }
            catch (ObjectDisposedException)
            {
                // Load failures become rejections rather than exceptions, so readability can be
                // probed without handling store errors.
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
        public async Task<ReadResult<V25PreferencesPackage>> ReadAsync(
            IReadableCustomPreferencesEnvironment environment)
        {
            // Check input
            AssertionHelper.NotNull(environment, nameof(environment));

            // Verify whether we can read the environment
            var isReadable = await IsReadableAsync(environment);
            // An unreadable environment is reported as ArgumentException, so DataReadException
            // below only covers failures after the check passed.
            if (!isReadable.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" +
                                            string.Join(",", isReadable.RejectedOperations) + "'.");
            }

            // Read mobile preferences
            try
            {
                // The value may change after the readability check; a null here fails the null
                // assertion in DecodeV25Preferences.
                var preferencesToRead = await environment.LoadCustomPreferenceAsync(PreferenceKey);
                var readPreferences = DecodeV25Preferences(preferencesToRead);
                return new ReadResult<V25PreferencesPackage>(readPreferences, ReadOperationDescription);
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
                // Only a rejected load maps to Unauthorized; all other store failure codes become
                // Unknown.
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
        #endregion

        #region Decoding V2 Data
        /// <summary>
        /// Converts a repository <see cref="PreferencesPackageDso"/> to a
        /// <see cref="V25PreferencesPackage"/> instance.
        /// </summary>
        /// <param name="repositoryDso">
        /// The repository DSO.
        /// </param>
        /// <returns>
        /// The decoded data.
        /// </returns>
        private static V25PreferencesPackage GetPreferencesPackage(PreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // All three sequences are deferred; null entries or conversion errors surface on
            // enumeration, outside the DataReadException wrapping in DecodeV25Preferences.
            return new V25PreferencesPackage(repositoryDso.ContactsPreferences.Select(DecodeChatPreferencesDso), repositoryDso.GroupsPreferences.Select(DecodeChatPreferencesDso), repositoryDso.DesktopGroups.Select(DecodeDesktopGroupDso));
        }

        /// <summary>
        /// Converts a repository <see cref="DesktopGroupDso"/> to a
        /// <see cref="V25DesktopGroup"/> instance.
        /// </summary>
        /// <param name="desktopGroupDso">
        /// The repository DSO.
        /// </param>
        /// <returns>
        /// The decoded desktop group.
        /// </returns>
        private static V25DesktopGroup DecodeDesktopGroupDso(DesktopGroupDso desktopGroupDso)
        {
            AssertionHelper.NotNull(desktopGroupDso, nameof(desktopGroupDso));

            return new V25DesktopGroup(desktopGroupDso.GroupId, desktopGroupDso.GroupName);
        }

        /// <summary>
        /// Converts a repository <see cref="ChatPreferencesDso"/> to a
        /// <see cref="V25ChatPreference"/> instance.
        /// </summary>
        /// <param name="chatPreferencesDso">
        /// The repository DSO.
        /// </param>
        /// <returns>
        /// The decoded chat preference.
        /// </returns>
        private static V25ChatPreference DecodeChatPreferencesDso(ChatPreferencesDso chatPreferencesDso)
        {
            AssertionHelper.NotNull(chatPreferencesDso, nameof(chatPreferencesDso));

            return new V25ChatPreference(chatPreferencesDso.Id, chatPreferencesDso.Name, chatPreferencesDso.IsFavorite, chatPreferencesDso.LastReadTime, chatPreferencesDso.LastReadId);
        }

        /// <summary>
        /// Decodes a <see cref="V25PreferencesPackage"/> object from a serialized version of a
        /// <see cref="PreferencesPackageDso"/> object.
        /// </summary>
        /// <param name="preferencesString">
        /// The serialized <see cref="PreferencesPackageDso"/> object.
        /// </param>
        /// <returns>
        /// The decoded mobile preferences.
        /// </returns>
        /// <exception cref="DataReadException">
        /// Thrown when the serialised data could not be deserialized or translated.
        /// </exception>
        private V25PreferencesPackage DecodeV25Preferences(string preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try
            {
                return GetPreferencesPackage(repositoryTranslator.Decode<PreferencesPackageDso>(preferencesString));
            }
            catch (SerializationException exception)
            {
                string message;
                // An InvalidCastException inside the serialization error gets its own message,
                // though both cases are classed as InvalidData.
                if (exception.InnerException is InvalidCastException)
                {
                    message =
                        "Could not deserialize V2 preferences as they appear to be from an alpha version. See the inner exception for details.";
                }
                else
                {
                    message =
                        "Could not deserialize V2 mobile preferences. See the inner exception for details.";
                }
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception,
                    ReadPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                // A translation failure is classed as Unknown here, not InvalidData as in the
                // Apple notification reader.
                throw new DataReadException<ReadPreferencesFailureReason>(
                    "Could not deserialize V2 mobile preferences as the repository data could not be translated. See the inner exception for details.",
                    exception, ReadPreferencesFailureReason.Unknown);
            }
        }
        #endregion
        #endregion
    }
}
