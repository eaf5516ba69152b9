/*
 * Represents one user's front-end session and owns the objects that serve it. The constructor
 * wires in the session model, delta, policy and synchronization managers, builds its own event
 * coordinator, response handlers and delta change listener, and subscribes to the model's state
 * and push-token events. Logging on attaches a persistent connection and logs the user on; the
 * state change to LoggedOn then sends the initialization responses, while a change to Disconnected
 * is reported through the base class. Reactivate moves an existing session to a new connection
 * through the task factory and optionally applies a subscription update. Dispose tears down the
 * owned collaborators once.
 */
using System;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Scheduling.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.Compatibility.Connectors;
using CaldaVex.Core.FrontEnd.Session;
using CaldaVex.Core.FrontEnd.UserServices.Connection;
using CaldaVex.Core.FrontEnd.UserServices.Delta.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Model;
using CaldaVex.Core.FrontEnd.UserServices.Model.Filters;
using CaldaVex.Core.FrontEnd.UserServices.Model.Messages;
using CaldaVex.Core.FrontEnd.UserServices.Model.Profile;
using CaldaVex.Core.FrontEnd.UserServices.Observation;
using CaldaVex.Core.FrontEnd.UserServices.Preferences;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Screens;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Users;
using CaldaVex.Core.FrontEnd.UserServices.Session.Tasks;
using IConnector = CaldaVex.Core.FrontEnd.Compatibility.Connectors.IConnector;

namespace CaldaVex.Core.FrontEnd.UserServices.Session
{
    /// <summary>
    /// Most members delegate to sessionModel, observationPoliciesManager or the connector. The
    /// session itself keeps no mutable state besides the disposal flag and its event subscribers.
    /// </summary>
    internal sealed class UserServicesSession : AbstractSession, IUserServicesSession
    {
        /// <summary>
        /// ActivateAndLogOn and Reactivate check this flag so that they fail after disposal.
        /// Dispose sets it so that teardown does not repeat.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Session");
        private readonly IPersistentConnectionMonitor persistentConnectionMonitor;
        private readonly ISessionModel sessionModel;
        private readonly ISessionDelta sessionDelta;
        private readonly IObservationPoliciesManager observationPoliciesManager;
        private readonly EventCoordinator eventCoordinator;
        private readonly IPersistentResponseGenerator persistentResponseGenerator;
        private readonly IPersistentResponseManager persistentResponseManager;
        private readonly FailedResponseHandler failedResponseHandler;
        private readonly SuccessfulResponseHandler successfulResponseHandler;
        private readonly ICoupledConnector<IConnector, IShimmableConnector> connector;
        private readonly IChatEventRouter chatEventRouter;
        private readonly IDeltaChangeListener deltaChangeListener;
        private readonly IScheduledTaskTimer preferencesSaveScheduler;
        private readonly IScheduledTaskTimer unreadNotificationsScheduler;
        private readonly ISynchronizationManager synchronizationManager;
        private readonly ISubscriptionManager subscriptionManager;
        private readonly ISubscriptionProvider subscriptionProvider;
        private readonly ISessionTaskFactory sessionTaskFactory;
        private readonly IObserverManager observerManager;
        private readonly IProfileManager profileManager;

        public UserServicesSession(ICoupledConnector<IConnector, IShimmableConnector> connector, IChatEventRouter chatEventRouter, IFileTransferManager fileTransferManager, ISessionModel sessionModel, ISessionDelta sessionDelta, IPersistentResponseGenerator persistentResponseGenerator, IMessageSnippetGenerator messageSnippetGenerator, IRepositoryTranslator translator, ICounter incomingEventCounter, IPersistentConnectionMonitor persistentConnectionMonitor, INotificationPreferencesPlatformFactory notificationPreferencesPlatformFactory, INotificationPreferencesPolicy notificationPreferencesPolicy, ICommandManager commandManager, IMessageIdManager messageIdManager, IWellKnownFiltersProvider wellKnownFiltersProvider, ISubscriptionProvider subscriptionProvider, ISubscriptionManager subscriptionManager, ISessionTaskFactory sessionTaskFactory, ITimestampProvider timestampProvider, IPersistentResponseManager persistentResponseManager, IPushResponseGenerator pushResponseGenerator, IObserverManager observerManager, IObservationPoliciesManager observationPoliciesManager, IScheduledTaskTimer preferencesSaveScheduler, IScheduledTaskTimer unreadNotificationsScheduler, ISynchronizationManager synchronizationManager, IProfileManager profileManager) : base()
        {
            AssertionHelper.NotNull(connector, nameof(connector));
            AssertionHelper.NotNull(chatEventRouter, nameof(chatEventRouter));
            AssertionHelper.NotNull(fileTransferManager, nameof(fileTransferManager));
            AssertionHelper.NotNull(sessionModel, nameof(sessionModel));
            AssertionHelper.NotNull(sessionDelta, nameof(sessionDelta));
            AssertionHelper.NotNull(persistentResponseGenerator, nameof(persistentResponseGenerator));
            AssertionHelper.NotNull(messageSnippetGenerator, nameof(messageSnippetGenerator));
            AssertionHelper.NotNull(translator, nameof(translator));
            AssertionHelper.NotNull(incomingEventCounter, nameof(incomingEventCounter));
            AssertionHelper.NotNull(persistentConnectionMonitor, nameof(persistentConnectionMonitor));
            AssertionHelper.NotNull(notificationPreferencesPlatformFactory, nameof(notificationPreferencesPlatformFactory));
            AssertionHelper.NotNull(notificationPreferencesPolicy, nameof(notificationPreferencesPolicy));
            AssertionHelper.NotNull(commandManager, nameof(commandManager));
            AssertionHelper.NotNull(messageIdManager, nameof(messageIdManager));
            AssertionHelper.NotNull(wellKnownFiltersProvider, nameof(wellKnownFiltersProvider));
            AssertionHelper.NotNull(subscriptionProvider, nameof(subscriptionProvider));
            AssertionHelper.NotNull(subscriptionManager, nameof(subscriptionManager));
            AssertionHelper.NotNull(sessionTaskFactory, nameof(sessionTaskFactory));
            AssertionHelper.NotNull(timestampProvider, nameof(timestampProvider));
            AssertionHelper.NotNull(pushResponseGenerator, nameof(pushResponseGenerator));
            AssertionHelper.NotNull(observerManager, nameof(observerManager));
            AssertionHelper.NotNull(observationPoliciesManager, nameof(observationPoliciesManager));
            AssertionHelper.NotNull(preferencesSaveScheduler, nameof(preferencesSaveScheduler));
            AssertionHelper.NotNull(unreadNotificationsScheduler, nameof(unreadNotificationsScheduler));
            AssertionHelper.NotNull(synchronizationManager, nameof(synchronizationManager));
            AssertionHelper.NotNull(profileManager, nameof(profileManager));

            this.connector = connector;
            this.chatEventRouter = chatEventRouter;
            FileTransferManager = fileTransferManager;
            this.sessionDelta = sessionDelta;
            this.subscriptionProvider = subscriptionProvider;
            this.subscriptionManager = subscriptionManager;
            this.sessionTaskFactory = sessionTaskFactory;
            this.persistentResponseGenerator = persistentResponseGenerator;
            this.observerManager = observerManager;
            this.observationPoliciesManager = observationPoliciesManager;
            this.preferencesSaveScheduler = preferencesSaveScheduler;
            this.unreadNotificationsScheduler = unreadNotificationsScheduler;
            this.synchronizationManager = synchronizationManager;
            this.profileManager = profileManager;

            this.sessionModel = sessionModel;
            // Subscribing in the constructor, before any log-on can happen, lets OnStateChanged
            // see the first transition to LoggedOn and send the initialization responses.
            this.sessionModel.SessionState.StateChanged += OnStateChanged;
            
            this.persistentResponseManager = persistentResponseManager;

            // The delta change listener, event coordinator and both response handlers are created
            // here rather than injected. This session owns them and disposes them in Dispose.
            deltaChangeListener = new DeltaChangeListener(sessionDelta, observationPoliciesManager);

            this.persistentConnectionMonitor = persistentConnectionMonitor;

            eventCoordinator = new EventCoordinator(this.chatEventRouter, observationPoliciesManager, incomingEventCounter);
            failedResponseHandler = new FailedResponseHandler(this.persistentResponseManager, observationPoliciesManager);
            successfulResponseHandler = new SuccessfulResponseHandler(this.persistentResponseManager, observationPoliciesManager);

            // The model's event is re-raised as this session's own DevicePushTokenChanged by
            // OnDevicePushTokenChanged. It is unsubscribed in Dispose before the model is
            // disposed.
            this.sessionModel.DevicePushTokenChanged += OnDevicePushTokenChanged;
        }

        public IFileTransferManager FileTransferManager { get; }

        public IDeviceIdentifier DeviceIdentifier => sessionModel.DeviceIdentifier;

        public IDevicePushToken DevicePushToken => sessionModel.DevicePushToken;

        public override string SessionId => sessionModel.SessionId;

        public string FileDownloadSessionId => sessionModel.FileDownloadSessionId;

        /// <summary>
        /// Read from the event policy on every access rather than stored on the session.
        /// </summary>
        public override DateTimeOffset LastActivityTime => observationPoliciesManager.EventPolicy.LastActivity;

        public DateTimeOffset CreatedAt => sessionModel.CreatedAt;

        public event EventHandler<DevicePushTokenChangedEventArgs> DevicePushTokenChanged;

        /// <summary>
        /// First activation: attaches the connection with the synchronization ID and logs the user
        /// on. The initialization responses are sent from OnStateChanged once the state becomes
        /// LoggedOn, not here.
        /// </summary>
        public void ActivateAndLogOn(IPersistentConnection persistentConnection, ClaimsIdentity claimsIdentity, PresenceState presenceState, bool disableIm, long synchronizationId)
        {
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            disposalFlag.AssertNotDisposed("Cannot activate and log on as this instance has been disposed.");

            // The synchronization ID goes straight to the observer manager here, whereas
            // ActivateSessionTask passes null and begins synchronization itself.
            observerManager.SetPersistentObserver(persistentConnection, synchronizationId);
            // Example: with disableIm true, LogOn receives a null presence. With false, the
            // protocol presence state is converted to the collaboration presence state.
            sessionModel.SessionState.LogOn(claimsIdentity, disableIm ? null : (Collaboration.Model.Users.PresenceState?) PresenceStateConverter.ToCollaborationPresenceState(presenceState));
        }

        /// <summary>
        /// Runs the activation task synchronously, then the subscription change if an update was
        /// given. Both steps use the same synchronization ID, and the second step runs whatever the
        /// first returns.
        /// </summary>
        public void Reactivate(IPersistentConnection persistentConnection, bool revertDelta, SubscriptionUpdate subscriptionUpdate, long synchronizationId)
        {
            AssertionHelper.NotNull(persistentConnection, nameof(persistentConnection));
            disposalFlag.AssertNotDisposed("Cannot reactivate session as this instance has been disposed.");

            // The flag subscriptionUpdate == null tells the activation task to flush
            // synchronization responses only when no subscription change follows. With an update
            // present, that flush is skipped inside the task.
            sessionTaskFactory.CreateActivateSessionTask(persistentConnection, connector, persistentResponseManager,
                persistentResponseGenerator, observationPoliciesManager, sessionModel, sessionDelta,
                persistentConnectionMonitor, synchronizationManager, observerManager, revertDelta, subscriptionUpdate == null, synchronizationId).Run();

            if (subscriptionUpdate == null)
            {
                Logger.Verbose("Skipping applying subscription update as final stage of reactivating session '{0}' as no update was supplied.", sessionModel.SessionId);
                return;
            }

            Logger.Verbose("Completing reactivation of session '{0}' by applying subscription update '{1}'.", sessionModel.SessionId, subscriptionUpdate);
            sessionTaskFactory.CreateChangeSubscriptionTask(subscriptionManager, subscriptionUpdate, sessionModel, synchronizationManager, subscriptionProvider, persistentResponseManager, synchronizationId).Run();
        }

        /// <summary>
        /// Answers from the local model only. A private chat counts when the user model exists, and
        /// a group chat counts only when its model exists and is Joined; any other chat type gives
        /// false. The work is synchronous and returned as a completed task.
        /// </summary>
        public Task<bool> IsInConversationAsync(string conversationId)
        {
            AssertionHelper.NotNullOrEmpty(conversationId, nameof(conversationId));

            var conversationType = connector.Connector.GetChatType(conversationId);
            var isInPrivateChat = conversationType == ChatType.Private && sessionModel.Users.HasModel(conversationId);
            // HasModel is checked first, so GetModel is only called for a group the model knows.
            var isInGroupChat = conversationType == ChatType.Group && sessionModel.Groups.HasModel(conversationId) &&
                                sessionModel.Groups.GetModel(conversationId).State == Model.Groups.GroupState.Joined;
            return Task.FromResult(isInGroupChat || isInPrivateChat);
        }

        public override string ToString()
        {
            return string.Format("[User Services Session: ID='{0}', State='{1}', User ID='{2}', Device ID='{3}', Push Token='{4}', Created At='{5}', Supported Modalities='{6}']", 
                sessionModel.SessionId,
                sessionModel.SessionState.State,
                sessionModel.SessionState.LocalUserId ?? "<none>",
                sessionModel.DeviceIdentifier,
                sessionModel.DevicePushToken?.ToString() ?? "<none>",
                CreatedAt, 
                sessionModel.SessionState.SupportedModalities);
        }

        /// <summary>
        /// base.Dispose runs on every call. The rest runs only when TrySet succeeds, and it
        /// releases collaborators only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (!disposalFlag.TrySet()) return;
            // On the finalizer path, where disposing is false, no managed collaborator is touched.
            if (!disposing) return;
            
            // The handlers, coordinator and listener built in the constructor go first, then the
            // schedulers, observer manager and connection monitor, and then the model and delta.
            failedResponseHandler.Dispose();
            successfulResponseHandler.Dispose();
            eventCoordinator.Dispose();
            deltaChangeListener.Dispose();
            preferencesSaveScheduler.Dispose();
            unreadNotificationsScheduler.Dispose();
            observerManager.Dispose();
            persistentConnectionMonitor.Dispose();

            // Unsubscribing before the model is disposed stops a late push-token change from being
            // raised through this session.
            sessionModel.DevicePushTokenChanged -= OnDevicePushTokenChanged;
            sessionModel.Dispose();
            sessionDelta.Dispose();
            // Only the legacy side of the coupled connector is disposed here.
            connector.LegacyConnector.Dispose();
            chatEventRouter.Dispose();
            profileManager.Dispose();
        }

        private void OnDevicePushTokenChanged(object sender, DevicePushTokenChangedEventArgs devicePushTokenChangedEventArgs)
        {
            // Raises the session's event to its current subscribers, with this session as the
            // sender.
            EventUtilities.SafeRaise(this, ref DevicePushTokenChanged, devicePushTokenChangedEventArgs);
        }

        /// <summary>
        /// Runs on every session state change. The two checks are independent, but a single new
        /// state can match only one of them.
        /// </summary>
        private void OnStateChanged(object sender, Common.Concurrency.StateChangedEventArgs<UserServicesSessionState> stateChangedEventArgs)
        {
            if (stateChangedEventArgs.NewState == UserServicesSessionState.Disconnected)
            {
                // NotifyDisconnected is inherited from AbstractSession.
                NotifyDisconnected();
            }

            // A first log-on is answered with the session initialization responses, the log-on success first.
            if (stateChangedEventArgs.NewState == UserServicesSessionState.LoggedOn)
            {
                // Sent through the injected response manager, not through the observer manager's
                // current observer as ActivateSessionTask does. Passing true here contrasts with
                // the false passed on the resume path.
                foreach (var response in persistentResponseGenerator.FlushSessionInitializationResponses(true))
                {
                    persistentResponseManager.SendPersistentResponse(response);
                }
            }
        }
    }
}
