/*
 * Rejects notification preference commands that need group chat, for the case where group chat is
 * disabled. Group commands and generic commands each get one GroupChatNotSupported error. A web
 * global command has its sound options and its toast options checked separately, so it can get up
 * to two errors. Any other command, including null, yields nothing, as does any other request
 * type.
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
    /// Validates that a request to set a notification preference is valid when group chat is disabled.
    /// </summary>
    internal sealed class SetNotificationPreferenceRequestMustHaveValidPropertiesWhenGroupChatDisabledValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var request = data as SetNotificationPreferenceRequest;
            if (request == null)
            {
                yield break;
            }

            // Cases are matched by type pattern and the first match wins; type patterns never
            // match null, so a null command falls through with no error.
            switch (request.NotificationPreferenceCommand)
            {
                // The discard pattern only tests the type, and none of the command's fields are
                // read.
                case WebSetCustomGroupNotificationOptionsCommand _:
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetNotificationPreferenceRequest's notification preference cannot be for a group when Group Chat is disabled");
                    yield break;
                // The two stacked labels share one body, so both generic command kinds give the
                // same error.
                case GenericSetCustomNotificationModeCommand _:
                case GenericSetGlobalNotificationModeCommand _:
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetNotificationPreferenceRequest's notification preference cannot be for a generic one when Group Chat is disabled");
                    yield break;
                case WebSetGlobalNotificationOptionsCommand globalNotificationPreferenceCommand:
                    // Sound and toast options are checked separately, so a command with Ims set in
                    // both gets two errors.
                    if (!AreGlobalNotificationOptionsCompatibleGroupChatDisabled(globalNotificationPreferenceCommand.GlobalSoundNotificationOptions))
                    {
                        yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetNotificationPreferenceRequest's global sound notification preference cannot be for LiveStream, Mentions or Ims when Group Chat is disabled");
                    }
                    if (!AreGlobalNotificationOptionsCompatibleGroupChatDisabled(globalNotificationPreferenceCommand.GlobalToastNotificationOptions))
                    {
                        yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetNotificationPreferenceRequest's global toast notification preference cannot be for LiveStream, Mentions or Ims when Group Chat is disabled");
                    }
                    // Leaving the switch ends the iterator, after zero, one or two errors.
                    break;
            }
        }

        /// <summary>
        /// Returns true only when none of LiveStream, Mentions or Ims is set. For example, a value
        /// with Mentions set gives false, and a value with none of the three gives true.
        /// </summary>
        private static bool AreGlobalNotificationOptionsCompatibleGroupChatDisabled(WebGlobalNotificationOptions globalNotificationModel)
        {
            return !globalNotificationModel.HasFlag(WebGlobalNotificationOptions.LiveStream) &&
                   !globalNotificationModel.HasFlag(WebGlobalNotificationOptions.Mentions) &&
                   !globalNotificationModel.HasFlag(WebGlobalNotificationOptions.Ims);

        }
    }
}
