/*
 * Writes a v2.10 Apple notification preferences package into a custom-preferences environment
 * under the same key the reader uses. The package is mapped to repository DSOs, encoded to a
 * string by the injected repository translator and saved in one call. Known environment exceptions
 * are rethrown as DataWriteException with a WritePreferencesFailureReason. The enum mappings and
 * fallbacks mirror the reader's, so a written package reads back with the same modes.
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
    internal sealed class V210AppleNotificationPreferencesWriter : IWriter<IWritableCustomPreferencesEnvironment, V210AppleNotificationPreferencesPackage>
    {
        /// <summary>
        /// This key must stay identical to the reader's key, or saved preferences will not be found
        /// on the next read.
        /// </summary>
        private const string PreferenceKey = "mlm.notifications.v210.apple";
        private readonly IRepositoryTranslator repositoryTranslator;

        public V210AppleNotificationPreferencesWriter(IRepositoryTranslator repositoryTranslator)
        {
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// Encoding runs inside the try before the save is awaited. An encoding exception of one of
        /// the caught types is therefore reported as an environment failure, and any other type
        /// propagates unchanged.
        /// </summary>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment, V210AppleNotificationPreferencesPackage data)
        {
            try 
            {
                await environment.SaveCustomPreferenceAsync(PreferenceKey, EncodePreferences(data));
            }
            catch (ObjectDisposedException ode)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment has been disposed.", ode, WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ioe)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment cannot be written to in its current state. See the inner exception for details.", ioe, WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException nse)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment does not support saving preferences.", nse, WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException pse)
            {
                WritePreferencesFailureReason failureReason;
                // Conflict is kept as Conflict, InvalidArguments and InvalidData both become
                // InvalidData, and every other code becomes Unknown.
                switch (pse.FailureReason)
                {
                    case PreferencesOperationFailureReason.Conflict:
                        failureReason = WritePreferencesFailureReason.Conflict;
                        break;
                    case PreferencesOperationFailureReason.InvalidArguments:
                    case PreferencesOperationFailureReason.InvalidData:
                        failureReason = WritePreferencesFailureReason.InvalidData;
                        break;
                    default:
                        failureReason = WritePreferencesFailureReason.Unknown;
                        break;
                }

                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the environment failed to save preferences. See the inner exception for details.", pse, failureReason);
            }
            catch (TimeoutException te)
            {
                throw new DataWriteException<WritePreferencesFailureReason>($"Could not write preferences for key '{PreferenceKey}' as the operation timed out.", te,
                    WritePreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// All five modes map to the DSO mode of the same name; an unlisted value is written as
        /// LiveStream, the same fallback the reader uses.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso ConvertGlobalNotificationMode(V210AppleGlobalNotificationMode mode)
        {
            switch (mode)
            {
                case V210AppleGlobalNotificationMode.Custom:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.Custom;
                case V210AppleGlobalNotificationMode.Group:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.Group;
                case V210AppleGlobalNotificationMode.LiveStream:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.LiveStream;
                case V210AppleGlobalNotificationMode.Mentions:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.Mentions;
                case V210AppleGlobalNotificationMode.LiveStreamAndMentions:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.LiveStreamAndMentions;
                default:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleGlobalNotificationModeDso.LiveStream;
            }
        }

        /// <summary>
        /// Unlisted values are written as None, the same fallback the reader applies when reading
        /// them back.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso ConvertCustomNotificationMode(V210AppleCustomNotificationMode mode)
        {
            switch (mode)
            {
                case V210AppleCustomNotificationMode.Alert:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.Alert;
                case V210AppleCustomNotificationMode.All:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.All;
                case V210AppleCustomNotificationMode.None:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.None;
                case V210AppleCustomNotificationMode.Mentions:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.Mentions;
                case V210AppleCustomNotificationMode.AlertsAndMentions:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.AlertsAndMentions;
                default:
                    return Mobile.Preferences.RepositoryDsos.V210.AppleCustomNotificationModeDso.None;
            }
        }

        /// <summary>
        /// The chat id is copied unchanged; only the custom mode is translated.
        /// </summary>
        private static Mobile.Preferences.RepositoryDsos.V210.AppleChatSpecificNotificationPreferenceDso ConvertChatPreference(V210AppleChatSpecificNotificationPreference chatPreference)
        {
            var preferenceDso = new Mobile.Preferences.RepositoryDsos.V210.AppleChatSpecificNotificationPreferenceDso
            {
                Id = chatPreference.Id,
                CustomNotificationMode = ConvertCustomNotificationMode(chatPreference.CustomNotificationMode)
            };
            return preferenceDso;
        }

        /// <summary>
        /// ChatPreferences receives a deferred Select. Chat preferences are therefore converted
        /// only when that sequence is enumerated, not when the DSO is built.
        /// </summary>
        private string EncodePreferences(V210AppleNotificationPreferencesPackage package)
        {
            var packageDso = new Mobile.Preferences.RepositoryDsos.V210.AppleNotificationPreferencesPackageDso()
            {
                GlobalNotificationMode = ConvertGlobalNotificationMode(package.GlobalNotificationMode),
                ChatPreferences = package.ChatPreferences.Select(ConvertChatPreference)
            };

            return repositoryTranslator.Encode(packageDso);
        }
    }
}
