/*
 * Rejects subscription changes that touch group chat entities. Validate takes the
 * SubscriptionUpdate out of a ChangeSubscriptionRequest or a ResumeSessionRequest.
 * IsSubscriptionDefinitionForGroupChat then classifies each added and removed definition by its
 * screen type or subscription type. Any other kind of request passes with no errors, and each
 * request gets at most one GroupChatNotSupported error.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class ClientRequestMustNotContainSubscriptionsForGroupChatEntitiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates a client request.
        /// </summary>
        /// <param name="data">client request to validate.</param>
        /// <returns>Any validation errors, or an empty enumerable.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // Validate is an iterator, so this check and everything below it run only when the
            // caller starts enumerating the result, not when Validate is called.
            AssertionHelper.NotNull(data, "data");

            var subscribeRequest = data as ChangeSubscriptionRequest;
            var resumeSessionRequest = data as ResumeSessionRequest;
            // Requests that carry no subscription update are outside this rule and yield an empty
            // sequence.
            if (subscribeRequest == null && resumeSessionRequest == null)
            {
                yield break;
            }

            // A ResumeSessionRequest is read through its SubscriptionUpdate property and a
            // ChangeSubscriptionRequest through Update, depending on which cast succeeded.
            SubscriptionUpdate subscriptionUpdate = resumeSessionRequest != null
                ? resumeSessionRequest.SubscriptionUpdate
                : subscribeRequest.Update;

            // Any stops at the first group chat definition, and Removed is scanned only when Added
            // has none. Removing a group subscription is therefore rejected just like adding one.
            if (subscriptionUpdate.Added.Any(IsSubscriptionDefinitionForGroupChat) ||
                subscriptionUpdate.Removed.Any(IsSubscriptionDefinitionForGroupChat))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.GroupChatNotSupported,
                    "ChangeSubscriptionRequest's subscription update contains group chat specific updates");
            }
        }

        /// <summary>
        /// Returns true for the six screen types and nine subscription types listed below. For
        /// example, a SubscriptionIdentifier with SubscriptionType.Hashtags returns true, while a
        /// DeviceScreenIdentifier with PrivateConversationScreen reaches the default case and
        /// returns false.
        /// </summary>
        private static bool IsSubscriptionDefinitionForGroupChat(ISubscriptionDefinition subscriptionDefinition)
        {
            AssertionHelper.NotNull(subscriptionDefinition, "subscriptionDefinition");

            var deviceScreenIdentifier = subscriptionDefinition as DeviceScreenIdentifier;
            if (deviceScreenIdentifier != null)
            {
                switch (deviceScreenIdentifier.ScreenType)
                {
                    case DeviceScreenType.ChatRoomsFromDesktopScreen:
                    case DeviceScreenType.ChatRoomConversationScreen:
                    case DeviceScreenType.ChatRoomInfoScreen:
                    case DeviceScreenType.MultipartyConversationScreen:
                    case DeviceScreenType.MultipartyChatInfoScreen:
                    case DeviceScreenType.InviteMultipartyChatUsersScreen:
                        return true;

                    default:
                        return false;
                }
            }

            var subscriptionIdentifier = subscriptionDefinition as SubscriptionIdentifier;
            if (subscriptionIdentifier != null)
            {
                switch (subscriptionIdentifier.SubscriptionType)
                {
                    case SubscriptionType.DesktopGroups:
                    case SubscriptionType.GroupConversation:
                    case SubscriptionType.GroupDirectory:
                    case SubscriptionType.GroupInfo:
                    case SubscriptionType.Groups:
                    case SubscriptionType.HistorySearch:
                    case SubscriptionType.Hashtags:
                    case SubscriptionType.Favorites:
                    case SubscriptionType.AllGroupConversations:
                        return true;

                    default:
                        return false;
                }
            }

            // Reached only when the definition is neither a DeviceScreenIdentifier nor a
            // SubscriptionIdentifier.
            return false;
        }
    }
}
