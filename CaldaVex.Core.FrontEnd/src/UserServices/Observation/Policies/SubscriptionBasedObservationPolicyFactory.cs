/*
 * Assembles the per-state observation policies that decide how a front-end user session treats
 * delta changes, events, failed responses, requests, successful responses and state transitions.
 * The constructor checks and stores about twenty collaborators and builds one
 * SuccessfulResponsePolicy from the session model. Each of the three Create methods then makes new
 * part objects for its state and hands them, with that shared successful-response policy, to an
 * ObservationPolicy. The states differ mainly in which response path their parts get: active parts
 * use the persistent generator and manager, while inactive parts mix persistent and push
 * collaborators.
 */
#region Using Directives

using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.UserServices.Delta;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Session;
using CollaborationConnector = CaldaVex.Core.Collaboration.Connectors.IConnector;

#endregion

namespace CaldaVex.Core.FrontEnd.UserServices.Observation.Policies
{
    /// <summary>
    /// Builds one ObservationPolicy per observation state: active, inactive or paused. Each call
    /// creates fresh per-state policy objects, but all share the injected collaborators and one
    /// SuccessfulResponsePolicy.
    /// </summary>
    internal sealed class SubscriptionBasedObservationPolicyFactory : IObservationPolicyFactory
    {
        /// <summary>
        /// Pairs the front-end connector with the collaboration connector, which is aliased in the
        /// using directives. It goes to the active request policy and to the event policy of every
        /// state, but to no delta-change, failed-response or transition part.
        /// </summary>
        private readonly ICoupledConnector<IConnector, CollaborationConnector> connector;
        private readonly IMessageIdManager messageIdManager;
        private readonly IPersistentResponseGenerator persistentResponseGenerator;
        private readonly IPushResponseGenerator pushResponseGenerator;
        private readonly IPushResponseManager pushResponseManager;
        private readonly IPersistentResponseManager persistentResponseManager;
        private readonly ISessionModel sessionModel;
        private readonly ISessionDelta sessionDelta;
        private readonly IModelUpdater modelUpdater;
        /// <summary>
        /// The only collaborator that all three delta-change policies receive; for the paused state
        /// it is the only argument that policy gets.
        /// </summary>
        private readonly IScheduledTaskTimer unreadNotificationsScheduler;
        private readonly IUserInfoManager userInfoManager;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly ISubscriptionManager subscriptionManager;
        /// <summary>
        /// Not a constructor parameter; the constructor builds it from the session model. The same
        /// instance is then the successful-response part of every ObservationPolicy this factory
        /// returns, whatever the state.
        /// </summary>
        private readonly ISuccessfulResponsePolicy successfulResponsePolicy;
        private readonly ISendableMentionsProvider sendableMentionsProvider;
        private readonly ISendableHashtagsProvider sendableHashtagsProvider;
        private readonly ICommandManager commandManager;
        private readonly ITimestampProvider timestampProvider;
        /// <summary>
        /// Only the active event policy and the active delta-change policy receive this; no
        /// inactive or paused part is given it.
        /// </summary>
        private readonly IObservationState observationState;
        private readonly IChatTypeResolver chatTypeResolver;


        /// <summary>
        /// Every dependency is required; a null argument fails the assertion before any field is
        /// set, so a half-built factory is never left behind.
        /// </summary>
        public SubscriptionBasedObservationPolicyFactory(
            ISessionModel sessionModel,
            ISessionDelta sessionDelta,
            IModelUpdater modelUpdater,
            IPersistentResponseGenerator persistentResponseGenerator,
            IPushResponseGenerator pushResponseGenerator,
            IPersistentResponseManager persistentResponseManager,
            IPushResponseManager pushResponseManager,
            ICoupledConnector<IConnector, CollaborationConnector> connector,
            IScheduledTaskTimer unreadNotificationsScheduler,
            IUserInfoManager userInfoManager,
            ISynchronizationManager synchronizationManager,
            ISubscriptionManager subscriptionManager,
            ICommandManager commandManager,
            ISendableMentionsProvider sendableMentionsProvider,
            ISendableHashtagsProvider sendableHashtagsProvider,
            IMessageIdManager messageIdManager,
            ITimestampProvider timestampProvider,
            IObservationState observationState,
            IChatTypeResolver chatTypeResolver)
        {
            AssertionHelper.NotNull(sessionModel, "sessionModel");
            AssertionHelper.NotNull(sessionDelta, "sessionDelta");
            AssertionHelper.NotNull(modelUpdater, "modelUpdater");
            AssertionHelper.NotNull(persistentResponseGenerator, "persistentResponseGenerator");
            AssertionHelper.NotNull(pushResponseGenerator, "pushResponseGenerator");
            AssertionHelper.NotNull(persistentResponseManager, "persistentResponseManager");
            AssertionHelper.NotNull(pushResponseManager, "pushResponseManager");
            AssertionHelper.NotNull(connector, "connector");
            AssertionHelper.NotNull(unreadNotificationsScheduler, "unreadNotificationsScheduler");
            AssertionHelper.NotNull(userInfoManager, "userInfoManager");
            AssertionHelper.NotNull(synchronizationManager, "synchronizationManager");
            AssertionHelper.NotNull(subscriptionManager, "subscriptionManager");
            AssertionHelper.NotNull(commandManager, "commandManager");
            AssertionHelper.NotNull(sendableMentionsProvider, "sendableMentionsProvider");
            AssertionHelper.NotNull(sendableHashtagsProvider, "sendableHashtagsProvider");
            AssertionHelper.NotNull(messageIdManager, "messageIdManager");
            AssertionHelper.NotNull(timestampProvider, "timestampProvider");
            AssertionHelper.NotNull(observationState, "observationState");
            AssertionHelper.NotNull(chatTypeResolver, "chatTypeResolver");

            // sessionModel must be assigned before successfulResponsePolicy is built further down,
            // because that construction reads this.sessionModel. If it were moved above this line,
            // the policy would get the field's default null value.
            this.sessionModel = sessionModel;
            this.sessionDelta = sessionDelta;
            this.modelUpdater = modelUpdater;
            this.persistentResponseGenerator = persistentResponseGenerator;
            this.pushResponseGenerator = pushResponseGenerator;
            this.pushResponseManager = pushResponseManager;
            this.persistentResponseManager = persistentResponseManager;
            this.connector = connector;
            this.unreadNotificationsScheduler = unreadNotificationsScheduler;
            this.userInfoManager = userInfoManager;
            this.synchronizationManager = synchronizationManager;
            this.subscriptionManager = subscriptionManager;
            this.sendableMentionsProvider = sendableMentionsProvider;
            this.sendableHashtagsProvider = sendableHashtagsProvider;
            // Created once here, not injected, so every policy returned by this factory reuses the
            // same instance bound to this session model.
            successfulResponsePolicy = new SuccessfulResponsePolicy(this.sessionModel);
            // The remaining assignments have no ordering dependency on the successful-response
            // policy, so their position relative to it does not matter.
            this.commandManager = commandManager;
            this.messageIdManager = messageIdManager;
            this.timestampProvider = timestampProvider;
            this.observationState = observationState;
            this.chatTypeResolver = chatTypeResolver;
        }


        /// <summary>
        /// Only the active policy takes the subscription manager in its event, failed-response,
        /// transition and delta-change parts, and only it gets a request policy with the command,
        /// mention, hashtag and message-id collaborators.
        /// </summary>
        public ObservationPolicy CreateActiveObservationPolicy()
        {
            // This is the only place chatTypeResolver is used, so request handling is the only
            // part that resolves chat types, and only in the active state.
            var activeRequestPolicy = new ActiveRequestPolicy(connector, persistentResponseManager, userInfoManager, synchronizationManager, sessionModel, commandManager, sendableMentionsProvider, sendableHashtagsProvider, messageIdManager, chatTypeResolver);
            // Takes the same seven trailing collaborators, in the same order, as the inactive and
            // paused event policies, from sessionModel through timestampProvider. Only this one
            // adds subscriptionManager, synchronizationManager and observationState.
            var activeEventPolicy = new SubscriptionBasedActiveEventPolicy(
                subscriptionManager,
                synchronizationManager,
                sessionModel,
                modelUpdater,
                persistentResponseGenerator,
                persistentResponseManager,
                connector,
                userInfoManager,
                timestampProvider,
                observationState);
            // Gets the persistent response manager but no generator, whereas the inactive
            // failed-response policy gets both push collaborators. This is one of the points where
            // the active and inactive response paths split.
            var activeFailedResponsePolicy = new SubscriptionBasedActiveFailedResponsePolicy(
                subscriptionManager,
                sessionModel,
                sessionDelta,
                persistentResponseManager);
            // The only transition strategy built with collaborators: subscription, session model
            // and both persistent response objects. The inactive and paused states use a
            // parameterless InactivePolicyTransitionStrategy instead.
            var activePolicyTransitionStrategy = new SubscriptionBasedActivePolicyTransitionStrategy(
                subscriptionManager,
                sessionModel,
                persistentResponseManager,
                persistentResponseGenerator);
            // Of the three delta-change policies, this one gets the most collaborators. Along with
            // the shared scheduler it takes the subscription and synchronization managers, the
            // persistent response manager, the session model and the observation state.
            var activeDeltaChangePolicy = new ActiveDeltaChangePolicy(
                subscriptionManager,
                synchronizationManager,
                persistentResponseManager,
                unreadNotificationsScheduler,
                sessionModel,
                observationState);
            // The constructor takes its parts positionally as delta change, event, failed
            // response, request, successful response and transition; keep this order when adding
            // or swapping a part.
            return new ObservationPolicy(
                activeDeltaChangePolicy,
                activeEventPolicy,
                activeFailedResponsePolicy,
                activeRequestPolicy,
                successfulResponsePolicy,
                activePolicyTransitionStrategy);
        }

        /// <summary>
        /// While inactive, delta changes and failed responses go through the push response
        /// generator and manager instead of the persistent ones used by the active policy.
        /// </summary>
        public ObservationPolicy CreateInactiveObservationPolicy()
        {
            // Delta changes in this state produce push responses. The scheduler is passed first
            // here, while the active delta-change policy receives it fourth.
            var inactiveDeltaChangePolicy = new InactiveDeltaChangePolicy(unreadNotificationsScheduler, pushResponseGenerator, pushResponseManager, sessionModel);
            // Event handling still writes persistent responses while inactive, so events reaching
            // an inactive session are kept in the persistent path.
            var inactiveEventPolicy = new InactiveEventPolicy(sessionModel, modelUpdater, persistentResponseGenerator, persistentResponseManager, connector, userInfoManager, timestampProvider);
            // Same shape as the active failed-response policy, but with the subscription manager
            // and persistent manager replaced by the push manager and generator.
            var inactiveFailedResponsePolicy = new InactiveFailedResponsePolicy(sessionModel, sessionDelta, pushResponseManager, pushResponseGenerator);
            // Constructed without arguments. Each call to this method still makes a new instance
            // rather than reusing one.
            var inactiveRequestPolicy = new InactiveRequestPolicy();
            var inactivePolicyTransitionStrategy = new InactivePolicyTransitionStrategy();
            // Uses the same positional order as the active policy. Only the successful-response
            // part is the very object also used by the active and paused policies.
            return new ObservationPolicy(
                inactiveDeltaChangePolicy,
                inactiveEventPolicy,
                inactiveFailedResponsePolicy,
                inactiveRequestPolicy,
                successfulResponsePolicy,
                inactivePolicyTransitionStrategy);
        }

        /// <summary>
        /// Paused reuses the inactive request policy and transition strategy, but its delta-change
        /// policy gets only the unread notifications scheduler and its failed-response policy gets
        /// no push collaborators.
        /// </summary>
        public ObservationPolicy CreatePausedObservationPolicy()
        {
            // Gets no response generator or manager, so any response handling on delta changes
            // while paused has no push or persistent collaborator to use.
            var pausedDeltaChangePolicy = new PausedObservationDeltaChangePolicy(unreadNotificationsScheduler);
            // Its argument list matches the inactive event policy exactly, so paused and inactive
            // sessions give their event policies the same persistent-response collaborators.
            var pausedEventPolicy = new PausedObservationEventPolicy(sessionModel, modelUpdater, persistentResponseGenerator, persistentResponseManager, connector, userInfoManager, timestampProvider);
            // Gets only the session model and delta, with no push generator or manager.
            var pausedFailedResponsePolicy = new PausedObservationFailedResponsePolicy(sessionModel, sessionDelta);
            // Paused has no request policy or transition strategy of its own. The inactive types
            // are created fresh here, so they are not the objects returned by
            // CreateInactiveObservationPolicy.
            var inactiveRequestPolicy = new InactiveRequestPolicy();
            var inactivePolicyTransitionStrategy = new InactivePolicyTransitionStrategy();
            // Built in the same positional order as the other two states. As in both of them, the
            // successful-response argument is the factory-wide instance.
            return new ObservationPolicy(
                pausedDeltaChangePolicy,
                pausedEventPolicy,
                pausedFailedResponsePolicy,
                inactiveRequestPolicy,
                successfulResponsePolicy,
                inactivePolicyTransitionStrategy);
        }
    }
}
