/*
 * Requires an OpenPrivateChatRequest to carry a chat ID. It yields one error when the ID is
 * missing and nothing for other request types.
 */
using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class OpenPrivateChatRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // As an iterator body, this null check runs on first enumeration rather than when
            // Validate is called.
            AssertionHelper.NotNull(data, "data");

            var request = data as OpenPrivateChatRequest;

            if (request == null)
                yield break;

            // Null or "" fails, while whitespace such as " " passes this check.
            if (string.IsNullOrEmpty(request.ChatId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "OpenPrivateChatRequest's chat ID not specified");
            }
        }

        #endregion
    }
}
