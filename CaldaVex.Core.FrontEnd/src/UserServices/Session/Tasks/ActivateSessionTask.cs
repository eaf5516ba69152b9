/*
 * Brings an existing session back onto a new persistent connection as one schedulable step. Run
 * pauses the observation policies, attaches the connection through the observer manager and begins
 * synchronization under the given ID. It then takes one of two paths: revert every delta
 * collection and resend the session initialization responses, or send a single
 * SessionResumedResponse. If the observer is still present afterwards, the policies are activated
 * again and, when asked, the synchronization manager's responses are flushed. Each response sent
 * through SendPersistentResponses reads the current persistent observer, so a connection lost
 * midway stops further output.
 */
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;
using System.Collections.Generic;

namespace CaldaVex.Core.FrontEnd.UserServices.Session.Tasks
{
    /// <summary>
    /// Instances carry fixed flags and a synchronization ID; the state that Run changes lives in
    /// the injected managers and models, not in the task.
    /// </summary>
    internal sealed class ActivateSessionTask : ISchedulableTask
    {
        private readonly IPersistentConnection persistentConnection;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly IObserverManager observerManager;
        private readonly IPersistentResponseGenerator responseGenerator;
        private readonly IObservationPoliciesManager observationPoliciesManager;
        private readonly ISessionDelta sessionDelta;
        /// <summary>
        /// True takes the resume path, where all delta is reverted and the initialization responses
        /// are resent. False takes the reactivate path, where only a SessionResumedResponse is
        /// sent.
        /// </summary>
        private readonly bool revertDelta;
        /// <summary>
        /// When false, this task does not flush synchronization responses.
        /// UserServicesSession.Reactivate passes false whenever a subscription update is applied
        /// afterwards.
        /// </summary>
        private readonly bool sendSynchronizationResponses;
        private readonly long synchronizationId;
        private readonly ISessionModel sessionModel;

        public ActivateSessionTask(IPersistentConnection persistentConnection, IPersistentResponseGenerator responseGenerator, IObservationPoliciesManager observationPoliciesManager, ISessionModel sessionModel, ISessionDelta sessionDelta, ISynchronizationManager synchronizationManager, IObserverManager observerManager, bool revertDelta, bool sendSynchronizationResponses, long synchronizationId)
        {
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            AssertionHelper.NotNull(synchronizationManager, nameof(synchronizationManager));
            AssertionHelper.NotNull(observerManager, nameof(observerManager));
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
            AssertionHelper.NotNull(sessionDelta, nameof(sessionDelta));
            AssertionHelper.NotNull(observationPoliciesManager, nameof(observationPoliciesManager));
            AssertionHelper.NotNull(responseGenerator, nameof(responseGenerator));

            this.persistentConnection = persistentConnection;
            this.responseGenerator = responseGenerator;
            this.observationPoliciesManager = observationPoliciesManager;
            this.sessionModel = sessionModel;
            this.sessionDelta = sessionDelta;
            this.synchronizationManager = synchronizationManager;
            this.observerManager = observerManager;
            this.revertDelta = revertDelta;
            this.sendSynchronizationResponses = sendSynchronizationResponses;
            this.synchronizationId = synchronizationId;

            
        }
        /// <summary>
        /// Returns false only when the observer manager does not accept the new connection. Every
        /// other path returns true, including a disconnect partway through.
        /// </summary>
        public bool Run()
        {
            Logger.Verbose("Beginning process of {0} session '{1}' for user '{2}' with new persistent connection and {3}reverting entire delta with synchronization ID.",
                revertDelta ? "resuming" : "reactivating",
                sessionModel.SessionId,
                sessionModel.SessionState.LocalUserId,
                !revertDelta ? "not " : string.Empty, synchronizationId);
            // Policies stay paused through the observer swap, the revert and the first sends. They
            // are activated again only once the new observer is confirmed to still be present.
            observationPoliciesManager.Pause();
            // The synchronization ID argument is null here, and BeginSynchronization is called
            // separately below. On false, nothing is reverted or sent and synchronization never
            // begins.
            if (!observerManager.SetPersistentObserver(persistentConnection, null))
            {
                Logger.Verbose("Skipping process of activating session '{0}' for user '{1}' as no persistent connection exists.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                return false;
            }
            // Synchronization begins under the caller's ID before any response is sent and before
            // the synchronization responses are flushed further down.
            synchronizationManager.BeginSynchronization(synchronizationId);
            if (revertDelta)
            {
                Logger.Verbose("Reverting entire delta of session '{0}' for user '{1}'.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                // The fourteen delta collections are reverted, followed by the desktop contacts
                // and groups. All of these reverts run before the initialization responses are
                // flushed.
                sessionDelta.ConversationMessages.Revert();
                sessionDelta.PrivateChatStates.Revert();
                sessionDelta.ConversationUnreadCounts.Revert();
                sessionDelta.ConversationMessageSummaries.Revert();
                sessionDelta.ConversationComposingStates.Revert();
                sessionDelta.FilterUnreadCounts.Revert();
                sessionDelta.Hashtags.Revert();
                sessionDelta.ClientPreferences.Revert();
                sessionDelta.NotificationPreferencesDelta.Revert();
                sessionDelta.Groups.Revert();
                sessionDelta.Users.Revert();
                sessionDelta.MultipartyChats.Revert();
                sessionDelta.MultipartyChatParticipants.Revert();
                sessionDelta.GroupParticipants.Revert();
                sessionModel.DesktopContacts.RevertDelta();
                sessionModel.DesktopGroups.RevertDelta();

                Logger.Verbose("Flushing initialization responses for session '{0}' for user '{1}' as next stage of session resumption.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                // Passes false, whereas the first log-on in UserServicesSession.OnStateChanged
                // passes true. Sending through SendPersistentResponses means a drop mid-flush
                // stops the remaining responses.
                SendPersistentResponses(responseGenerator.FlushSessionInitializationResponses(false));
            }
            else
            {
                Logger.Verbose("Sending immediate session resumed response for session '{0}' for user '{1}' as part of session activation.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                // Uses the observer attached just above directly, rather than going through
                // SendPersistentResponses.
                observerManager.PersistentObserver.PersistentResponseManager.SendPersistentResponse(new SessionResumedResponse());
            }

            // A disconnect during the sends above can clear the observer. The task then returns
            // true without activating policies or flushing synchronization responses.
            if (observerManager.PersistentObserver == null)
            {
                Logger.Verbose("Skipping activating session '{0}' for user '{1}' as the persistent connection has been disconnected.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                return true;
            }

            Logger.Verbose("Activating session policies for session '{0}' for user '{1}' as part of session activation.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
            observationPoliciesManager.Activate();

            // Reactivate sets this to subscriptionUpdate == null, so this flush happens only when
            // Reactivate has no subscription update to apply.
            if (sendSynchronizationResponses)
            {
                Logger.Verbose("Flushing synchronization responses for session '{0}' for user '{1}' as part of session activation.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
                var responses = synchronizationManager.FlushSynchronizationResponses();
                SendPersistentResponses(responses);
            }
            else
            {
                Logger.Verbose("Skipping flushing synchronization responses for session '{0}' for user '{1}' as part of session activation as there are other pending synchronization operations.", sessionModel.SessionId, sessionModel.SessionState.LocalUserId);
            }

            Logger.Info("{0} session '{1}' for user '{2}' with new persistent connection.",
                revertDelta ? "Resumed" : "Reactivated",
                sessionModel.SessionId,
                sessionModel.SessionState.LocalUserId);
            return true;
        }

        /// <summary>
        /// Reads PersistentObserver again for each response, and stops sending once a connection
        /// dropped during the loop leaves it null.
        /// </summary>
        private void SendPersistentResponses(IEnumerable<IPersistentResponse> responses)
        {
            AssertionHelper.NotNull(responses, nameof(responses));
            foreach (var persistentResponse in responses)
            {
                var persistentObserver = observerManager.PersistentObserver;
                if (persistentObserver == null)
                {
                    return;
                }
                persistentObserver.PersistentResponseManager.SendPersistentResponse(persistentResponse);
            }
        }
    }
}
