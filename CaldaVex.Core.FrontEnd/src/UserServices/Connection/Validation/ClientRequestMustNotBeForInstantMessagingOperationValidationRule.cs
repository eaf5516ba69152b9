/*
 * Rejects the twelve request types for instant messaging operations, presumably used when that
 * feature is turned off. This covers chat acceptance, contact changes, multiparty chat control,
 * private conversations, user search and presence. Each check is a runtime type test, so
 * subclasses match too. The first match yields a single ImNotSupported error, and every other
 * request passes with an empty sequence.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures that a <see cref="IClientRequest"/> is
    /// not for an instant messaging operation.
    /// </summary>
    internal sealed class ClientRequestMustNotBeForInstantMessagingOperationValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Because Validate is an iterator, a null argument is reported only when the result is
            // enumerated.
            AssertionHelper.NotNull(data, nameof(data));

            // An AcceptChatRequest is rejected here even though another rule validates its
            // properties; when both rules run, this one returns an error whatever the conversation
            // ID.
            if (data is AcceptChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "AcceptChatRequest not supported when IM is disabled");
            }
            else if (data is AddContactRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "AddContactRequest not supported when IM is disabled");
            }
            else if (data is CloseMultipartyChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "CloseMultipartyChatRequest not supported when IM is disabled");
            }
            else if (data is CreateMultipartyChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "CreateMultipartyChatRequest not supported when IM is disabled");
            }
            else if (data is EscalateMultipartyChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "EscalateMultipartyChatRequest not supported when IM is disabled");
            }
            else if (data is InviteMultipartyChatUsersRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "InviteMultipartyChatUsersRequest not supported when IM is disabled");
            }
            else if (data is JoinMultipartyChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "JoinMultipartyChatRequest not supported when IM is disabled");
            }
            else if (data is MovePrivateConversationRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "MovePrivateConversationRequest not supported when IM is disabled");
            }
            else if (data is RemoveContactRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "RemoveContactRequest not supported when IM is disabled");
            }
            else if (data is RemovePrivateChatRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "RemovePrivateChatRequest not supported when IM is disabled");
            }
            else if (data is SearchForUsersRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "SearchForUsersRequest not supported when IM is disabled");
            }
            else if (data is SetPresenceRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.ImNotSupported, "SetPresenceRequest not supported when IM is disabled");
            }
        }
    }
}
