/*
 * Builds a client request validator for a session from the set of modalities it supports. A fixed
 * static list of global rules is always included, and each modality absent from the flags adds its
 * own rules after them. The combined list is passed to ClientRequestValidator, which hands it to
 * its DataValidator base. Every rule sees every request, and the set-favorites rule shows the
 * pattern: it ignores requests of other types and reports errors only for its own. The factory
 * keeps no state between calls, so each call yields an independent validator built from its
 * argument alone.
 */
using System.Collections.Generic;
using System.Linq;

using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.Common.Runtime.Validation;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection.Validation
{
    /// <summary>
    /// Provides support for creating client request validators.
    /// </summary>
    public sealed class SessionClientRequestValidatorFactory : ISessionClientRequestValidatorFactory
    {
        /// <summary>
        /// The rule count follows from the flags. With both InstantMessaging and GroupChat set,
        /// neither block runs and the validator holds only the 36 global rules. With only
        /// InstantMessaging set, the GroupChat block adds three rules, giving 39. With neither set,
        /// both blocks run, giving 36 + 2 + 3 = 41. Because each flag is tested with HasFlag, other
        /// bits in the value do not affect the result.
        /// </summary>
        public ClientRequestValidator CreateClientRequestValidator(SupportedModalities supportedModalities)
        {
            // This starts with the rules that apply to every session, and rules for each disabled
            // modality are added after them. When both modalities are off, both sets are appended.
            IEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>> validators = GlobalValidationRules;

            // Validation to account for when InstantMessaging is disabled
            if (!supportedModalities.HasFlag(SupportedModalities.InstantMessaging))
            {
                // Unlike the global rules, these two rule instances are created on each call, so
                // they are not shared between validators. Concat is lazy, so nothing is enumerated
                // until ToList runs at the end. That call yields the global rules first and then
                // these two.
                validators = validators.Concat(EnumerableUtilities.CreateEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>>(
                    new ClientRequestMustNotContainSubscriptionsForInstantMessagingEntitiesValidationRule(),
                    new ClientRequestMustNotBeForInstantMessagingOperationValidationRule()
                ));
            }

            // Validation to account for when GroupChat is disabled
            if (!supportedModalities.HasFlag(SupportedModalities.GroupChat))
            {
                // When InstantMessaging is also off, these three rules come after the two instant
                // messaging rules in the final list. A notification preference request is then
                // checked both by the global SetNotificationPreference rule and by the
                // GroupChat-disabled variant added here, so it can receive errors from each.
                validators = validators.Concat(EnumerableUtilities.CreateEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>>(
                    new ClientRequestMustNotContainSubscriptionsForGroupChatEntitiesValidationRule(),
                    new ClientRequestMustNotBeForGroupChatOperationValidationRule(),
                    new SetNotificationPreferenceRequestMustHaveValidPropertiesWhenGroupChatDisabledValidationRule()
                ));
            }

            // ToList materialises the chained Concat calls once, so the validator holds a fixed
            // list instead of re-evaluating the chain.
            return new ClientRequestValidator(validators.ToList());
        }

        /// <summary>
        /// These instances are shared by every validator this factory creates, so rules must keep
        /// no state between calls. The accept voice call rule is not in this list.
        /// </summary>
        private static readonly IEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>> GlobalValidationRules = EnumerableUtilities.CreateEnumerable<IValidationRule<IClientRequest, ClientRequestValidationErrorCode>>(
            new AcceptChatRequestMustHaveValidPropertiesValidationRule(),
            new AddContactRequestMustHaveValidPropertiesValidationRule(),
            new ChangeSubscriptionRequestMustHaveValidPropertiesValidationRule(),
            new GetHashtagsRequestMustHaveValidPropertiesValidationRule(),
            new GetMentionsRequestMustHaveValidPropertiesValidationRule(),
            new LeaveGroupRequestMustHaveValidPropertiesValidationRule(),
            new LogOnRequestMustHaveValidPropertiesValidationRule(),
            new JoinGroupRequestMustHaveValidPropertiesValidationRule(),
            new MarkAsReadRequestMustHaveValidPropertiesValidationRule(),
            new MovePrivateConversationRequestMustHaveValidPropertiesValidationRule(),
            new OpenPrivateChatRequestMustHaveValidPropertiesValidationRule(),
            new RemoveContactRequestMustHaveValidPropertiesValidationRule(),
            new RemovePrivateChatRequestMustHaveValidPropertiesValidationRule(),
            new ResumeSessionRequestMustHaveValidPropertiesValidationRule(),
            new SearchChatHistoryRequestMustHaveValidPropertiesValidationRule(),
            new SearchForGroupsRequestMustHaveValidPropertiesValidationRule(),
            new SearchForUsersRequestMustHaveValidPropertiesValidationRule(),
            new SendMessageRequestMustHaveValidPropertiesValidationRule(),
            new SetChatPreferenceRequestMustHaveValidPropertiesValidationRule(),
            new SetClientPreferencesRequestMustHaveValidPropertiesValidationRule(),
            new SetFavoritesRequestMustHaveValidPropertiesValidationRule(),
            new SetHistoryStateRequestMustHaveValidPropertiesValidationRule(),
            new SetNotificationPreferenceRequestMustHaveValidPropertiesValidationRule(),
            new UpdatePushTokenRequestMustHaveValidPropertiesValidationRule(),
            new CreateMultipartyChatRequestMustHaveValidPropertiesValidationRule(),
            new JoinMultipartyChatRequestMustHaveValidPropertiesValidationRule(),
            new CloseMultipartyChatMustHaveValidPropertiesValidationRule(),
            new InviteMultipartyChatUsersRequestMustHaveValidPropertiesValidationRule(),
            new EscalateMultipartyChatRequestMustHaveValidPropertiesValidationRule(),
            new StartCallRequestMustHaveValidPropertiesValidationRule(),
            new RenegotiateCallRequestMustHaveValidPropertiesValidationRule(),
            new EndCallRequestMustHaveValidPropertiesValidationRule(),
            new SendVoiceCallAnswerRequestMustHaveValidPropertiesValidationRule(),
            new SetFoldersRequestMustHaveValidPropertiesValidationRule(),
            new SetGroupAliasRequestMustHaveValidPropertiesValidationRule(),
            new ClearGroupAliasRequestMustHaveValidPropertiesValidationRule()
        );
    }
}
