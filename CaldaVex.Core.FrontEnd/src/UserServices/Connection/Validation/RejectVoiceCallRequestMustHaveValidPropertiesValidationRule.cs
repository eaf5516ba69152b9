/*
 * Checks a reject-voice-call request for a call ID that names a server-initiated call. A missing
 * ID yields CallIdNotSpecified; a present ID that lacks the required prefix yields CallIdInvalid.
 * Requests of any other type yield nothing.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures a given request to reject a server-initiated voice call has valid properties.
    /// </summary>
    internal sealed class RejectVoiceCallRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // The iterator runs this check lazily, on the first enumeration step.
            AssertionHelper.NotNull(data, nameof(data));

            var request = data as RejectVoiceCallRequest;

            if (request == null)
            {
                yield break;
            }

            // A null or empty ID stops at this branch; because of the else-if, it yields only one
            // error and never also CallIdInvalid.
            if (string.IsNullOrEmpty(request.CallId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdNotSpecified, "RejectVoiceCallRequest's call ID not specified.");
            }
            else if (!request.CallId.StartsWith("server-call:", StringComparison.OrdinalIgnoreCase))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdInvalid, "RejectVoiceCallRequest's call ID is not valid.");
            }
        }
    }
}
