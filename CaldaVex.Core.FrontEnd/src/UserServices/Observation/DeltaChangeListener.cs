/*
 * Forwards change notifications from the session's delta collections to the observation policy.
 * The constructor subscribes one handler to each collection's DeltaChanged event. For conversation
 * messages, private chat states, multiparty chats, multiparty chat participants and calls it also
 * subscribes to ModelAdded. Dispose removes exactly the same handlers. Each handler is a single
 * call: it reads DeltaChangePolicy from the policies manager when the event fires and passes the
 * affected id, if the event carries one, to the matching Handle method. An added model goes to the
 * same Handle method as a changed delta, with the model id in place of the delta id.
 */
using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model.UnreadCounts;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    internal sealed class DeltaChangeListener : IDeltaChangeListener, IDisposable
    {
        /// <summary>
        /// Source of every subscribed event. It is kept so Dispose can detach from the same
        /// collections the constructor attached to.
        /// </summary>
        private readonly ISessionDelta _sessionDelta;
        /// <summary>
        /// DeltaChangePolicy is read from this manager on every event rather than cached, so
        /// whatever policy it returns at that moment receives the change.
        /// </summary>
        private readonly IObservationPoliciesManager _observationPoliciesManager;

        public DeltaChangeListener(ISessionDelta sessionDelta, IObservationPoliciesManager observationPoliciesManager)
        {
            // Both checks run before any handler is attached to the delta source.
            AssertionHelper.NotNull(sessionDelta, "sessionDelta");
            AssertionHelper.NotNull(observationPoliciesManager, "observationPoliciesManager");

            _sessionDelta = sessionDelta;
            _observationPoliciesManager = observationPoliciesManager;

            // Conversation messages are observed for changes and for newly added models. Both
            // routes end in HandleConversationMessagesDeltaChange: changes pass the delta id,
            // additions pass the model id.
            _sessionDelta.ConversationMessages.DeltaChanged += OnConversationMessagesDeltaChanged;
            _sessionDelta.ConversationMessages.ModelAdded += OnConversationMessagesDeltaAdded;

            _sessionDelta.PrivateChatStates.DeltaChanged += OnPrivateChatStateDeltaChanged;
            _sessionDelta.PrivateChatStates.ModelAdded += OnPrivateChatAdded;

            // Among the unread-count subscriptions, only this one's handler forwards the change
            // reason along with the id. Filter unread-count changes forward the id alone.
            _sessionDelta.ConversationUnreadCounts.DeltaChanged += OnConversationUnreadCountDeltaChanged;

            _sessionDelta.FilterMessages.DeltaChanged += OnFilterMessagesDeltaChanged;
            _sessionDelta.FilterUnreadCounts.DeltaChanged += OnFilterUnreadCountDeltaChanged;

            _sessionDelta.Hashtags.DeltaChanged += OnHashtagsDeltaChanged;

            // The handlers for desktop contacts, desktop groups, client preferences, notification
            // preferences, contacts and session configuration take plain EventArgs. They call
            // their policy methods with no id.
            _sessionDelta.DesktopContacts.DeltaChanged += OnDesktopContactsDeltaChanged;
            _sessionDelta.DesktopGroups.DeltaChanged += OnDesktopGroupsDeltaChanged;

            _sessionDelta.ClientPreferences.DeltaChanged += OnClientPreferencesDeltaChanged;

            _sessionDelta.Groups.DeltaChanged += OnGroupDeltaChanged;

            _sessionDelta.NotificationPreferencesDelta.DeltaChanged += OnNotificationPreferencesDeltaChanged;

            _sessionDelta.ConversationMessageSummaries.DeltaChanged += OnConversationMessageSummariesDeltaChanged;

            _sessionDelta.Users.DeltaChanged += OnUsersDeltaChanged;

            _sessionDelta.ConversationComposingStates.DeltaChanged += OnConversationComposingStatesDeltaChanged;

            _sessionDelta.ContactsDelta.DeltaChanged += OnContactsDeltaChanged;

            // Multiparty chats and their participants each get two subscriptions, changed and
            // added, and each collection maps both to a single Handle method.
            _sessionDelta.MultipartyChats.DeltaChanged += OnMultipartyChatsDeltaChanged;
            _sessionDelta.MultipartyChats.ModelAdded += OnMultipartyChatsModelAdded;
            _sessionDelta.MultipartyChatParticipants.DeltaChanged += OnMultipartyChatsParticipantsDeltaChanged;
            _sessionDelta.MultipartyChatParticipants.ModelAdded += OnMultipartyChatsParticipantsModelAdded;

            // Both call events end in HandleCallsDeltaChange with no arguments, so which call
            // changed or was added is not passed on.
            _sessionDelta.Calls.DeltaChanged += OnCallsDeltaChanged;
            _sessionDelta.Calls.ModelAdded += OnCallModelAdded;

            _sessionDelta.SessionConfigurationDelta.DeltaChanged += OnSessionConfigurationDeltaChanged;

            // Group participants and group aliases pass only DeltaChanged, with its delta id, to
            // their own policy methods. Additions to these collections are not subscribed here.
            _sessionDelta.GroupParticipants.DeltaChanged += OnGroupParticipantsDeltaChanged;

            _sessionDelta.GroupAliases.DeltaChanged += OnGroupAliasesDeltaChanged;
        }
        
        /// <summary>
        /// Dispose must detach every handler the constructor attached, one for one and from the
        /// same collections. A subscription added to the constructor without its matching removal
        /// here keeps invoking this listener, and through it the policy, after disposal. The fields
        /// stay set, so such a leftover handler still reaches the policies manager.
        /// </summary>
        public void Dispose()
        {
            _sessionDelta.ConversationMessages.DeltaChanged -= OnConversationMessagesDeltaChanged;
            _sessionDelta.ConversationMessages.ModelAdded -= OnConversationMessagesDeltaAdded;

            _sessionDelta.PrivateChatStates.DeltaChanged -= OnPrivateChatStateDeltaChanged;
            _sessionDelta.PrivateChatStates.ModelAdded -= OnPrivateChatAdded;

            _sessionDelta.ConversationUnreadCounts.DeltaChanged -= OnConversationUnreadCountDeltaChanged;

            _sessionDelta.FilterMessages.DeltaChanged -= OnFilterMessagesDeltaChanged;
            _sessionDelta.FilterUnreadCounts.DeltaChanged -= OnFilterUnreadCountDeltaChanged;

            _sessionDelta.Hashtags.DeltaChanged -= OnHashtagsDeltaChanged;

            _sessionDelta.DesktopContacts.DeltaChanged -= OnDesktopContactsDeltaChanged;
            _sessionDelta.DesktopGroups.DeltaChanged -= OnDesktopGroupsDeltaChanged;

            _sessionDelta.ClientPreferences.DeltaChanged -= OnClientPreferencesDeltaChanged;

            _sessionDelta.Groups.DeltaChanged -= OnGroupDeltaChanged;

            _sessionDelta.NotificationPreferencesDelta.DeltaChanged -= OnNotificationPreferencesDeltaChanged;

            _sessionDelta.ConversationMessageSummaries.DeltaChanged -= OnConversationMessageSummariesDeltaChanged;

            _sessionDelta.Users.DeltaChanged -= OnUsersDeltaChanged;

            _sessionDelta.ConversationComposingStates.DeltaChanged -= OnConversationComposingStatesDeltaChanged;

            _sessionDelta.ContactsDelta.DeltaChanged -= OnContactsDeltaChanged;

            _sessionDelta.MultipartyChats.DeltaChanged -= OnMultipartyChatsDeltaChanged;
            _sessionDelta.MultipartyChats.ModelAdded -= OnMultipartyChatsModelAdded;
            _sessionDelta.MultipartyChatParticipants.DeltaChanged -= OnMultipartyChatsParticipantsDeltaChanged;
            _sessionDelta.MultipartyChatParticipants.ModelAdded -= OnMultipartyChatsParticipantsModelAdded;

            _sessionDelta.Calls.DeltaChanged -= OnCallsDeltaChanged;
            _sessionDelta.Calls.ModelAdded -= OnCallModelAdded;

            _sessionDelta.SessionConfigurationDelta.DeltaChanged -= OnSessionConfigurationDeltaChanged;

            _sessionDelta.GroupParticipants.DeltaChanged -= OnGroupParticipantsDeltaChanged;

            _sessionDelta.GroupAliases.DeltaChanged -= OnGroupAliasesDeltaChanged;
        }

        /// <summary>
        /// In every handler below the sender is ignored and only the ids, plus the reason for
        /// conversation unread counts, are read from the event args.
        /// </summary>
        private void OnGroupDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleGroupDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        /// <summary>
        /// Handles ModelAdded for conversation messages. It passes the model id where the
        /// changed-delta handler passes a delta id.
        /// </summary>
        private void OnConversationMessagesDeltaAdded(object sender, FrontEnd.UserServices.Model.ModelChangedEventArgs modelChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleConversationMessagesDeltaChange(modelChangedEventArgs.ModelId);
        }

        private void OnConversationMessagesDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleConversationMessagesDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        /// <summary>
        /// The event args are generic over the reason type. Here DeltaChangeReasonMetadata is an
        /// UnreadCountChangeReason and is passed straight through with the id.
        /// </summary>
        private void OnConversationUnreadCountDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<UnreadCountChangeReason> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleConversationUnreadCountDeltaChange(deltaChangedEventArgs.DeltaId, deltaChangedEventArgs.DeltaChangeReasonMetadata);
        }

        private void OnPrivateChatStateDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandlePrivateChatStateDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        /// <summary>
        /// A newly added private chat reaches the same policy method as a private chat state
        /// change, keyed by its model id.
        /// </summary>
        private void OnPrivateChatAdded(object sender, FrontEnd.UserServices.Model.ModelChangedEventArgs modelChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandlePrivateChatStateDeltaChange(modelChangedEventArgs.ModelId);
        }

        private void OnDesktopContactsDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleDesktopContactsDeltaChange();
        }

        private void OnDesktopGroupsDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleDesktopGroupsDeltaChange();
        }

        private void OnFilterMessagesDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleFilterMessagesDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        /// <summary>
        /// The args carry an UnreadCountChangeReason, but only the delta id is forwarded, unlike
        /// the conversation unread-count handler.
        /// </summary>
        private void OnFilterUnreadCountDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<UnreadCountChangeReason> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleFilterUnreadCountDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnHashtagsDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleHashtagsDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnClientPreferencesDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleClientPreferencesDeltaChange();
        }

        private void OnNotificationPreferencesDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleNotificationPreferencesDeltaChange();
        }

        private void OnConversationMessageSummariesDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleConversationMessageSummaryDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnUsersDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleUsersDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnConversationComposingStatesDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleConversationComposingStateDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnContactsDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleContactsDeltaChange();
        }

        private void OnMultipartyChatsDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleMultipartyDeltaChange(deltaChangedEventArgs.DeltaId);
        }
        /// <summary>
        /// An added multiparty chat is reported through the same method as a changed one,
        /// identified by its model id.
        /// </summary>
        private void OnMultipartyChatsModelAdded(object sender, FrontEnd.UserServices.Model.ModelChangedEventArgs modelChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleMultipartyDeltaChange(modelChangedEventArgs.ModelId);
        }

        private void OnMultipartyChatsParticipantsDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleMultipartyParticipantsDeltaChange(deltaChangedEventArgs.DeltaId);
        }
        /// <summary>
        /// Added participants follow the same pattern as added chats, keyed by model id.
        /// </summary>
        private void OnMultipartyChatsParticipantsModelAdded(object sender, FrontEnd.UserServices.Model.ModelChangedEventArgs modelChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleMultipartyParticipantsDeltaChange(modelChangedEventArgs.ModelId);
        }

        /// <summary>
        /// The delta id in the args is not forwarded. The policy only learns that calls changed.
        /// </summary>
        private void OnCallsDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleCallsDeltaChange();
        }

        private void OnCallModelAdded(object sender, FrontEnd.UserServices.Model.ModelChangedEventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleCallsDeltaChange();
        }

        private void OnSessionConfigurationDeltaChanged(object sender, EventArgs eventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleSessionConfigurationDeltaChange();
        }

        private void OnGroupParticipantsDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleGroupParticipantsDeltaChange(deltaChangedEventArgs.DeltaId);
        }

        private void OnGroupAliasesDeltaChanged(object sender, FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object> deltaChangedEventArgs)
        {
            _observationPoliciesManager.DeltaChangePolicy.HandleGroupAliasDeltaChange(deltaChangedEventArgs.DeltaId);
        }
    }
}
