/*
 * Rejects a LogOnRequest whose DisabledModalities includes the InstantMessaging flag with one
 * InvalidDisabledModalities error, and returns an empty sequence for everything else.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Modality;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class LogOnRequestMustNotHaveInstantMessagingDisabledValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var logOnRequest = data as LogOnRequest;
            // When both InstantMessaging and GroupChat are set, this rule and the GroupChat rule
            // each return their own error with the same code.
            if (logOnRequest != null &&
                logOnRequest.DisabledModalities.HasFlag(UserConfigurableModalities.InstantMessaging))
            {
                return new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidDisabledModalities,
                        "LogOnRequest cannot disable IM when Group Chat is disabled").ToEnumerable();
            }

            // The same empty sequence is returned for requests that are not log-on requests and
            // for log-on requests without the flag.
            return Enumerable.Empty<ValidationError<ClientRequestValidationErrorCode>>();
        }
    }
}
