using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// The delta change policy of an active session: each change is flushed at once through the
    /// subscriptions into persistent responses, which are queued with any pending synchronization
    /// responses and sent over the persistent connection once the session's current work is done.
    /// Nothing is flushed while observation is not ready for responses; the changes then stay in the
    /// delta for a later flush.
    /// </summary>
    internal sealed class ActiveDeltaChangePolicy : BaseDeltaChangePolicy
    {
        private readonly ISubscriptionManager subscriptionManager;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly IPersistentResponseManager responseManager;
        private readonly ISessionModel sessionModel;
        private readonly IObservationState observationState;

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveDeltaChangePolicy"/> class.
        /// </summary>
        /// <param name="subscriptionManager">The subscriptions the changes are flushed through.</param>
        /// <param name="synchronizationManager">The synchronization manager of the session.</param>
        /// <param name="responseManager">The manager that sends the persistent responses.</param>
        /// <param name="unreadNotificationsScheduler">The timer that runs the unread notifications task.</param>
        /// <param name="sessionModel">The session model.</param>
        /// <param name="observationState">The observation state shared with the observers.</param>
        public ActiveDeltaChangePolicy(
            ISubscriptionManager subscriptionManager,
            ISynchronizationManager synchronizationManager,
            IPersistentResponseManager responseManager,
            IScheduledTaskTimer unreadNotificationsScheduler,
            ISessionModel sessionModel,
            IObservationState observationState)
            : base(unreadNotificationsScheduler)
        {
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(responseManager, "responseManager");
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(observationState, "observationState");

            this.subscriptionManager = subscriptionManager;
            this.synchronizationManager = synchronizationManager;
            this.responseManager = responseManager;
            this.sessionModel = sessionModel;
            this.observationState = observationState;
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleCallsDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushCallUpdatedResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleClientPreferencesDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushClientStatePreferencesChangedResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleContactsDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushContactsUpdateResponse());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleConversationComposingStateDeltaChange(string conversationId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushConversationComposingStateUpdateResponses(conversationId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleConversationMessageSummaryDeltaChange(string conversationId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushConversationMessageSummaryUpdateResponses(conversationId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleConversationMessagesDeltaChange(string conversationId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushMessagesChangedResponses(conversationId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleDesktopContactsDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushDesktopContactsChangedResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleDesktopGroupsDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushDesktopGroupsUpdatedResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleFilterMessagesDeltaChange(string filterId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushFilterMessagesChangedResponses(filterId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleFilterUnreadCountDeltaChange(string filterId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushFilterUnreadCountChangedResponses(filterId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleGroupAliasDeltaChange(string groupId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushGroupAliasUpdatedResponses(groupId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleGroupDeltaChange(string groupId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushGroupUpdatedResponses(groupId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleGroupParticipantsDeltaChange(string groupId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushGroupParticipantsUpdatedResponses(groupId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleHashtagsDeltaChange(string conversationId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushHashtagsChangedResponses(conversationId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleMultipartyDeltaChange(string multipartyChatId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushMultipartyUpdateResponses(multipartyChatId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleMultipartyParticipantsDeltaChange(string multipartyChatId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushMultipartyChatParticipantsUpdatedResponses(multipartyChatId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleNotificationPreferencesDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushNotificationPreferencesUpdateResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandlePrivateChatStateDeltaChange(string chatId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushPrivateStateChangedResponses(chatId));
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleSessionConfigurationDeltaChange()
        {
            FlushAndSendResponses(() => subscriptionManager.FlushSessionConfigurationUpdatedResponses());
        }

        /// <summary>
        /// Sends the responses the subscriptions flush for this change.
        /// </summary>
        public override void HandleUsersDeltaChange(string userId)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushUserUpdatedResponses(userId));
        }

        /// <summary>
        /// Sends the unread count responses of the conversation and schedules the unread
        /// notifications task.
        /// </summary>
        public override void HandleConversationUnreadCountDeltaChange(string conversationId, UnreadCountChangeReason unreadCountChangeReason)
        {
            FlushAndSendResponses(() => subscriptionManager.FlushUnreadCountChangedResponses(conversationId));
            base.HandleConversationUnreadCountDeltaChange(conversationId, unreadCountChangeReason);
        }

        /// <summary>
        /// Flushes the responses of one change, then the synchronization responses, and queues them.
        /// The flush function runs only when observation is ready for responses.
        /// </summary>
        private void FlushAndSendResponses(Func<IEnumerable<IPersistentResponse>> flushFunc)
        {
            if (!observationState.IsReadyForResponses)
            {
                return;
            }

            SendQueuedResponses(flushFunc().Concat(synchronizationManager.FlushSynchronizationResponses()).ToList());
        }

        /// <summary>
        /// Sends the responses after the work on the session's context that made the change, so that
        /// the successful response policy judges a sent response by the state that work leaves: a
        /// private chat added idle and then opened is not removed when its idle state is sent.
        /// </summary>
        private async void SendQueuedResponses(IEnumerable<IPersistentResponse> responses)
        {
            await Task.Yield();
            foreach (var persistentResponse in responses)
            {
                responseManager.SendPersistentResponse(persistentResponse);
            }
        }
    }
}
