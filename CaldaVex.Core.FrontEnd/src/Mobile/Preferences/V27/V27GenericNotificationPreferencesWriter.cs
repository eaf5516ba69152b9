/*
 * Converts a version 2.7 generic notification package into its repository DSO, encodes it to a
 * string with the injected translator, and saves that string through the environment under a fixed
 * key. WriteAsync drives this path. EncodePreferences maps the global mode and each chat
 * preference through the static converters, and then the save call runs. Any environment exception
 * from the save is rethrown as a DataWriteException with a failure reason. The converters mirror
 * the reader's mappings name for name, so the three named modes of each kind read back as the same
 * members.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.FrontEnd.Mobile.Preferences.RepositoryDsos.V27;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V27
{
    /// <summary>
    /// Saves a version 2.7 generic notification package under the same key the reader loads from,
    /// and wraps environment failures in DataWriteException.
    /// </summary>
    internal sealed class V27GenericNotificationPreferencesWriter : IWriter<IWritableCustomPreferencesEnvironment, V27GenericNotificationPreferencesPackage>
    {
        /// <summary>
        /// Only the translator is kept. It is used by EncodePreferences, and no other instance
        /// state is held between writes.
        /// </summary>
        public V27GenericNotificationPreferencesWriter(IRepositoryTranslator repositoryTranslator)
        {
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Encoding runs inside the try before the save call, but only environment exceptions are
        /// caught, so encoding errors pass through unwrapped.
        /// </summary>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V27GenericNotificationPreferencesPackage data)
        {
            try
            {
                // EncodePreferences is evaluated as an argument before SaveCustomPreferenceAsync
                // is invoked. If encoding throws, the environment is never asked to save.
                await environment.SaveCustomPreferenceAsync(PreferenceKey, this.EncodePreferences(data));
            }
            catch (ObjectDisposedException exception)
            {
                // ObjectDisposedException derives from InvalidOperationException, so this catch
                // has to stay ahead of the next one; if it were moved after it, the code would not
                // compile.
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment has been disposed.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException exception)
            {
                // This catch is reached for any other InvalidOperationException from the save,
                // including subclasses other than ObjectDisposedException.
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment cannot be written to in its current state. See the inner exception for details.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException exception)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment does not support saving preferences.", exception, WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException exception)
            {
                // Conflict stays a conflict. An invalid-data or invalid-key failure is reported as
                // invalid data, and anything else is unknown.
                var reason = exception.FailureReason == PreferencesOperationFailureReason.Conflict
                        ? WritePreferencesFailureReason.Conflict
                        : exception.FailureReason == PreferencesOperationFailureReason.InvalidData || exception.FailureReason == PreferencesOperationFailureReason.InvalidArguments
                            ? WritePreferencesFailureReason.InvalidData
                            : WritePreferencesFailureReason.Unknown;

                // The original PreferencesSaveException is kept as the inner exception, so its own
                // FailureReason stays available even when it was collapsed to Unknown.
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment failed to save preferences. See the inner exception for details.", exception, reason);
            }
            catch (TimeoutException exception)
            {
                // A timeout gets reason Unknown, like the disposed and unsupported cases; only the
                // inner exception's type tells these apart.
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the operation timed out.", exception, WritePreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Custom, Group and LiveStream each map to the DSO member of the same name. This is the
        /// inverse of the reader's ConvertGenericGlobalNotificationMode.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V27.GenericGlobalNotificationModeDso ConvertGlobalNotificationMode(V27GenericGlobalNotificationMode mode)
        {
            switch (mode)
            {
                case V27GenericGlobalNotificationMode.Custom:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericGlobalNotificationModeDso.Custom;

                case V27GenericGlobalNotificationMode.Group:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericGlobalNotificationModeDso.Group;

                case V27GenericGlobalNotificationMode.LiveStream:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericGlobalNotificationModeDso.LiveStream;

                // An unrecognised mode is stored as LiveStream, the same default the reader
                // applies.
                default:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericGlobalNotificationModeDso.LiveStream;
            }
        }

        /// <summary>
        /// All, Alert and None each map to the DSO member of the same name. This is the inverse of
        /// the reader's ConvertCustomNotificationMode.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V27.GenericCustomNotificationModeDso ConvertCustomNotificationMode(V27GenericCustomNotificationMode mode)
        {
            switch (mode)
            {
                case V27GenericCustomNotificationMode.Alert:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericCustomNotificationModeDso.Alert;

                case V27GenericCustomNotificationMode.All:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericCustomNotificationModeDso.All;

                case V27GenericCustomNotificationMode.None:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericCustomNotificationModeDso.None;

                // An unrecognised mode is stored as None, the same default the reader applies.
                default:
                    return Mobile.Preferences.RepositoryDsos.V27.GenericCustomNotificationModeDso.None;
            }
        }

        /// <summary>
        /// The chat Id is copied unchanged and only the mode is converted. The reader rebuilds the
        /// chat preference from these same two fields.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V27.GenericChatSpecificNotificationPreferenceDso ConvertChatPreference(V27GenericChatSpecificNotificationPreference chatPreference)
        {
            return new Mobile.Preferences.RepositoryDsos.V27.GenericChatSpecificNotificationPreferenceDso
            {
                Id = chatPreference.Id,
                CustomNotificationMode = ConvertCustomNotificationMode(chatPreference.CustomNotificationMode)
            };
        }

        private string EncodePreferences(V27GenericNotificationPreferencesPackage package)
        {
            // ChatPreferences is assigned a lazy Select, so each chat preference is converted only
            // when that sequence is enumerated, not while the DSO is built.
            var dso = new Mobile.Preferences.RepositoryDsos.V27.GenericNotificationPreferencesPackageDso
            {
                GlobalNotificationMode = ConvertGlobalNotificationMode(package.GlobalNotificationMode),
                ChatPreferences = package.ChatPreferences.Select(ConvertChatPreference)
            };

            // The returned string is what the reader later loads and decodes. The reader treats a
            // null or empty stored value as not readable.
            return this.repositoryTranslator.Encode(dso);
        }

        /// <summary>
        /// Must stay equal to the key in V27GenericNotificationPreferencesReader.
        /// </summary>
        private const string PreferenceKey = "mlm.notifications.v27.generic";
        /// <summary>
        /// Only EncodePreferences uses this field. The reader decodes into the same
        /// GenericNotificationPreferencesPackageDso type that is built here.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;
    }
}
