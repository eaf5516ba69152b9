/*
 * Checks the call ID, chat ID and SDP offer of a start-voice-call request, each independently, so
 * one request can yield up to three errors; other request types yield nothing.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that an <see cref="StartVoiceCallRequest" /> request is valid.
    /// </summary>
    internal sealed class StartCallRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Validate is an iterator, so this check runs on first enumeration, not when Validate
            // is called.
            AssertionHelper.NotNull(data, "data");

            StartVoiceCallRequest request = data as StartVoiceCallRequest;
            if (request == null)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(request.CallId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdNotSpecified, "StartVoiceCallRequest's call ID not specified.");
            }
            else
            {
                // The ID must start with client-call:, ignoring case, where an accepted call needs
                // server-call: instead; "server-call:7" therefore fails here with CallIdInvalid.
                if (!request.CallId.StartsWith("client-call:", StringComparison.OrdinalIgnoreCase))
                {
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdInvalid, "StartVoiceCallRequest's call ID is not valid.");
                }
            }

            // A missing chat ID is reported with the UsersNotSpecified code, which matches the
            // message about the recipient user.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.UsersNotSpecified, "StartVoiceCallRequest's recipient user ID not specified.");
            }

            // Only a null or empty SDP is rejected; its content is not parsed.
            if (string.IsNullOrEmpty(request.Sdp))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.SdpNotSpecified, "StartVoiceCallRequest's SDP offer is not specified.");
            }
        }
    }
}
