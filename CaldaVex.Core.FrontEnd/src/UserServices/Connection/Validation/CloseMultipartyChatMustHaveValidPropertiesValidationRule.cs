/*
 * Checks that a CloseMultipartyChatRequest names the chat to close. It yields one
 * ConversationIdNotSpecified error when MultipartyChatId is null, empty or whitespace, and other
 * request types yield nothing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class CloseMultipartyChatMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var closeMultipartyChatRequest = data as CloseMultipartyChatRequest;
            if (closeMultipartyChatRequest == null)
            {
                yield break;
            }

            // Unlike the create and invite rules, no prefix is checked here, so any non-blank ID
            // such as "abc" passes.
            if (string.IsNullOrWhiteSpace(closeMultipartyChatRequest.MultipartyChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "CloseMultipartyChatRequest's conversation ID not specified");
            }
        }
    }
}
