/*
 * Checks the three properties an EscalateMultipartyChatRequest needs: the multiparty chat ID, the
 * private chat ID and the participant list. Each missing one is reported separately, and other
 * request types yield nothing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class EscalateMultipartyChatRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var chatRequest = data as EscalateMultipartyChatRequest;
            if (chatRequest == null)
            {
                yield break;
            }

            // The checks do not stop early, so a request with both IDs empty yields two
            // ConversationIdNotSpecified errors that differ only in their messages.
            if (string.IsNullOrEmpty(chatRequest.MultipartyChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "EscalateMultipartyChatRequest's multiparty chat ID not specified");
            }

            // Only null or empty counts as missing; neither ID is checked for a prefix.
            if (string.IsNullOrEmpty(chatRequest.PrivateChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "EscalateMultipartyChatRequest's private chat ID not specified");
            }

            // Null fails with ParticipantListNotSpecified, but an empty list passes.
            if (chatRequest.UsersIds == null)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ParticipantListNotSpecified,
                    "EscalateMultipartyChatRequest's participant list is not specified");
            }
        }
    }
}
