/*
 * Checks that a RenegotiateVoiceCallRequest carries both a call ID and an SDP string. It yields a
 * separate error for each one that is missing, so at most two errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class RenegotiateCallRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // This iterator defers the assertion until the result is first enumerated.
            AssertionHelper.NotNull(data, "data");

            var request = data as RenegotiateVoiceCallRequest;

            if (request == null)
                yield break;

            // Null or "" fails, and whitespace passes.
            if (string.IsNullOrEmpty(request.CallId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.CallIdNotSpecified,
                        "RenegotiateVoiceCallRequest's call ID not specified.");
            }

            // Only presence is checked: any non-empty SDP text passes, and its content is not
            // parsed here.
            if (string.IsNullOrEmpty(request.Sdp))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SdpNotSpecified,
                        "RenegotiateVoiceCallRequest's SDP offer is not specified.");
            }
        }

        #endregion
    }
}
