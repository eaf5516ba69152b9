using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Connectors.Search;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Connection.Validation;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.MoveIm;
using CaldaVex.Core.FrontEnd.UserServices.Observation.Policies;
using CaldaVex.Core.FrontEnd.UserServices.Search;

namespace CaldaVex.Core.FrontEnd.UserServices.Observation
{
    /// <summary>
    /// Creates the observers of one session. Every persistent observer gets its own
    /// <see cref="ClientRequestHandler"/> and search request managers; the other collaborators are
    /// shared by all observers of the session.
    /// </summary>
    internal sealed class ObserverFactory : IObserverFactory
    {
        #region Fields

        private readonly IObservationState observationState;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly IPersistentResponseManager persistentResponseManager;
        private readonly IPersistentResponseGenerator persistentResponseGenerator;
        private readonly IClientRequestValidator clientRequestValidator;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly ISessionModel sessionModel;
        private readonly IPushResponseManager pushResponseManager;
        private readonly IPushConnectionFactory pushConnectionFactory;
        private readonly IPushTokenPolicy pushTokenPolicy;
        private readonly IMovePrivateConversationStrategy movePrivateConversationStrategy;
        private readonly ISubscriptionProvider subscriptionProvider;
        private readonly ISearchAsyncOperationFactory<string> userSearchAsyncOperationFactory;
        private readonly ISearchAsyncOperationFactory<HistorySearchOptions> chatHistorySearchAsyncOperationFactory;
        private readonly ISearchAsyncOperationFactory<string> groupSearchAsyncOperationFactory;
        private readonly IConnector connector;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ObserverFactory"/> class. The push
        /// connection factory and the push token policy may be <see langword="null" /> when the
        /// session has no push support.
        /// </summary>
        public ObserverFactory(
            IObservationState observationState,
            ISubscriptionManager subscriptionManager,
            IPersistentResponseManager persistentResponseManager,
            IPersistentResponseGenerator persistentResponseGenerator,
            IClientRequestValidator clientRequestValidator,
            ISynchronizationManager synchronizationManager,
            ISessionModel sessionModel,
            IPushResponseManager pushResponseManager,
            IPushConnectionFactory pushConnectionFactory,
            IPushTokenPolicy pushTokenPolicy,
            IMovePrivateConversationStrategy movePrivateConversationStrategy,
            ISubscriptionProvider subscriptionProvider,
            ISearchAsyncOperationFactory<string> userSearchAsyncOperationFactory,
            ISearchAsyncOperationFactory<HistorySearchOptions> chatHistorySearchAsyncOperationFactory,
            ISearchAsyncOperationFactory<string> groupSearchAsyncOperationFactory,
            IConnector connector)
        {
            AssertionHelper.NotNull(observationState, nameof(observationState));
            AssertionHelper.NotNull(subscriptionManager, nameof(subscriptionManager));
            AssertionHelper.NotNull(persistentResponseManager, nameof(persistentResponseManager));
            AssertionHelper.NotNull(persistentResponseGenerator, nameof(persistentResponseGenerator));
            AssertionHelper.NotNull(clientRequestValidator, nameof(clientRequestValidator));
            AssertionHelper.NotNull(synchronizationManager, nameof(synchronizationManager));
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
            AssertionHelper.NotNull(pushResponseManager, nameof(pushResponseManager));
            AssertionHelper.NotNull(movePrivateConversationStrategy, nameof(movePrivateConversationStrategy));
            AssertionHelper.NotNull(subscriptionProvider, nameof(subscriptionProvider));
            AssertionHelper.NotNull(userSearchAsyncOperationFactory, nameof(userSearchAsyncOperationFactory));
            AssertionHelper.NotNull(chatHistorySearchAsyncOperationFactory, nameof(chatHistorySearchAsyncOperationFactory));
            AssertionHelper.NotNull(groupSearchAsyncOperationFactory, nameof(groupSearchAsyncOperationFactory));
            AssertionHelper.NotNull(connector, nameof(connector));

            this.observationState = observationState;
            this.subscriptionManager = subscriptionManager;
            this.persistentResponseManager = persistentResponseManager;
            this.persistentResponseGenerator = persistentResponseGenerator;
            this.clientRequestValidator = clientRequestValidator;
            this.synchronizationManager = synchronizationManager;
            this.sessionModel = sessionModel;
            this.pushResponseManager = pushResponseManager;
            this.pushConnectionFactory = pushConnectionFactory;
            this.pushTokenPolicy = pushTokenPolicy;
            this.movePrivateConversationStrategy = movePrivateConversationStrategy;
            this.subscriptionProvider = subscriptionProvider;
            this.userSearchAsyncOperationFactory = userSearchAsyncOperationFactory;
            this.chatHistorySearchAsyncOperationFactory = chatHistorySearchAsyncOperationFactory;
            this.groupSearchAsyncOperationFactory = groupSearchAsyncOperationFactory;
            this.connector = connector;
        }

        #endregion

        #region IObserverFactory

        /// <summary>
        /// Creates the observer of a new persistent connection. The request handler subscribes to
        /// the connection at once; each search kind runs one search at a time.
        /// </summary>
        public IPersistentObserver CreatePersistentObserver(
            IObservationPoliciesManager observationPoliciesManager,
            ISessionStateModel sessionStateModel,
            IPersistentConnectionMonitor persistentConnectionMonitor,
            IPersistentConnection persistentConnection)
        {
            AssertionHelper.NotNull(observationPoliciesManager, nameof(observationPoliciesManager));
            AssertionHelper.NotNull(sessionStateModel, nameof(sessionStateModel));
            AssertionHelper.NotNull(persistentConnectionMonitor, nameof(persistentConnectionMonitor));
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));

            var clientRequestHandler = new ClientRequestHandler(
                observationPoliciesManager,
                subscriptionManager,
                synchronizationManager,
                sessionModel,
                persistentResponseManager,
                pushResponseManager,
                pushConnectionFactory,
                pushTokenPolicy,
                movePrivateConversationStrategy,
                subscriptionProvider,
                clientRequestValidator,
                persistentConnection,
                new UserSearchRequestManager(userSearchAsyncOperationFactory, new MaxLimitAsyncOperationBuffer()),
                new ChatHistorySearchRequestManager(chatHistorySearchAsyncOperationFactory, new MaxLimitAsyncOperationBuffer(), connector),
                new GroupSearchRequestManager(groupSearchAsyncOperationFactory, new MaxLimitAsyncOperationBuffer()));

            return new PersistentObserver(
                clientRequestHandler,
                persistentConnectionMonitor,
                persistentResponseManager,
                synchronizationManager,
                observationState);
        }

        /// <summary>
        /// Creates the push observer of the session.
        /// </summary>
        public IPushObserver CreatePushObserver(IPushResponseGenerator pushResponseGenerator)
        {
            AssertionHelper.NotNull(pushResponseGenerator, nameof(pushResponseGenerator));

            return new PushObserver(pushResponseGenerator, pushResponseManager);
        }

        #endregion
    }
}
