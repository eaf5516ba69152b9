/*
 * Checks a send-voice-call-answer request for a call ID with one of two accepted prefixes and a
 * non-empty SDP. The call ID check and the SDP check are separate, so a request can yield up to
 * two errors. Requests of any other type yield nothing.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures a given request to accept a voice call via SDP negotiation has valid properties.
    /// </summary>
    internal sealed class SendVoiceCallAnswerRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // As in the other rules, the iterator defers this null check until enumeration begins.
            AssertionHelper.NotNull(data, nameof(data));

            var request = data as SendVoiceCallAnswerRequest;

            if (request == null)
            {
                yield break;
            }

            // A missing ID yields only this error; the else-if skips the prefix check for it.
            if (string.IsNullOrEmpty(request.CallId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdNotSpecified, "SendVoiceCallAnswerRequest's call ID not specified.");
            }
            else if (!request.CallId.StartsWith("server-call:", StringComparison.OrdinalIgnoreCase) && !request.CallId.StartsWith("client-call:", StringComparison.OrdinalIgnoreCase))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.CallIdInvalid, "SendVoiceCallAnswerRequest's call ID not valid.");
            }

            // This runs whatever the call ID result was, so a request with the ID "peer:1" and an
            // empty SDP yields two errors, in this order.
            if (string.IsNullOrEmpty(request.Sdp))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.SdpNotSpecified, "VoiceCallRenegotiationReplyRequest's SDP answer not specified.");
            }
        }
    }
}
