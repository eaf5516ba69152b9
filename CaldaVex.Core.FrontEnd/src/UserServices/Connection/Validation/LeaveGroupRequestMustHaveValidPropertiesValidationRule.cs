/*
 * Checks that a LeaveGroupRequest names the group to leave, yielding one
 * ConversationIdNotSpecified error when GroupId is null or empty; other request types yield
 * nothing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class LeaveGroupRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var leaveGroupRequest = data as LeaveGroupRequest;
            if (leaveGroupRequest == null)
            {
                yield break;
            }

            // Works like the join group rule: there is no format check, and a GroupId of " "
            // passes because only null and empty strings fail.
            if (string.IsNullOrEmpty(leaveGroupRequest.GroupId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "LeaveGroupRequest's conversation ID not specified");
            }
        }
    }
}
