/*
 * Checks an accept-chat request for a conversation ID and yields one error when it is null or
 * empty. Any other request type yields nothing, so the rule can run over every incoming request.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures a given request to accept a chat has
    /// valid properties.
    /// </summary>
    internal sealed class AcceptChatRequestMustHaveValidPropertiesValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Because the method is an iterator, this null check runs only when enumeration
            // starts, not when Validate is called.
            AssertionHelper.NotNull(data, nameof(data));

            var request = data as AcceptChatRequest;

            // A request of any other type passes this rule with an empty sequence.
            if (request == null)
            {
                yield break;
            }

            if (string.IsNullOrEmpty(request.ConversationId))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ConversationIdNotSpecified, "AcceptChatRequest's conversation ID not specified");
            }
        }
    }
}
