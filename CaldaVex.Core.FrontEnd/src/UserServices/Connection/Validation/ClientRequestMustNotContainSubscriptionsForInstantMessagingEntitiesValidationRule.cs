/*
 * Rejects subscription changes that touch instant messaging entities, using the same flow as the
 * group chat rule with a different classifier. Validate takes the SubscriptionUpdate from a
 * ChangeSubscriptionRequest or a ResumeSessionRequest, and
 * IsSubscriptionDefinitionForInstantMessagingEntity tests each added and removed definition. Other
 * request kinds yield nothing, and a request yields at most one ImNotSupported error however many
 * definitions match.
 */
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    internal sealed class ClientRequestMustNotContainSubscriptionsForInstantMessagingEntitiesValidationRule
        : IValidationRule<IClientRequest, ClientRequestValidationErrorCode>
    {
        /// <summary>
        /// Validates a client request.
        /// </summary>
        /// <param name="data">client request to validate.</param>
        /// <returns>Any validation errors, or an empty enumerable.</returns>
        public IEnumerable<ValidationError<ClientRequestValidationErrorCode>> Validate(IClientRequest data)
        {
            // This runs lazily, on the first enumeration of the returned sequence, because
            // Validate is an iterator.
            AssertionHelper.NotNull(data, "data");

            var subscribeRequest = data as ChangeSubscriptionRequest;
            var resumeSessionRequest = data as ResumeSessionRequest;
            if (subscribeRequest == null && resumeSessionRequest == null)
            {
                yield break;
            }

            // ResumeSessionRequest exposes the update as SubscriptionUpdate, and
            // ChangeSubscriptionRequest exposes it as Update.
            SubscriptionUpdate subscriptionUpdate = resumeSessionRequest != null
                ? resumeSessionRequest.SubscriptionUpdate
                : subscribeRequest.Update;

            // Both lists are checked, so unsubscribing from a private conversation is rejected as
            // well as subscribing. Removed is scanned only when Added has no match.
            if (subscriptionUpdate.Added.Any(IsSubscriptionDefinitionForInstantMessagingEntity) ||
                subscriptionUpdate.Removed.Any(IsSubscriptionDefinitionForInstantMessagingEntity))
            {
                yield return new ValidationError<ClientRequestValidationErrorCode>(
                    ClientRequestValidationErrorCode.ImNotSupported,
                    "ChangeSubscriptionRequest's subscription update contains IM specific updates");
            }
        }

        /// <summary>
        /// True for four screen types and five subscription types; other values give false. For
        /// example, SubscriptionType.Contacts returns true here, while SubscriptionType.Groups
        /// returns false here but true in the group chat rule.
        /// </summary>
        private static bool IsSubscriptionDefinitionForInstantMessagingEntity(ISubscriptionDefinition subscriptionDefinition)
        {
            AssertionHelper.NotNull(subscriptionDefinition, "subscriptionDefinition");

            var deviceScreenIdentifier = subscriptionDefinition as DeviceScreenIdentifier;
            if (deviceScreenIdentifier != null)
            {
                switch (deviceScreenIdentifier.ScreenType)
                {
                    case DeviceScreenType.PrivateConversationScreen:
                    case DeviceScreenType.ContactsFromDesktopScreen:
                    case DeviceScreenType.MoveIm:
                    case DeviceScreenType.PresenceScreen:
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
                    case SubscriptionType.GlobalPrivateChatState:
                    case SubscriptionType.PrivateConversation:
                    // Contacts subscriptions are counted as instant messaging entities.
                    case SubscriptionType.Contacts:
                    case SubscriptionType.DesktopContacts:
                    case SubscriptionType.AllPrivateConversations:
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
