/*
 * Checks that a JoinMultipartyChatRequest has a chat ID that begins with the server prefix,
 * yielding at most one error; other request types yield nothing.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class JoinMultipartyChatRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // Any other request type, including the create and invite requests, is left to its own
            // rule.
            var joinRequest = data as JoinMultipartyChatRequest;
            if (joinRequest == null)
            {
                yield break;
            }

            // Null, empty or whitespace IDs report ConversationIdNotSpecified and skip the prefix
            // test.
            if (string.IsNullOrWhiteSpace(joinRequest.MultipartyChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "JoinMultipartyChatRequest's chat ID not specified");
            }
            else if (!joinRequest.MultipartyChatId.StartsWith(@"server-multiparty:", StringComparison.OrdinalIgnoreCase))
            {
                // Only "server-multiparty:" is accepted, ignoring case. An ID such as
                // "client-multiparty:5", the form the create rule requires, is rejected here with
                // ConversationIdInvalid.
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdInvalid,
                    "JoinMultipartyChatRequest's chat ID is not valid");
            }
        }
    }
}
