/*
 * Rejects the nine request types for group chat operations, presumably used when that feature is
 * turned off. Each check is a runtime type test, so a derived type is caught as well. The first
 * match yields exactly one GroupChatNotSupported error, and any other request yields nothing.
 */
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// A validation rule that ensures that a <see cref="IClientRequest"/> is
    /// not for a group chat-related operation.
    /// </summary>
    internal sealed class ClientRequestMustNotBeForGroupChatOperationValidationRule : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <inheritdoc/>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Inside the iterator this null check runs on the first MoveNext, not at call time.
            AssertionHelper.NotNull(data, nameof(data));

            // The branches form an else-if chain, so a request never yields more than one error
            // from this rule.
            if (data is GetHashtagsRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "GetHashtagsRequest not supported when group chat is disabled");
            }
            else if (data is GetMentionsRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "GetMentionsRequest not supported when group chat is disabled");
            }
            else if (data is JoinGroupRequest)
            {
                // Joining and leaving groups are rejected alongside the read operations above.
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "JoinGroupRequest not supported when group chat is disabled");
            }
            else if (data is LeaveGroupRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "LeaveGroupRequest not supported when group chat is disabled");
            }
            else if (data is SearchChatHistoryRequest)
            {
                // Searching chat history is treated as a group chat operation by this rule.
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SearchChatHistoryRequest not supported when group chat is disabled");
            }
            else if (data is SearchForGroupsRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SearchForGroupsRequest not supported when group chat is disabled");
            }
            else if (data is SetFavouritesRequest)
            {
                // Favourites and history state requests are also part of the group chat set.
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetFavouritesRequest not supported when group chat is disabled");
            }
            else if (data is SetHistoryStateRequest)
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SetHistoryStateRequest not supported when group chat is disabled");
            }
            else if (data is SyncDesktopGroupsRequest)
            {
                // A request that matches none of the types above ends the iterator with no errors.
                yield return new ValidationError<ClientRequestValidationErrorCode>(ClientRequestValidationErrorCode.GroupChatNotSupported, "SyncDesktopGroupsRequest not supported when group chat is disabled");
            }
        }
    }
}
