/*
 * Checks that a MovePrivateConversationRequest names both a target group and a source
 * conversation, and carries at least one message ID. The three checks are independent, so a
 * request missing all of them yields three errors.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class MovePrivateConversationRequestMustHaveValidPropertiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        #region Methods

        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            AssertionHelper.NotNull(data, "data");

            // The as-cast gives null for any other request type, which ends the sequence with no
            // errors.
            var request = data as MovePrivateConversationRequest;

            if (request == null)
                yield break;

            // Both ID checks use the ConversationIdNotSpecified code, so only the message text
            // tells target from source. Null or "" fails, and whitespace passes.
            if (string.IsNullOrEmpty(request.TargetGroupId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "MovePrivateConversationRequest's target conversation ID not specified");
            }

            if (string.IsNullOrEmpty(request.SourceConversationId))
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.ConversationIdNotSpecified,
                        "MovePrivateConversationRequest's source conversation ID not specified");
            }

            // An empty MessageIds collection fails. The individual IDs are not validated.
            if (!request.MessageIds.Any())
            {
                yield return
                    new ValidationError<ClientRequestValidationErrorCode>(
                        ClientRequestValidationErrorCode.MessageIdsNotSpecified,
                        "MovePrivateConversationRequest's message IDs not specified");
            }
        }

        #endregion
    }
}
