/*
 * Applies web notification preference commands to the session's web notification preferences
 * model. Update checks the command's runtime type and sends it to one of three private handlers.
 * Each handler converts the command's protocol flag enums into the model's flag enums of the same
 * names and writes the result through the model passed to the constructor. Global commands set the
 * sound and toast options separately. Group and private commands are wrapped into a per-chat
 * preference object. Commands of any other type are rejected with an ArgumentException.
 */
using System;

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;

namespace CaldaVex.Core.FrontEnd.Web.Preferences
{
    internal sealed class WebCommandManager : ICommandManager
    {
        /// <summary>
        /// The model is the only state and every update writes to it, so a null model is rejected
        /// here instead of failing on the first command.
        /// </summary>
        public WebCommandManager(IWebNotificationPreferencesModel webNotificationPreferencesModel)
        {
            AssertionHelper.NotNull(webNotificationPreferencesModel, "webNotificationPreferencesModel");
            
            this.webNotificationPreferencesModel = webNotificationPreferencesModel;
        }

        /// <summary>
        /// The type tests run in order and the first match returns, so exactly one handler runs per
        /// call. Example: a WebSetCustomPrivateNotificationOptionsCommand fails the first two
        /// casts, matches the third, and its options are stored as a private-chat preference.
        /// </summary>
        public void Update(ISetNotificationPreferenceCommand setNotificationPreferenceCommand)
        {
            AssertionHelper.NotNull(setNotificationPreferenceCommand, "setNotificationPreferenceCommand");

            WebSetGlobalNotificationOptionsCommand globalOptionsCommand = setNotificationPreferenceCommand as WebSetGlobalNotificationOptionsCommand;
            if (globalOptionsCommand != null)
            {
                UpdateGlobalNotificationPreferences(globalOptionsCommand);
                return;
            }

            WebSetCustomGroupNotificationOptionsCommand customGroupNotificationCommand = setNotificationPreferenceCommand as WebSetCustomGroupNotificationOptionsCommand;
            if (customGroupNotificationCommand != null)
            {
                UpdateCustomGroupNotificationPreferences(customGroupNotificationCommand);
                return;
            }

            WebSetCustomPrivateNotificationOptionsCommand customPrivateNotificationCommand = setNotificationPreferenceCommand as WebSetCustomPrivateNotificationOptionsCommand;
            if (customPrivateNotificationCommand != null)
            {
                UpdateCustomPrivateNotificationPreferences(customPrivateNotificationCommand);
                return;
            }

            // Reached by a non-null command of any type other than the three handled ones; the
            // message embeds the command's ToString text.
            throw new ArgumentException(string.Format("Cannot set notification preferences using command '{0}' as it is not recognized.", setNotificationPreferenceCommand));
        }

        /// <summary>
        /// Copies the flags one at a time from the protocol enum to the model enum of the same
        /// name, so the numeric values of the two enums need not match. Only the five listed flags
        /// carry over, and any other bit in the input is dropped. Example: Alerts | Mentions in the
        /// protocol value yields Alerts | Mentions in the model value, and an input of None yields
        /// None.
        /// </summary>
        private static WebGlobalNotificationOptions ConvertGlobalNotificationOptions(Protocol.Preferences.WebGlobalNotificationOptions globalNotificationOptions)
        {
            WebGlobalNotificationOptions converted = WebGlobalNotificationOptions.None;

            if (globalNotificationOptions.HasFlag(Protocol.Preferences.WebGlobalNotificationOptions.Alerts))
            {
                converted |= WebGlobalNotificationOptions.Alerts;
            }

            if (globalNotificationOptions.HasFlag(Protocol.Preferences.WebGlobalNotificationOptions.AllMessages))
            {
                converted |= WebGlobalNotificationOptions.AllMessages;
            }

            if (globalNotificationOptions.HasFlag(Protocol.Preferences.WebGlobalNotificationOptions.Mentions))
            {
                converted |= WebGlobalNotificationOptions.Mentions;
            }

            if (globalNotificationOptions.HasFlag(Protocol.Preferences.WebGlobalNotificationOptions.LiveStream))
            {
                converted |= WebGlobalNotificationOptions.LiveStream;
            }

            if (globalNotificationOptions.HasFlag(Protocol.Preferences.WebGlobalNotificationOptions.Ims))
            {
                converted |= WebGlobalNotificationOptions.Ims;
            }

            return converted;
        }

        /// <summary>
        /// Does the same flag-by-flag copy for group chats, limited to Alerts, AllMessages and
        /// Mentions.
        /// </summary>
        private static WebCustomGroupNotificationOptions ConvertCustomGroupNotificationOptions(Protocol.Preferences.WebCustomGroupNotificationOptions mode)
        {
            WebCustomGroupNotificationOptions convertedMode = WebCustomGroupNotificationOptions.None;

            if (mode.HasFlag(Protocol.Preferences.WebCustomGroupNotificationOptions.Alerts))
            {
                convertedMode |= WebCustomGroupNotificationOptions.Alerts;
            }

            if (mode.HasFlag(Protocol.Preferences.WebCustomGroupNotificationOptions.AllMessages))
            {
                convertedMode |= WebCustomGroupNotificationOptions.AllMessages;
            }

            if (mode.HasFlag(Protocol.Preferences.WebCustomGroupNotificationOptions.Mentions))
            {
                convertedMode |= WebCustomGroupNotificationOptions.Mentions;
            }

            return convertedMode;
        }

        /// <summary>
        /// For private chats only Alerts and AllMessages are copied; any other bit in the input is
        /// dropped.
        /// </summary>
        private static WebCustomPrivateNotificationOptions ConvertCustomPrivateNotificationOptions(Protocol.Preferences.WebCustomPrivateNotificationOptions mode)
        {
            WebCustomPrivateNotificationOptions convertedMode = WebCustomPrivateNotificationOptions.None;

            if (mode.HasFlag(Protocol.Preferences.WebCustomPrivateNotificationOptions.Alerts))
            {
                convertedMode |= WebCustomPrivateNotificationOptions.Alerts;
            }

            if (mode.HasFlag(Protocol.Preferences.WebCustomPrivateNotificationOptions.AllMessages))
            {
                convertedMode |= WebCustomPrivateNotificationOptions.AllMessages;
            }

            return convertedMode;
        }

        /// <summary>
        /// Sound options are written before toast options, as two separate model calls. Both values
        /// come from the same command and use the same global converter.
        /// </summary>
        private void UpdateGlobalNotificationPreferences(WebSetGlobalNotificationOptionsCommand command)
        {
            AssertionHelper.NotNull(command, "command");

            webNotificationPreferencesModel.SetGlobalSoundNotificationOptions(ConvertGlobalNotificationOptions(command.GlobalSoundNotificationOptions));
            webNotificationPreferencesModel.SetGlobalToastNotificationOptions(ConvertGlobalNotificationOptions(command.GlobalToastNotificationOptions));
        }

        /// <summary>
        /// Builds one per-chat preference from the chat ID, the enabled flag and the converted
        /// toast and sound options. It then stores that preference through the model's single
        /// custom-preference setter, which private-chat preferences also use.
        /// </summary>
        private void UpdateCustomGroupNotificationPreferences(WebSetCustomGroupNotificationOptionsCommand command)
        {
            AssertionHelper.NotNull(command, "command");

            WebCustomGroupNotificationPreference customGroupNotificationPreference = new WebCustomGroupNotificationPreference(
                    command.ChatId,
                    command.IsEnabled,
                    ConvertCustomGroupNotificationOptions(command.ToastNotificationOptions),
                    ConvertCustomGroupNotificationOptions(command.SoundNotificationOptions));
            webNotificationPreferencesModel.SetCustomNotificationPreference(customGroupNotificationPreference);
        }

        /// <summary>
        /// Works like the group handler but uses the private-chat preference type and converter, so
        /// only Alerts and AllMessages survive in either option set.
        /// </summary>
        private void UpdateCustomPrivateNotificationPreferences(WebSetCustomPrivateNotificationOptionsCommand command)
        {
            AssertionHelper.NotNull(command, "command");

            WebCustomPrivateNotificationPreference customPrivateNotificationPreference = new WebCustomPrivateNotificationPreference(
                    command.ChatId,
                    command.IsEnabled,
                    ConvertCustomPrivateNotificationOptions(command.ToastNotificationOptions),
                    ConvertCustomPrivateNotificationOptions(command.SoundNotificationOptions));
            webNotificationPreferencesModel.SetCustomNotificationPreference(customPrivateNotificationPreference);
        }

        /// <summary>
        /// Receives every write this class makes; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IWebNotificationPreferencesModel webNotificationPreferencesModel;
    }
}
