/*
 * Checks a set-history-state request for a chat ID and for a history length of zero or more,
 * yielding one error per failed check; other request types yield nothing.
 */
using System.Collections.Generic;

using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Validates that a request to set history state is valid.
    /// </summary>
    internal sealed class SetHistoryStateRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates the specified parameter.
        /// </summary>
        /// <param name="data">Data to validate.</param>
        /// <returns>The details about each validation error.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Validate is an iterator, so this runs on first enumeration.
            AssertionHelper.NotNull(data, "data");

            SetHistoryStateRequest request = data as SetHistoryStateRequest;
            if (request == null)
            {
                yield break;
            }

            // The two checks are independent, so a request with no chat ID and a length of -1
            // yields two errors.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "SetHistoryStateRequest's conversation ID not specified");
            }

            // Zero passes; only negative lengths are rejected.
            if (request.HistoryLength < 0)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.InvalidHistoryLength, "SetHistoryStateRequest's history length is not valid");
            }
        }
    }
}
