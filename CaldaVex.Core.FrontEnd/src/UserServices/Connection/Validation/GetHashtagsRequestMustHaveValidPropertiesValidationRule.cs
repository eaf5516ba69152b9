/*
 * Checks that a GetHashtagsRequest has both a chat ID and a search term. It yields one error per
 * missing value, so zero to two errors, and other request types yield nothing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class GetHashtagsRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var getHashtagsRequest = data as GetHashtagsRequest;
            if (getHashtagsRequest == null)
            {
                yield break;
            }

            // IsNullOrEmpty lets whitespace through, so a ChatId of " " is accepted here.
            if (string.IsNullOrEmpty(getHashtagsRequest.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                    "GetHashtagsRequest's conversation ID not specified");
            }

            // Independent of the chat ID check: a request with neither value yields
            // ConversationIdNotSpecified followed by SearchTermNotSpecified.
            if (string.IsNullOrEmpty(getHashtagsRequest.SearchTerm))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.SearchTermNotSpecified,
                    "GetHashtagsRequest's search term not specified");
            }
        }
    }
}
