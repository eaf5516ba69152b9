/*
 * Reads v3.1 generic notification preferences stored as a string under a configured key in a
 * custom-preferences environment. IsReadableAsync loads the value and returns a rejection instead
 * of throwing when the value is null or empty, or when loading fails with one of five handled
 * exceptions. ReadAsync runs that check first, then loads the value a second time. It decodes the
 * value through the repository translator into DSOs and maps those to the v3.1 model. Load
 * failures in ReadAsync become DataReadException with reason Unknown, while decode failures become
 * DataReadException with reason InvalidData under a different reason enum.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V31;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V31
{
    /// <summary>
    /// Reads notification preferences.
    /// </summary>
    internal sealed class V31GenericNotificationPreferencesReader : IReader<IReadableCustomPreferencesEnvironment, V31GenericNotificationPreferencesPackage>
    {
        /// <summary>
        /// This name feeds one shared static description, which is attached to every
        /// ReadableStatus, rejection and ReadResult this reader produces.
        /// </summary>
        private const String OperationName = "Read Generic Notification Preferences v3.1";
        private static readonly IReadOperationDescription ReadOperationDescription = new ReadOperationDescription(OperationName);
        private readonly IRepositoryTranslator repositoryTranslator;
        /// <summary>
        /// The constructor guarantees this is neither null nor empty.
        /// </summary>
        private readonly String customPreferencesKey;

        /// <summary>
        /// Creates a new <see cref="V31GenericNotificationPreferencesReader" />.
        /// </summary>
        /// <param name="repositoryTranslator">The translator to use.</param>
        /// <param name="customPreferencesKey">The key in which the expected preferences payload is stored.</param>
        public V31GenericNotificationPreferencesReader(IRepositoryTranslator repositoryTranslator, String customPreferencesKey)
        {
            AssertionHelper.NotNull(repositoryTranslator, "repositoryTranslator");
            AssertionHelper.NotNullOrEmpty(customPreferencesKey, "customPreferencesKey");
            this.repositoryTranslator = repositoryTranslator;
            this.customPreferencesKey = customPreferencesKey;
        }

        /// <inheritdoc />
        public async Task<ReadableStatus> IsReadableAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");
            try
            {
                // Only presence is checked here. The content is not decoded, so a malformed
                // payload still counts as readable and fails later inside ReadAsync.
                String existingPreferences = await environment.LoadCustomPreferenceAsync(customPreferencesKey);
                if (String.IsNullOrEmpty(existingPreferences))
                {
                    String failureReason = String.Format("The value for the preferences with the expected key '{0}' is '{1}'.", customPreferencesKey, existingPreferences == null ? "<none>" : "<empty>");
                    return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
                }
            }
            catch (ObjectDisposedException)
            {
                String failureReason = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.", customPreferencesKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch (InvalidOperationException)
            {
                String failureReason = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state.", customPreferencesKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch (NotSupportedException)
            {
                String failureReason = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.", customPreferencesKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch (PreferencesLoadException e)
            {
                // The environment's FailureReason code is included in the rejection text.
                // ReadAsync, by contrast, maps every such code to Unknown.
                String failureReason = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error with code '{1}'.", customPreferencesKey, e.FailureReason);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }
            catch (TimeoutException)
            {
                String failureReason = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.", customPreferencesKey);
                return new ReadableStatus(new ReadOperationRejection(ReadOperationDescription, failureReason));
            }

            // Reaching this point means a non-empty value was loaded and no rejection was
            // recorded.
            return new ReadableStatus(ReadOperationDescription);
        }

        /// <inheritdoc />
        public async Task<ReadResult<V31GenericNotificationPreferencesPackage>> ReadAsync(IReadableCustomPreferencesEnvironment environment)
        {
            AssertionHelper.NotNull(environment, "environment");
            // Reusing IsReadableAsync means a rejection surfaces as ArgumentException, with the
            // rejected operations joined by commas in its message.
            ReadableStatus isReadableStatus = await IsReadableAsync(environment);
            if (!isReadableStatus.IsReadable)
            {
                throw new ArgumentException("This reader cannot read the environment due to '" + String.Join(",", isReadableStatus.RejectedOperations) + "'.");
            }

            try
            {
                // The value is loaded again because IsReadableAsync does not return what it
                // loaded, so the environment is queried twice for each read.
                String preferencesString = await environment.LoadCustomPreferenceAsync(customPreferencesKey);
                // Decoding happens inside DecodeV31Preferences, which wraps translator errors with
                // the InvalidData reason.
                return new ReadResult<V31GenericNotificationPreferencesPackage>(DecodeV31Preferences(preferencesString), ReadOperationDescription);
            }
            catch (ObjectDisposedException e)
            {
                String exceptionMessage = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment has been disposed.", customPreferencesKey);
                // Unlike in IsReadableAsync, load failures here throw, and the original exception
                // is kept as the inner exception.
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException e)
            {
                String exceptionMessage = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment cannot load preferences in its current state. See the inner exception for details.", customPreferencesKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException e)
            {
                String exceptionMessage = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment does not support loading preferences.", customPreferencesKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, e, ReadPreferencesFailureReason.Unknown);
            }
            catch (PreferencesLoadException e)
            {
                String exceptionMessage = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the environment encountered an error. See the inner exception for details.", customPreferencesKey);
                // Every environment failure code becomes Unknown.
                ReadPreferencesFailureReason failureReason = ReadPreferencesFailureReason.Unknown;
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, e, failureReason);
            }
            catch (TimeoutException e)
            {
                String exceptionMessage = String.Format("The value for the preferences with the expected key '{0}' could not be loaded as the operation to load preferences timed out.", customPreferencesKey);
                throw new DataReadException<ReadPreferencesFailureReason>(exceptionMessage, e, ReadPreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// The global mode is converted immediately. Chat entries are mapped through a deferred
        /// Select, so their null checks run only on enumeration, after DecodeV31Preferences'
        /// catches have been left.
        /// </summary>
        private static V31GenericNotificationPreferencesPackage GetPreferencesPackage(GenericNotificationPreferencesPackageDso repositoryDso)
        {
            AssertionHelper.NotNull(repositoryDso, "repositoryDso");
            return new V31GenericNotificationPreferencesPackage(ConvertGenericGlobalNotificationMode(repositoryDso.GlobalNotificationMode), repositoryDso.ChatPreferences.Select(DecodeNotificationPreferenceDso));
        }

        /// <summary>
        /// Maps the stored DSO names one to one onto the v3.1 names. An unknown stored value falls
        /// back to LiveStream.
        /// </summary>
        private static V31GenericGlobalNotificationMode ConvertGenericGlobalNotificationMode(GenericGlobalNotificationModeDso mode)
        {
            switch (mode)
            {
                case GenericGlobalNotificationModeDso.LiveStream:
                    return V31GenericGlobalNotificationMode.LiveStream;
                case GenericGlobalNotificationModeDso.All:
                    return V31GenericGlobalNotificationMode.All;
                case GenericGlobalNotificationModeDso.Custom:
                    return V31GenericGlobalNotificationMode.Custom;
                case GenericGlobalNotificationModeDso.Mentions:
                    return V31GenericGlobalNotificationMode.Mentions;
                case GenericGlobalNotificationModeDso.LiveStreamAndMentions:
                    return V31GenericGlobalNotificationMode.LiveStreamAndMentions;
                default:
                    // Default to LiveStream if an unknown mode is encountered.
                    return V31GenericGlobalNotificationMode.LiveStream;
            }
        }

        private static V31GenericChatSpecificNotificationPreference DecodeNotificationPreferenceDso(GenericChatSpecificNotificationPreferenceDso notificationPreferenceDso)
        {
            AssertionHelper.NotNull(notificationPreferenceDso, "notificationPreferenceDso");
            return new V31GenericChatSpecificNotificationPreference(notificationPreferenceDso.Id, ConvertCustomNotificationMode(notificationPreferenceDso.CustomNotificationMode));
        }

        /// <summary>
        /// An unrecognised stored per-chat mode becomes None, the same fallback the v3.1 converter
        /// uses.
        /// </summary>
        private static V31GenericCustomNotificationMode ConvertCustomNotificationMode(GenericCustomNotificationModeDso mode)
        {
            switch (mode)
            {
                case GenericCustomNotificationModeDso.All:
                    return V31GenericCustomNotificationMode.All;
                case GenericCustomNotificationModeDso.Alert:
                    return V31GenericCustomNotificationMode.Alert;
                case GenericCustomNotificationModeDso.None:
                    return V31GenericCustomNotificationMode.None;
                case GenericCustomNotificationModeDso.Mentions:
                    return V31GenericCustomNotificationMode.Mentions;
                case GenericCustomNotificationModeDso.AlertsAndMentions:
                    return V31GenericCustomNotificationMode.AlertsAndMentions;
                default:
                    // Default to None if an unknown mode is encountered.
                    return V31GenericCustomNotificationMode.None;
            }
        }

        /// <summary>
        /// Turns the stored string into a package. Both translator failure kinds are reported as
        /// InvalidData under ReadNotificationPreferencesFailureReason, which is a separate enum
        /// from the ReadPreferencesFailureReason used for load failures.
        /// </summary>
        private V31GenericNotificationPreferencesPackage DecodeV31Preferences(String preferencesString)
        {
            AssertionHelper.NotNull(preferencesString, "preferencesString");
            try
            {
                // The translator first produces a GenericNotificationPreferencesPackageDso, and
                // GetPreferencesPackage then maps it to the v3.1 model.
                return GetPreferencesPackage(repositoryTranslator.Decode<GenericNotificationPreferencesPackageDso>(preferencesString));
            }
            catch (SerializationException e)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>("Cannot read notification preferences as the preferences could not be deserialized. See the inner exception for details.", e, ReadNotificationPreferencesFailureReason.InvalidData);
            }
            catch (RepositoryTranslationException e)
            {
                throw new DataReadException<ReadNotificationPreferencesFailureReason>("Cannot read notification preferences as the preferences could not be translated. See the inner exception for details.", e, ReadNotificationPreferencesFailureReason.InvalidData);
            }
        }
    }
}
