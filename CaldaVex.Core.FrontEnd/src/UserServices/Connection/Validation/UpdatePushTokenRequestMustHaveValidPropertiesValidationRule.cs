using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to update push token request is valid.
    /// </summary>
    internal sealed class UpdatePushTokenRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            UpdatePushTokenRequest request = data as UpdatePushTokenRequest;
            if (request == null)
            {
                yield break;
            }

            // Only null is checked here. The content of the token is not checked by this rule.
            if (request.DevicePushToken == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.DevicePushTokenNotSpecified, "UpdatePushTokenRequest's device push token is not specified");
            }
        }
    }
}
