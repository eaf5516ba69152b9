/*
 * Subscribes to the persistent response manager's send-failure event and passes each failed
 * response to the failed-response policy held by the observation policies manager. The response's
 * concrete type chooses which Handle overload is called. The subscription is made in the
 * constructor and removed in Dispose, guarded by the disposal flag. Responses whose type matches
 * none of the listed cases are only logged, and the policy never sees them.
 */
using System;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using CaldaVex.Core.Common.Logging;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Handles further handling of failed persistent responses.
    /// </summary>
    internal sealed class FailedResponseHandler : IDisposable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FailedResponseHandler" /> class.
        /// </summary>
        /// <param name="responseManager">The response manager to source persistent responses from.</param>
        /// <param name="observationPoliciesManager">The observation policies manager to retrieve re-queuing behaviors from.</param>
        public FailedResponseHandler(IPersistentResponseManager responseManager, IObservationPoliciesManager observationPoliciesManager)
        {
            // Both dependencies are checked before any field is assigned or the event is
            // subscribed, so a failed assertion leaves no handler attached to the manager.
            AssertionHelper.NotNull(responseManager, nameof(responseManager));
            AssertionHelper.NotNull(observationPoliciesManager, nameof(observationPoliciesManager));

            this.responseManager = responseManager;
            this.observationPoliciesManager = observationPoliciesManager;

            // Subscribing as the last step means the handler can only run once both fields are
            // set. From here on, the manager's event keeps a reference to this instance until
            // Dispose removes the handler.
            this.responseManager.PersistentResponseSendFailed += OnPersistentResponseSendFailed;
        }

        #region Resource Management
        /// <summary>
        /// Defines whether an instance has been disposed or not.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag(nameof(FailedResponseHandler));

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public void Dispose()
        {
            // The handler is removed only when TrySet reports success, which ties the unsubscribe
            // to the disposal flag's state rather than to how often Dispose is called.
            if (disposalFlag.TrySet())
            {
                responseManager.PersistentResponseSendFailed -= OnPersistentResponseSendFailed;
            }
        }

        /// <summary>
        /// Used to source failed persistent responses to handle.
        /// </summary>
        private readonly IPersistentResponseManager responseManager;

        /// <summary>
        /// Used to retrieve observation policy information.
        /// </summary>
        private readonly IObservationPoliciesManager observationPoliciesManager;
        #endregion

        #region Event Handling
        /// <summary>
        /// Invoked when a persistent response fails to send.
        /// </summary>
        /// <param name="sender">Unused.</param>
        /// <param name="persistentResponseEventArgs">Event argument information containing the response which failed to send.</param>
        private void OnPersistentResponseSendFailed(object sender, PersistentResponseEventArgs persistentResponseEventArgs)
        {
            var response = persistentResponseEventArgs.Response;

            // The policy is read from the manager on every failure instead of being stored in the
            // constructor. If FailedResponsePolicy changes later, the next failed response goes to
            // the new policy.
            var policy = observationPoliciesManager.FailedResponsePolicy;

            Logger.Verbose("Handling failed response '{0}' by queuing failed response task.", response);

            // Each case binds the response to a concrete type, so the Handle overload is chosen at
            // compile time from that static type. A new recoverable response type needs its own
            // case here; without one, it falls through to default.
            switch (response)
            {
                // Cases are tested from top to bottom. A response that matches more than one
                // listed type goes to the first case it matches.
                case PrivateChatStateUpdateResponse privateChatStateUpdateResponse:
                    policy.Handle(privateChatStateUpdateResponse);
                    break;
                case ComposingStateUpdateResponse composingStateUpdateResponse:
                    policy.Handle(composingStateUpdateResponse);
                    break;
                case DesktopContactsUpdateResponse desktopContactsUpdateResponse:
                    policy.Handle(desktopContactsUpdateResponse);
                    break;
                case DesktopGroupsResponse desktopGroupsResponse:
                    policy.Handle(desktopGroupsResponse);
                    break;
                case ErrorResponse errorResponse:
                    policy.Handle(errorResponse);
                    break;
                case GroupDirectoryResponse groupDirectoryResponse:
                    policy.Handle(groupDirectoryResponse);
                    break;
                case GroupsUpdatesResponse groupsUpdatesResponse:
                    policy.Handle(groupsUpdatesResponse);
                    break;
                case GroupParticipantsUpdateResponse groupParticipantsUpdateResponse:
                    policy.Handle(groupParticipantsUpdateResponse);
                    break;
                case HashtagsUpdateResponse hashtagsUpdateResponse:
                    policy.Handle(hashtagsUpdateResponse);
                    break;
                case HistorySearchResponse historySearchResponse:
                    policy.Handle(historySearchResponse);
                    break;
                case MessagesResponse messagesResponse:
                    policy.Handle(messagesResponse);
                    break;
                case UnreadCountsResponse unreadCountsResponse:
                    policy.Handle(unreadCountsResponse);
                    break;
                case UserUpdatesResponse userUpdatesResponse:
                    policy.Handle(userUpdatesResponse);
                    break;
                case HistoryStateUpdateResponse historyStateUpdateResponse:
                    policy.Handle(historyStateUpdateResponse);
                    break;
                case ConversationMessageSummaryUpdateResponse conversationMessageSummaryUpdateResponse:
                    policy.Handle(conversationMessageSummaryUpdateResponse);
                    break;
                case MultipartyChatParticipantsUpdateResponse multipartyChatParticipantsUpdateResponse:
                    policy.Handle(multipartyChatParticipantsUpdateResponse);
                    break;
                case MultipartyChatsUpdateResponse multipartyChatsUpdateResponse:
                    policy.Handle(multipartyChatsUpdateResponse);
                    break;
                case CallUpdatedResponse callUpdatedResponse:
                    policy.Handle(callUpdatedResponse);
                    break;

                // Type patterns never match null, so a null Response also lands here. For example,
                // event args built with a null response are logged as ignored and are not passed
                // to the policy.
                default:
                    Logger.Verbose("Ignoring failed response '{0}' as it cannot be recovered.", response);
                    break;
            }
        }
        #endregion
    }
}
