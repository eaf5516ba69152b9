/*
 * Turns a V171 notification preference package into a repository-encoded string and saves it under
 * one fixed key through the writable custom preferences environment. WriteAsync builds the payload
 * through EncodePreferences, which maps each domain flag enum onto its Dso counterpart flag by
 * flag and each custom preference onto a group or private Dso chosen by its runtime type. It then
 * hands the Dso to the injected translator. Exceptions of the five caught types are rethrown as
 * DataWriteException with a WritePreferencesFailureReason, and only the save-failure case carries
 * a reason other than Unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Data;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.Web.Preferences.RepositoryDsos.V171;

namespace CaldaVex.Core.FrontEnd.Web.Preferences.V171
{
    internal sealed class V171WebNotificationPreferencesWriter :
            IWriter<IWritableCustomPreferencesEnvironment, V171WebNotificationPreferencesPackage>
    {
        /// <summary>
        /// Storage key for the encoded package; every error message below embeds it so a failure
        /// names the key.
        /// </summary>
        private const string PreferenceKey = "mlweb.notifications.v171";

        /// <summary>
        /// Turns the finished Dso into the string that is saved; EncodePreferences is its only user
        /// here.
        /// </summary>
        private readonly IRepositoryTranslator repositoryTranslator;

        public V171WebNotificationPreferencesWriter(IRepositoryTranslator repositoryTranslator)
        {
            this.repositoryTranslator = repositoryTranslator;
        }

        /// <summary>
        /// The save is awaited inside the try so that exceptions raised asynchronously are caught
        /// and translated here; any exception type not caught below, including the
        /// ArgumentException for an unrecognized preference type, reaches the caller unchanged.
        /// </summary>
        public async Task WriteAsync(IWritableCustomPreferencesEnvironment environment,
            V171WebNotificationPreferencesPackage data)
        {
            try
            {
                // EncodePreferences runs as the argument before the save starts, so an exception
                // of a caught type thrown during encoding is wrapped the same way as a save
                // failure.
                await environment.SaveCustomPreferenceAsync(V171WebNotificationPreferencesWriter.PreferenceKey,
                    EncodePreferences(data));
            }
            catch (ObjectDisposedException ex)
            {
                // ObjectDisposedException derives from InvalidOperationException, so this handler
                // has to come before the next one; if they were swapped, C# would reject this
                // catch as unreachable.
                var exceptionMessage = String.Format(
                    "Could not write preferences for key '{0}' as the environment has been disposed.",
                        V171WebNotificationPreferencesWriter.PreferenceKey);
                throw new DataWriteException<WritePreferencesFailureReason>(exceptionMessage, ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (InvalidOperationException ex)
            {
                // Reached only for an InvalidOperationException that is not an
                // ObjectDisposedException; the original exception is kept as the inner exception.
                var exceptionMessage = String.Format(
                    "Could not write preferences for key '{0}' as the environment cannot be written to in its current state. See the inner exception for details.",
                        V171WebNotificationPreferencesWriter.PreferenceKey);
                throw new DataWriteException<WritePreferencesFailureReason>(exceptionMessage, ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (NotSupportedException ex)
            {
                // Raised when the environment has no save support at all; like the two cases
                // above, it is reported with the Unknown reason.
                var exceptionMessage = String.Format(
                    "Could not write preferences for key '{0}' as the environment does not support saving preferences.",
                        V171WebNotificationPreferencesWriter.PreferenceKey);
                throw new DataWriteException<WritePreferencesFailureReason>(exceptionMessage, ex,
                    WritePreferencesFailureReason.Unknown);
            }
            catch (PreferencesSaveException ex)
            {
                var exceptionMessage = String.Format(
                    "Could not write preferences for key '{0}' as the environment failed to save preferences. See the inner exception for details.",
                        V171WebNotificationPreferencesWriter.PreferenceKey);
                // Conflict stays Conflict, InvalidData and RequestFailure both become InvalidData,
                // and any other value becomes Unknown; for example, a RequestFailure save error
                // reaches the caller as InvalidData.
                WritePreferencesFailureReason failureReason;
                switch (ex.FailureReason)
                {
                    case PreferencesOperationFailureReason.Conflict:
                        failureReason = WritePreferencesFailureReason.Conflict;
                        break;
                    case PreferencesOperationFailureReason.InvalidData:
                    case PreferencesOperationFailureReason.RequestFailure:
                        failureReason = WritePreferencesFailureReason.InvalidData;
                        break;
                    default:
                        failureReason = WritePreferencesFailureReason.Unknown;
                        break;
                }
                throw new DataWriteException<WritePreferencesFailureReason>(exceptionMessage, ex, failureReason);
            }
            catch (TimeoutException ex)
            {
                // A timeout carries nothing to map, so it is reported as Unknown with the original
                // exception kept as the inner exception.
                var exceptionMessage = String.Format(
                    "Could not write preferences for key '{0}' as the operation timed out.",
                        V171WebNotificationPreferencesWriter.PreferenceKey);
                throw new DataWriteException<WritePreferencesFailureReason>(exceptionMessage, ex,
                    WritePreferencesFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Starts from None and copies each of the five global flags set on the input onto the
        /// matching Dso flag; for example, Alerts plus Mentions becomes Dso Alerts plus Mentions,
        /// and any input bit outside these five is dropped, so the Dso values need not share
        /// numbers with the domain enum.
        /// </summary>
        private static V171WebGlobalNotificationOptionsDso ConvertGlobalNotificationOptions(V171WebGlobalNotificationOptions globalNotificationsOptionsType)
        {
            V171WebGlobalNotificationOptionsDso globalNotificationOptions = V171WebGlobalNotificationOptionsDso.None;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptions.Alerts))
                globalNotificationOptions |= V171WebGlobalNotificationOptionsDso.Alerts;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptions.AllMessages))
                globalNotificationOptions |= V171WebGlobalNotificationOptionsDso.AllMessages;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptions.Ims))
                globalNotificationOptions |= V171WebGlobalNotificationOptionsDso.Ims;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptions.LiveStream))
                globalNotificationOptions |= V171WebGlobalNotificationOptionsDso.LiveStream;
            if (globalNotificationsOptionsType.HasFlag(V171WebGlobalNotificationOptions.Mentions))
                globalNotificationOptions |= V171WebGlobalNotificationOptionsDso.Mentions;

            return globalNotificationOptions;
        }

        /// <summary>
        /// Select is deferred, so the per-item conversion, its null check and its ArgumentException
        /// run only when the returned sequence is enumerated, not when this method returns; the
        /// input sequence itself must not be null.
        /// </summary>
        private static IEnumerable<IV171WebCustomNotificationPreferenceDso> ConvertWebCustomNotificationPreferences(
                IEnumerable<IV171WebCustomNotificationPreference> customNotificationPreferences)
        {
            AssertionHelper.NotNull(customNotificationPreferences, "customNotificationPreferences");

            return customNotificationPreferences.Select(V171WebNotificationPreferencesWriter.ConvertWebCustomNotificationPreference);
        }

        private static IV171WebCustomNotificationPreferenceDso ConvertWebCustomNotificationPreference(
                IV171WebCustomNotificationPreference webCustomNotificationPreference)
        {
            AssertionHelper.NotNull(webCustomNotificationPreference, "webCustomNotificationPreference");

            {
                // Group preferences are tried first; a preference that matches neither type check
                // falls through to the exception at the end.
                var castCustomGroupNotificationPreference = webCustomNotificationPreference as V171WebCustomGroupNotificationPreference;
                if (castCustomGroupNotificationPreference != null)
                {
                    // Toast and sound options are converted separately with the group mapping,
                    // which covers Alerts, AllMessages and Mentions.
                    return new V171WebCustomGroupNotificationPreferenceDso
                    {
                        ChatId = castCustomGroupNotificationPreference.ChatId,
                        IsEnabled = castCustomGroupNotificationPreference.IsEnabled,
                        ToastNotificationOptions = 
                        V171WebNotificationPreferencesWriter.ConvertCustomGroupNotificationOptions(castCustomGroupNotificationPreference.ToastNotificationOptions),
                        SoundNotificationOptions =
                        V171WebNotificationPreferencesWriter.ConvertCustomGroupNotificationOptions(castCustomGroupNotificationPreference.SoundNotificationOptions)
                    };
                }
            }

            {
                // Private preferences take the private mapping, which carries no Mentions flag.
                var castCustomPrivateNotificationPreference = webCustomNotificationPreference as V171WebCustomPrivateNotificationPreference;
                if (castCustomPrivateNotificationPreference != null)
                {
                    return new V171WebCustomPrivateNotificationPreferenceDso
                    {
                        ChatId = castCustomPrivateNotificationPreference.ChatId,
                        IsEnabled = castCustomPrivateNotificationPreference.IsEnabled,
                        ToastNotificationOptions =
                                V171WebNotificationPreferencesWriter.ConvertCustomPrivateNotificationOptions(castCustomPrivateNotificationPreference.ToastNotificationOptions),
                        SoundNotificationOptions =
                                V171WebNotificationPreferencesWriter.ConvertCustomPrivateNotificationOptions(castCustomPrivateNotificationPreference.SoundNotificationOptions)
                    };
                }
            }

            {
                // The message embeds the preference's ToString value, and the parameter name given
                // matches this method's argument.
                var exceptionMessage = String.Format(
                    "Cannot create versioned custom notification preference for preference '{0}' as it is not recognized.",
                        webCustomNotificationPreference);
                throw new ArgumentException(exceptionMessage, "webCustomNotificationPreference");
            }
        }

        /// <summary>
        /// Same flag-by-flag copy as the global conversion, but limited to Alerts, AllMessages and
        /// Mentions; an input with none of these three set yields Dso None.
        /// </summary>
        private static V171WebCustomGroupNotificationOptionsDso ConvertCustomGroupNotificationOptions(V171WebCustomGroupNotificationOptions mode)
        {
            var notificationOptionsMode = V171WebCustomGroupNotificationOptionsDso.None;

            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.Alerts))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptionsDso.Alerts;

            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.AllMessages))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptionsDso.AllMessages;

            if (mode.HasFlag(V171WebCustomGroupNotificationOptions.Mentions))
                notificationOptionsMode |= V171WebCustomGroupNotificationOptionsDso.Mentions;

            return notificationOptionsMode;
        }

        /// <summary>
        /// Only Alerts and AllMessages are carried over, so any other bit in the input is dropped.
        /// </summary>
        private static V171WebCustomPrivateNotificationOptionsDso ConvertCustomPrivateNotificationOptions(V171WebCustomPrivateNotificationOptions mode)
        {
            var notificationOptionsMode = V171WebCustomPrivateNotificationOptionsDso.None;

            if (mode.HasFlag(V171WebCustomPrivateNotificationOptions.Alerts))
                notificationOptionsMode |= V171WebCustomPrivateNotificationOptionsDso.Alerts;

            if (mode.HasFlag(V171WebCustomPrivateNotificationOptions.AllMessages))
                notificationOptionsMode |= V171WebCustomPrivateNotificationOptionsDso.AllMessages;

            return notificationOptionsMode;
        }

        /// <summary>
        /// Builds the Dso from the package's two global option sets and its custom preferences,
        /// then encodes it; the package must be non-null, and its custom preference sequence is
        /// checked by ConvertWebCustomNotificationPreferences.
        /// </summary>
        private string EncodePreferences(V171WebNotificationPreferencesPackage package)
        {
            var dso = new V171WebNotificationPreferencesPackageDso
            {
                GlobalToastNotificationOptions = V171WebNotificationPreferencesWriter.ConvertGlobalNotificationOptions(package.GlobalToastNotificationOptions),
                GlobalSoundNotificationOptions = V171WebNotificationPreferencesWriter.ConvertGlobalNotificationOptions(package.GlobalSoundNotificationOptions),
                CustomNotificationPreferences = V171WebNotificationPreferencesWriter.ConvertWebCustomNotificationPreferences(package.CustomNotificationPreferences)
            };
            // CustomNotificationPreferences is still a deferred Select at this point, so its
            // per-item conversions run whenever the translator enumerates it.
            return this.repositoryTranslator.Encode<V171WebNotificationPreferencesPackageDso>(dso);
        }
    }
}
