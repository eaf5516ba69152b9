/*
 * Checks that a GetMentionsRequest carries a chat ID and a search term, reporting each one that is
 * null or empty as its own error. Requests of other types yield an empty sequence.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class GetMentionsRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var getMentionsRequest = data as GetMentionsRequest;
            if (getMentionsRequest == null)
            {
                yield break;
            }

            // Whitespace-only values are not caught, because only null and empty strings fail
            // IsNullOrEmpty.
            if (string.IsNullOrEmpty(getMentionsRequest.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "GetMentionsRequest's conversation ID not specified");
            }

            // Runs even when the chat ID check failed, so the caller sees every missing field in
            // one pass, in this order.
            if (string.IsNullOrEmpty(getMentionsRequest.SearchTerm))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.SearchTermNotSpecified,
                    "GetMentionsRequest's search term not specified");
            }
        }
    }
}
