/*
 * Rejects a LogOnRequest whose DisabledModalities includes the GroupChat flag, returning a single
 * InvalidDisabledModalities error. Every other request, and any LogOnRequest without that flag,
 * gets an empty sequence.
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
    internal sealed class LogOnRequestMustNotHaveGroupChatDisabledValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// This method is not an iterator, so the null check and the flag test run as soon as
        /// Validate is called, not on enumeration.
        /// </summary>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var logOnRequest = data as LogOnRequest;
            // HasFlag tests only this bit, so a value that combines GroupChat with other flags
            // still fails.
            if (logOnRequest != null  &&
                logOnRequest.DisabledModalities.HasFlag(UserConfigurableModalities.GroupChat))
            {
                return new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidDisabledModalities,
                        @"LogOnRequest cannot disable GroupChat when IM is disabled").ToEnumerable();
            }

            return Enumerable.Empty<ValidationError<ClientRequestValidationErrorCode>>();
        }
    }
}
