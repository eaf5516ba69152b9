/*
 * Reads the generic notification preferences stored under one fixed key in a custom-preferences
 * environment and turns them into a V27GenericNotificationPreferencesPackage. IsReadableAsync
 * loads the raw string and returns a rejection status, rather than throwing, when the string is
 * null or empty or when loading fails with one of five known exception types. ReadAsync runs that
 * check first and throws ArgumentException on rejection. It then loads the string again and hands
 * it to the injected translator for decoding. The decoded DSO is mapped field by field onto the
 * package, and unrecognised enum values are replaced by fixed defaults.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
    internal sealed class V27GenericNotificationPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V27GenericNotificationPreferencesPackage>
    {
        /// <summary>
        /// The translator is the only per-instance state and is used by every decode, so a null one
        /// fails here rather than at the first read.
        /// </summary>
        public V27GenericNotificationPreferencesReader(IRepositoryTranslator repositoryTranslator)
        {
            AssertionHelper.NotNull(repositoryTranslator, nameof(repositoryTranslator));

            this.repositoryTranslator = repositoryTranslator;
        }

        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // Only these five exception types become rejections; any other exception thrown by the
            // load escapes to the caller.
            try
            {
                var preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                if (string.IsNullOrEmpty(preferencesString))
                {
                    var reason = $"The value for the preferences with the expected key '{PreferenceKey}' is '{(preferencesString == null ? "<none>" : "<empty>")}'.";
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
                }
            }
            catch (ObjectDisposedException)
            {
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
            catch (PreferencesLoadException exception)
            {
                // The environment's failure code is embedded in the rejection text here, whereas
                // ReadAsync uses it to choose the failure reason.
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error with code '{exception.FailureReason}'.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }
            catch (TimeoutException)
            {
                var reason = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, reason));
            }

            // Reaching here means a non-empty string was loaded; the value itself is discarded and
            // only the accepting status is returned.
            return new ReadableStatus(ReadOperationDescription);
        }

        public async Task<ReadResult<V27GenericNotificationPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, nameof(environment));

            // The readable check runs inside the read as well, so a caller that skips
            // IsReadableAsync still gets an ArgumentException instead of a decode attempt on
            // missing data.
            var readableStatus = await this.IsReadableAsync(environment);

            if (!readableStatus.IsReadable)
            {
                throw new ArgumentException($"This reader cannot read the environment due to '{string.Join(",", readableStatus.RejectedOperations)}'.");
            }

            try
            {
                // The value is loaded again rather than reused from the check, so this call can
                // raise the same exceptions, which here are wrapped in DataReadException instead
                // of turned into rejections.
                var preferencesString = await environment.LoadCustomPreferenceAsync(PreferenceKey);

                // DecodeV27Preferences throws DataReadException with
                // ReadNotificationPreferencesFailureReason, a different type argument from the one
                // this method's catch blocks throw.
                var preferences = this.DecodeV27Preferences(preferencesString);
                return new ReadResult<V27GenericNotificationPreferencesPackage>(preferences, ReadOperationDescription);
            }
            catch (ObjectDisposedException exception)
            {
                var message = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment has been disposed.";
                // Disposal, invalid state, unsupported loading and timeouts all map to Unknown;
                // only a PreferencesLoadException can produce InvalidData.
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                var message = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                var message = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment does not support loading preferences.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException exception)
            {
                var message = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the environment encountered an error. See the inner exception for details.";
                // Invalid data reported by the environment is reported as invalid data; every other
                // load failure is reported as unknown.
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, exception.FailureReason == PreferencesOperationFailureReason.InvalidData ? ReadPreferencesFailureReason.InvalidData : ReadPreferencesFailureReason.Unknown);
            }
            catch (TimeoutException exception)
            {
                var message = $"The value for the preferences with the expected key '{PreferenceKey}' could not be loaded as the operation to load preferences timed out.";
                throw new DataReadException<ReadPreferencesFailureReason>(message, exception, ReadPreferencesFailureReason.Unknown);
            }
        }

        private V27GenericNotificationPreferencesPackage DecodeV27Preferences(string preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, nameof(preferencesString));

            try
            {
                // The translator turns the stored string into the repository DSO. Its
                // SerializationException and RepositoryTranslationException are both reported as
                // InvalidData, so the reason alone cannot tell a malformed string apart from a
                // failed translation.
                var repositoryDso = this.repositoryTranslator.Decode<GenericNotificationPreferencesPackageDso>(preferencesString);

                // Exceptions raised while mapping the DSO, such as a failed null check, are not
                // caught here and propagate unchanged.
                return GetPreferencesPackage(repositoryDso);
            }
            catch (SerializationException exception)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>($"Cannot read notification preferences as the preferences could not be deserialized. See the inner exception for details.", exception, ReadNotificationPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException exception)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>($"Cannot read notification preferences as the preferences could not be translated. See the inner exception for details.", exception, ReadNotificationPreferencesFailureReason.InvalidData);
            }
        }

        private static V27GenericNotificationPreferencesPackage GetPreferencesPackage(GenericNotificationPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, nameof(repositoryDso));

            // Select is deferred, so each chat preference is converted when the resulting sequence
            // is enumerated, not during this call; a null entry fails its null check at that later
            // point.
            return new V27GenericNotificationPreferencesPackage(
                ConvertGenericGlobalNotificationMode(repositoryDso.GlobalNotificationMode),
                repositoryDso.ChatPreferences.Select(DecodeNotificationPreferenceDso));
        }

        private static V27GenericGlobalNotificationMode ConvertGenericGlobalNotificationMode(GenericGlobalNotificationModeDso mode)
        {
            // Values outside the named members fall back to LiveStream, so a DSO value cast from
            // an integer with no matching member is read as LiveStream instead of failing.
            switch (mode)
            {
                case GenericGlobalNotificationModeDso.LiveStream:
                    return V27GenericGlobalNotificationMode.LiveStream;

                case GenericGlobalNotificationModeDso.Group:
                    return V27GenericGlobalNotificationMode.Group;

                case GenericGlobalNotificationModeDso.Custom:
                    return V27GenericGlobalNotificationMode.Custom;

                default:
                    return V27GenericGlobalNotificationMode.LiveStream;
            }
        }

        private static V27GenericChatSpecificNotificationPreference DecodeNotificationPreferenceDso(GenericChatSpecificNotificationPreferenceDso notificationPreferenceDso)
        {
            AssertionHelper.NotNull(notificationPreferenceDso, nameof(notificationPreferenceDso));

            // The Id is passed through unchecked; only the DSO object itself is checked for null.
            return new V27GenericChatSpecificNotificationPreference(
                notificationPreferenceDso.Id,
                ConvertCustomNotificationMode(notificationPreferenceDso.CustomNotificationMode));
        }

        private static V27GenericCustomNotificationMode ConvertCustomNotificationMode(GenericCustomNotificationModeDso mode)
        {
            // Unrecognised values fall back to None, which gives the same result as an explicit
            // None.
            switch (mode)
            {
                case GenericCustomNotificationModeDso.All:
                    return V27GenericCustomNotificationMode.All;

                case GenericCustomNotificationModeDso.Alert:
                    return V27GenericCustomNotificationMode.Alert;

                case GenericCustomNotificationModeDso.None:
                    return V27GenericCustomNotificationMode.None;

                default:
                    return V27GenericCustomNotificationMode.None;
            }
        }

        private readonly IRepositoryTranslator repositoryTranslator;
        /// <summary>
        /// This key is used by both the readable check and the actual read, and it is quoted in
        /// every rejection and exception message.
        /// </summary>
        private const string PreferenceKey = "mlm.notifications.v27.generic";
        private const string OperationName = "Read Generic Notification Preferences v2.7";
        /// <summary>
        /// Shared by all instances; the same description is attached to accepting statuses,
        /// rejections and read results.
        /// </summary>
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
    }
}
