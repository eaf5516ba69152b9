/*
 * Checks a set-notification-preference request. Other request types yield nothing, and a missing
 * command yields one NotificationPreferenceNotSpecified error and stops. Otherwise the command is
 * tested against three command types that carry a chat ID, and whichever of them it is must name a
 * chat, or ConversationIdNotSpecified is returned with a message naming that type. Command types
 * other than these three pass with no further checks.
 */
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.Mobile.Protocol.Model.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.Web.Protocol.Preferences;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to set a notification preference is valid.
    /// </summary>
    internal sealed class SetNotificationPreferenceRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            SetNotificationPreferenceRequest setClientPreferencesRequest = data as SetNotificationPreferenceRequest;
            if (setClientPreferencesRequest == null)
            {
                yield break;
            }

            // A null command gives exactly one error, and nothing after this runs for it.
            if (setClientPreferencesRequest.NotificationPreferenceCommand == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.NotificationPreferenceNotSpecified, "SetNotificationPreferenceRequest's notification preference not specified");
                yield break;
            }

            // The three type tests are separate ifs, and each adds its own error when its type
            // matches and the chat ID is null or empty.
            GenericSetCustomNotificationModeCommand genericSetCustomNotificationModeCommand = setClientPreferencesRequest.NotificationPreferenceCommand as GenericSetCustomNotificationModeCommand;
            // An empty string counts as missing, but whitespace such as " " passes here.
            if (genericSetCustomNotificationModeCommand != null && string.IsNullOrEmpty(genericSetCustomNotificationModeCommand.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "SetNotificationPreferenceRequest's generic custom notification preference conversation ID not specified");
            }

            WebSetCustomGroupNotificationOptionsCommand webSetCustomGroupNotificationOptionsCommand = setClientPreferencesRequest.NotificationPreferenceCommand as WebSetCustomGroupNotificationOptionsCommand;
            if (webSetCustomGroupNotificationOptionsCommand != null && string.IsNullOrEmpty(webSetCustomGroupNotificationOptionsCommand.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "SetNotificationPreferenceRequest's web custom group notification conversation ID not specified");
            }

            // This is the same rule for the private variant; only the message text differs from
            // the group case.
            WebSetCustomPrivateNotificationOptionsCommand webSetCustomPrivateNotificationOptionsCommand = setClientPreferencesRequest.NotificationPreferenceCommand as WebSetCustomPrivateNotificationOptionsCommand;
            if (webSetCustomPrivateNotificationOptionsCommand != null && string.IsNullOrEmpty(webSetCustomPrivateNotificationOptionsCommand.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "SetNotificationPreferenceRequest's web custom private notification conversation ID not specified");
            }
        }
    }
}
