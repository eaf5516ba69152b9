/*
 * Requires a SendMessageRequest to have message content and a chat ID, yielding one error for each
 * item that is missing.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class SendMessageRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Validate is an iterator, so this assertion runs only once the result is enumerated.
            AssertionHelper.NotNull(data, "data");

            var request = data as SendMessageRequest;

            if (request == null)
                yield break;

            // Only a null Content fails. What the content holds is not inspected here.
            if (request.Content == null)
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.MessageNotSpecified,
                        "SendMessageRequest's message not specified");
            }

            // A null or "" chat ID fails, while whitespace passes.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "SendMessageRequest's conversation ID not specified");
            } 
        }

        #endregion
    }
}
