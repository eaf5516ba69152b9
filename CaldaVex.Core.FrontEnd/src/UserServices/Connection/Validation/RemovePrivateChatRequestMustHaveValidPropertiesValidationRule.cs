/*
 * Requires a RemovePrivateChatRequest to carry a chat ID. Any other request type yields no errors.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class RemovePrivateChatRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // A null cast result means the rule does not apply, so the sequence ends empty rather
            // than failing.
            var request = data as RemovePrivateChatRequest;

            if (request == null)
                yield break;

            // Null or "" fails and whitespace-only passes. The error is reported under
            // ConversationIdNotSpecified.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "RemovePrivateChatRequest's conversation ID not specified");
            }
        }

        #endregion
    }
}
