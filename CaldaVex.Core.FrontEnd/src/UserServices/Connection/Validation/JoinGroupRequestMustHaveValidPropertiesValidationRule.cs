/*
 * Checks that a JoinGroupRequest names a group, yielding one ConversationIdNotSpecified error when
 * GroupId is null or empty; other request types yield nothing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class JoinGroupRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Runs on the first enumeration of the result, because Validate is an iterator.
            AssertionHelper.NotNull(data, "data");

            var joinGroupRequest = data as JoinGroupRequest;
            if (joinGroupRequest == null)
            {
                yield break;
            }

            // No format check follows, and a whitespace-only GroupId passes because IsNullOrEmpty
            // does not trim.
            if (string.IsNullOrEmpty(joinGroupRequest.GroupId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "JoinGroupRequest's conversation ID not specified");
            }
        }
    }
}
