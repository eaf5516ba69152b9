/*
 * Checks that an EndVoiceCallRequest carries a call ID in a recognised form, yielding at most one
 * error; other request types yield nothing.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class EndCallRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var endVoiceCallRequest = data as EndVoiceCallRequest;
            if (endVoiceCallRequest == null)
            {
                yield break;
            }

            // IsNullOrEmpty treats a whitespace ID such as " " as present, so that ID goes on to
            // the prefix test and fails there with CallIdInvalid.
            if (string.IsNullOrEmpty(endVoiceCallRequest.CallId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.CallIdNotSpecified,
                    "EndVoiceCallRequest's call ID not specified.");

                // Stops here so the prefix test below never runs on a null ID.
                yield break;
            }

            // Either prefix is accepted, ignoring case: "Server-Call:42" passes and "call:42"
            // fails.
            if (!endVoiceCallRequest.CallId.StartsWith(@"client-call:", StringComparison.OrdinalIgnoreCase) &&
                !endVoiceCallRequest.CallId.StartsWith(@"server-call:", StringComparison.OrdinalIgnoreCase))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.CallIdInvalid,
                    "EndVoiceCallRequest's call ID not valid.");
            }
        }
    }
}
