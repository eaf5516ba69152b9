/*
 * Requires a ResumeSessionRequest to carry a session ID. LogOnRequestValidator includes this rule
 * among its built-in rules.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class ResumeSessionRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // Other request types give a null cast, and the sequence ends with no errors.
            var request = data as ResumeSessionRequest;

            if (request == null)
                yield break;

            // Null or "" fails, and the error carries SessionIdNotSpecified. A whitespace-only ID
            // passes.
            if (string.IsNullOrEmpty(request.SessionId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SessionIdNotSpecified,
                        "ResumeSessionRequest's device ID not specified");
            }
        }

        #endregion
    }
}
