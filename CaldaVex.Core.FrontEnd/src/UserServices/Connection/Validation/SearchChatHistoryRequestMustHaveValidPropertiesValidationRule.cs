/*
 * Validates a SearchChatHistoryRequest: the chat ID and search ID must be present, the limit must
 * not be negative, and a range date option must run forwards. Each failed check yields its own
 * error, so several can be reported for one request.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Search;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SearchChatHistoryRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            var request = data as SearchChatHistoryRequest;

            if (request == null)
                yield break;

            // Null or "" fails for both IDs, while whitespace passes.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "SearchChatHistoryRequest's conversation ID not specified");
            }

            if (string.IsNullOrEmpty(request.SearchId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.SearchIdNotSpecified,
                        "SearchChatHistoryRequest's search ID not specified");
            }

            // Zero passes, and only values below zero, such as -1, are rejected.
            if (request.Limit < 0)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidSearchLimit,
                        "SearchChatHistoryRequest's search limit not valid");
            }

            // A null DateOption, or a date option of any other kind than RangeDateOption, skips
            // the range check entirely.
            var rangeDateOption = request.DateOption as RangeDateOption;
            // Equal dates fail as well as reversed ones. Only a FromDate strictly earlier than
            // ToDate passes.
            if (rangeDateOption != null && rangeDateOption.FromDate >= rangeDateOption.ToDate)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.InvalidRangeDateOption,
                        "SearchChatHistoryRequest's date range is not valid");
            }
        }
    }
}
