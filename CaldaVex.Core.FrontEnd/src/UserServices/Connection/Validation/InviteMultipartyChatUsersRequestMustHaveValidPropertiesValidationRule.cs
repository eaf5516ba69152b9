/*
 * Checks an InviteMultipartyChatUsersRequest for a chat ID with a known prefix and a non-null list
 * of users to invite. It yields up to two errors, and other request types yield nothing.
 */
using System;
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class InviteMultipartyChatUsersRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var chatRequest = data as InviteMultipartyChatUsersRequest;
            if (chatRequest == null)
            {
                yield break;
            }

            // Because of the else branch, a null, empty or whitespace ID skips the prefix test and
            // reports only ConversationIdNotSpecified.
            if (string.IsNullOrWhiteSpace(chatRequest.MultipartyChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "InviteMultipartyChatUsersRequest's chat ID not specified");
            }
            else if (!chatRequest.MultipartyChatId.StartsWith(@"client-multiparty:", StringComparison.OrdinalIgnoreCase) &&
                     !chatRequest.MultipartyChatId.StartsWith(@"server-multiparty:", StringComparison.OrdinalIgnoreCase))
            {
                // Reached when the ID starts with neither the client nor the server prefix,
                // ignoring case. Unlike the create rule, both kinds of ID are accepted here, so
                // "Server-Multiparty:9" passes.
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdInvalid,
                    "InviteMultipartyChatUsersRequest's chat ID is not valid");
            }

            // Independent of the ID checks; an empty list is accepted and only null fails.
            if (chatRequest.UserIds == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.UsersNotSpecified,
                    "InviteMultipartyChatUsersRequest's user IDs list is not specified");
            }
        }
    }
}
