/*
 * Checks the call ID of an accept-voice-call request, as one rule among the client request rules,
 * and yields nothing for any other request type. A missing ID gives CallIdNotSpecified, and an ID
 * without the server-call: prefix gives CallIdInvalid, so at most one error comes back.
 */
using System;
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that an <see cref="AcceptVoiceCallRequest" /> request is valid.
    /// </summary>
    internal sealed class AcceptVoiceCallRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Validate is an iterator, so this check runs only when the result is first
            // enumerated, not when Validate is called.
            AssertionHelper.NotNull(data, "data");

            AcceptVoiceCallRequest request = data as AcceptVoiceCallRequest;
            if (request == null)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(request.CallId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdNotSpecified, "AcceptVoiceCallRequest's call ID not specified.");
            }
            else
            {
                // The prefix test ignores case, so "SERVER-CALL:1" passes while "client-call:1"
                // fails.
                if (!request.CallId.StartsWith("server-call:", StringComparison.OrdinalIgnoreCase))
                {
                    yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdInvalid, "AcceptVoiceCallRequest's call ID is not valid.");
                }
            }
        }
    }
}
