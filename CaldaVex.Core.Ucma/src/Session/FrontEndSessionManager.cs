/*
 * Runs the life of one front-end session. Logging on creates and establishes a local endpoint,
 * publishes the owner's id, display name and email address, then starts every dependent service.
 * Logging off, disposal and disconnection stop the services and then the endpoint. All public
 * entry points first claim a move on a per-instance state machine and then queue the real work on
 * the session operation buffer, so a racing call finds the state already taken. Endpoint state,
 * registration and service events all lead into HandleDisconnection, which raises Disconnected
 * only for a session that had reached Connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Users;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Identity;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using Timeout = System.Threading.Timeout;

namespace CaldaVex.Core.Ucma.Session
{
    /// <summary>
    /// TLocalEndpoint must be a wrapped local endpoint that yields TGroupChatEndpoint instances.
    /// Each instance owns at most one LocalEndpoint, which is assigned during log on and is never
    /// cleared afterwards.
    /// </summary>
    internal class FrontEndSessionManager
        <TLocalEndpoint, TGroupChatEndpoint> 
        : ISessionManager
        where TLocalEndpoint : class, IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : IWrappedGroupChatEndpoint
    {
        /// <summary>
        /// TrySet in Dispose(bool) lets only the first disposal proceed. AssertNotDisposed makes
        /// log on and log off throw once that has happened.
        /// </summary>
        private readonly DisposalFlag disposalFlag = new DisposalFlag("Session Manager");

        /// <summary>
        /// Static fields are per closed generic type, so one factory is shared by every manager
        /// with the same type arguments. Its transitions are set up once in the static constructor,
        /// and each instance builds its own machine from it.
        /// </summary>
        private static readonly StateMachineFactory<UcmaConnectorSessionState> StateMachineFactory;

        private readonly IEndpointCredentialSettingsResolutionStrategy
            endpointCredentialSettingsResolutionStrategy;

        private readonly IEndpointConnectionSettings endpointConnectionSettings;

        private readonly ILocalEndpointFactory
            <TLocalEndpoint, TGroupChatEndpoint>
            localEndpointFactory;

        private readonly
            ILocalEndpointPublisher<TLocalEndpoint>
            localEndpointResolver;

        private readonly ILocalUserEmailAddressManager localUserEmailAddressManager;

        private readonly IDisplayNamePublisher<string> localUserDisplayNameResolver;

        private readonly IUserIdPublisher localUserIdResolver;

        private readonly StateMachine<UcmaConnectorSessionState> stateMachine;

        private readonly IInitialPresenceAutoPublicationStrategy
            initialPresenceAutoPublicationStrategy;

        /// <summary>
        /// This sequence is enumerated again for registering, unregistering, initializing,
        /// terminating and disposing. It must yield the same service instances each time, or the -=
        /// in UnregisterServiceListeners would not detach the handlers added at construction.
        /// </summary>
        private readonly IEnumerable<IDependentService<TLocalEndpoint>> services;

        static FrontEndSessionManager()
        {
            // Every new state machine starts in Idle.
            StateMachineFactory =
                new StateMachineFactory<UcmaConnectorSessionState>(UcmaConnectorSessionState.Idle);

            // Idle may go to Disconnecting, so log off, disposal or a service disconnection can
            // end a session that never logged on. Disconnected has no outgoing move, so an
            // instance cannot log on again after it ends. Callers treat a false return from
            // Transition as a refused move.
            StateMachineFactory
                .When(UcmaConnectorSessionState.Idle).CanTransition(UcmaConnectorSessionState.Connecting);
            StateMachineFactory
                .When(UcmaConnectorSessionState.Idle).CanTransition(UcmaConnectorSessionState.Disconnecting);
            StateMachineFactory
                .When(UcmaConnectorSessionState.Connecting).CanTransition(UcmaConnectorSessionState.Connected);
            StateMachineFactory
                .When(UcmaConnectorSessionState.Connecting).CanTransition(UcmaConnectorSessionState.Disconnecting);
            StateMachineFactory
                .When(UcmaConnectorSessionState.Connected).CanTransition(UcmaConnectorSessionState.Disconnecting);
            StateMachineFactory
                .When(UcmaConnectorSessionState.Disconnecting).CanTransition(UcmaConnectorSessionState.Disconnected);
        }

        public FrontEndSessionManager(
            IEndpointCredentialSettingsResolutionStrategy
                endpointCredentialSettingsResolutionStrategy,
            IEndpointConnectionSettings endpointConnectionSettings,
            ILocalEndpointFactory
                <TLocalEndpoint, TGroupChatEndpoint>
                localEndpointFactory,
            IUserIdPublisher localUserIdResolver,
            ILocalUserEmailAddressManager localUserEmailAddressManager,
            IDisplayNamePublisher<string> localUserDisplayNameResolver,
            ILocalEndpointPublisher<TLocalEndpoint> localEndpointResolver,
            ISimpleAsyncOperationBuffer sessionOperationBuffer,
            IInitialPresenceAutoPublicationStrategy
                initialPresenceAutoPublicationStrategy,
            IEnumerable<IDependentService<TLocalEndpoint>> services)
        {
            AssertionHelper.NotNull(
                endpointCredentialSettingsResolutionStrategy,
                nameof(endpointCredentialSettingsResolutionStrategy));
            AssertionHelper.NotNull(
                endpointConnectionSettings, nameof(endpointConnectionSettings));
            AssertionHelper.NotNull(localEndpointFactory, nameof(localEndpointFactory));
            AssertionHelper.NotNull(localUserIdResolver, nameof(localUserIdResolver));
            AssertionHelper.NotNull(
                localUserEmailAddressManager, nameof(localUserEmailAddressManager));

            AssertionHelper.NotNull(
                localUserDisplayNameResolver, nameof(localUserDisplayNameResolver));
            AssertionHelper.NotNull(localEndpointResolver, nameof(localEndpointResolver));
            AssertionHelper.NotNull(sessionOperationBuffer, nameof(sessionOperationBuffer));
            AssertionHelper.NotNull(
                initialPresenceAutoPublicationStrategy,
                nameof(initialPresenceAutoPublicationStrategy));
            AssertionHelper.NotNull(services, nameof(services));

            this.endpointCredentialSettingsResolutionStrategy =
                endpointCredentialSettingsResolutionStrategy;
            this.localEndpointFactory = localEndpointFactory;
            this.endpointConnectionSettings = endpointConnectionSettings;
            this.localUserIdResolver = localUserIdResolver;
            this.localUserEmailAddressManager = localUserEmailAddressManager;
            this.localUserDisplayNameResolver = localUserDisplayNameResolver;
            this.localEndpointResolver = localEndpointResolver;
            this.initialPresenceAutoPublicationStrategy =
                initialPresenceAutoPublicationStrategy;
            this.services = services;

            // The state machine is per instance, even though its transition rules are shared.
            stateMachine = StateMachineFactory.CreateStateMachine();
            SessionOperationBuffer = sessionOperationBuffer;

            // Service listeners are attached at construction, so a service reporting a
            // disconnection before log on still moves an Idle session to Disconnecting.
            RegisterServiceListeners();
        }

        public event EventHandler<DisconnectedEventArgs> Disconnected;

        public UcmaConnectorSessionState SessionState => stateMachine.State;

        /// <summary>
        /// This is null until DoLogOnAsync creates the endpoint. Termination and disposal code
        /// check for null rather than assume that log on ran.
        /// </summary>
        protected TLocalEndpoint LocalEndpoint { get; private set; }

        protected ISimpleAsyncOperationBuffer SessionOperationBuffer { get; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public async Task<LogOnResult> LogOnAsync(
            ClaimsIdentity claimsIdentity,
            PresenceState? initialPresenceState,
            bool isAudioSupported)
        {
            // Argument checks run before the disposal check, so a bad argument is reported even on
            // a disposed manager.
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));

            if (initialPresenceState.HasValue)
            {
                UcmaAssertionHelper.ValidUserPresenceState(
                    initialPresenceState.Value, nameof(initialPresenceState));
            }

            disposalFlag.AssertNotDisposed();

            // Only Idle can move to Connecting. A second log on, or a log on after log off, throws
            // here before anything is queued, so no clean-up is needed.
            if (!stateMachine.Transition(UcmaConnectorSessionState.Connecting))
            {
                throw new InvalidOperationException(
                    "Cannot log on as the session has already been started.");
            }

            LogOnResult result;
            try
            {
                // The presence registration sits inside the try, so a failure here also runs
                // ClearUpAfterLogOnFailure.
                var initialPresenceAutoPublicationSettings =
                    initialPresenceAutoPublicationStrategy.RegisterInitialPresenceState(
                        initialPresenceState,
                        isAudioSupported);

                Logger.Verbose(
                    "Performing log on of '{0}' by queuing log on operation on session queue with " +
                    "initial presence auto-publication settings '{1}' obtained from initial " +
                    "presence state '{2}' and initial presence auto-publication strategy '{3}'.",
                    claimsIdentity.ToFriendlyString(),
                    initialPresenceAutoPublicationSettings,
                    initialPresenceState?.ToString() ?? "<none>",
                    initialPresenceAutoPublicationStrategy);

                // The awaited result is whatever DoLogOnAsync returns. A fault from the queued
                // operation reaches the catch below.
                result = await SessionOperationBuffer.EnqueueAsync(new WrappedActionAsyncOperation<LogOnResult>(
                    () => DoLogOnAsync(claimsIdentity, initialPresenceAutoPublicationSettings)));
            }
            catch (Exception)
            {
                Logger.Verbose(
                    "Handling exception during log on for '{0}' by cleaning up endpoints.",
                    claimsIdentity.ToFriendlyString());

                // ClearUpAfterLogOnFailure is async void and is not awaited. The exception is
                // rethrown while the clean-up may still be pending.
                ClearUpAfterLogOnFailure();

                throw;
            }

            Logger.Verbose(
                "Handling completion of log on operation for '{0}' by transitioning to " +
                "connected.",
                claimsIdentity.ToFriendlyString());

            // DoLogOnAsync returns null when the session left Connecting while the work was
            // queued. For example, if LogOffAsync ran first, the state is Disconnecting, Connected
            // is refused, and the caller gets this exception instead of a null result.
            if (!stateMachine.Transition(UcmaConnectorSessionState.Connected))
            {
                Logger.Verbose(
                    "Handling inability to transition to connected session state after log on " +
                    "for '{0}' as a log on failure by cleaning up endpoints.",
                    claimsIdentity.ToFriendlyString());

                ClearUpAfterLogOnFailure();

                throw new InvalidOperationException(
                    "Could not log on as the session was disconnected during the log on " +
                    "process.");
            }

            return result;
        }

        public async Task LogOffAsync()
        {
            disposalFlag.AssertNotDisposed();

            // This succeeds from Idle, Connecting or Connected and throws from Disconnecting or
            // Disconnected. If a log on is still queued and has not reached its state check, that
            // check then abandons it.
            if (!stateMachine.Transition(UcmaConnectorSessionState.Disconnecting))
            {
                throw new InvalidOperationException(
                    "Cannot log off as the session is already disconnected.");
            }

            Logger.Verbose(
                "Perfoming log off of session by queuing log off operation.");

            // Teardown goes through the same buffer as the log on work rather than running
            // directly.
            await SessionOperationBuffer.EnqueueAsync(
                GetWrappedAsyncOperation(DoLogOffAsync));

            Logger.Verbose(
                "Handling completion of queued log off operation by transitioning to " +
                "disconnected.");
            // Disconnecting has Disconnected as its only allowed move. The result is ignored
            // because nothing else leaves Disconnecting.
            stateMachine.Transition(UcmaConnectorSessionState.Disconnected);
        }

        /// <summary>
        /// Runs inside the buffer. It resolves credentials, creates and publishes the endpoint,
        /// establishes it, publishes the owner's identity and then starts the services. Any throw
        /// here is handled by LogOnAsync's abort path.
        /// </summary>
        protected virtual async Task<LogOnResult> DoLogOnAsync(
            ClaimsIdentity claimsIdentity,
            IInitialPresenceAutoPublicationSettings
                initialPresenceAutoPublicationSettings)
        {
            AssertionHelper.NotNull(claimsIdentity, nameof(claimsIdentity));
            AssertionHelper.NotNull(
                initialPresenceAutoPublicationSettings,
                nameof(initialPresenceAutoPublicationSettings));

            Logger.Verbose(
                "Processing queued logon operation by resolving endpoint credentials for " +
                "identity '{0}' using strategy '{1}'.",
                claimsIdentity.ToFriendlyString(),
                endpointCredentialSettingsResolutionStrategy);

            var endpointCredentialSettings =
                endpointCredentialSettingsResolutionStrategy
                .ResolveEndpointCredentialsSettings(claimsIdentity);

            // The check comes after credential resolution, which happens before the endpoint
            // exists. A log off, disposal or disconnection that claimed the state while this
            // operation waited stops it before any endpoint is created.
            if (SessionState != UcmaConnectorSessionState.Connecting)
            {
                Logger.Verbose(
                    "Abandoning connection as the session is no longer connecting - it is now " +
                    "in the '{0}' state.",
                    SessionState);

                return null;
            }

            Logger.Verbose(
                "Creating and establishing local endpoint with credentials '{0}', connection " +
                "settings '{1}' and presence publication settings '{2}'.",
                endpointCredentialSettings,
                endpointConnectionSettings,
                initialPresenceAutoPublicationSettings);

            // The endpoint is stored before EstablishAsync, so if establishment throws,
            // DoLogOnAborted's TerminateLocalEndpointAsync can still reach it.
            LocalEndpoint = localEndpointFactory.CreateLocalEndpoint(
                endpointConnectionSettings,
                endpointCredentialSettings,
                initialPresenceAutoPublicationSettings);

            Logger.Verbose(
                "Publishing new local endpoint for '{0}' via endpoint resolver.",
                LocalEndpoint.OwnerUri);

            // The endpoint is published before it is established. NotifyEndpointEstablished
            // signals the later milestone separately.
            localEndpointResolver.Endpoint = LocalEndpoint;

            // Handlers are attached before EstablishAsync, so state and registration changes
            // during establishment are already observed.
            LocalEndpoint.StateChanged += OnLocalEndpointStateChanged;

            // Registration and message events are only wired when the inner endpoint is a SIP
            // endpoint. Otherwise, only the Reestablishing state can signal a disconnection.
            if (LocalEndpoint.InnerEndpoint is IWrappedSipEndpoint sipEndpoint)
            {
                sipEndpoint.RegistrationStateChanged += OnRegistrationStateChanged;
                sipEndpoint.MessageReceived += OnMessageReceived;
            }

            // Timeouts become TimeoutException, and an InvalidOperationException is wrapped in a
            // new one with the original as inner exception. Operation failures and other real-time
            // errors become ConnectionException with reason Unknown. Authentication,
            // failure-response, connection and TLS errors are handed to FrontEndErrorHelper.
            try
            {
                await LocalEndpoint.EstablishAsync();
            }
            catch (WrappedAuthenticationException exception)
            {
                FrontEndErrorHelper.HandleException(exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                FrontEndErrorHelper.HandleException(exception);
            }
            catch (WrappedConnectionFailureException exception)
            {
                FrontEndErrorHelper.HandleException(exception);
            }
            catch (WrappedOperationTimeoutException innerException)
            {
                throw new TimeoutException(
                    "Failed to establish a connection because the operation timed out. This may " +
                    "be because the local host has not been added as a trusted application " +
                    "server.",
                    innerException);
            }
            catch (WrappedTlsFailureException exception)
            {
                FrontEndErrorHelper.HandleException(exception);
            }
            catch (InvalidOperationException exception)
            {
                throw new InvalidOperationException(
                    "Cannot establish a connection in the current state. See the inner " +
                    "exception for details.",
                    exception);
            }
            catch (WrappedOperationFailureException exception)
            {
                throw new ConnectionException(
                    "Failed to establish a connection as the operation failed. See the inner " +
                    "exception for details.",
                    exception,
                    ConnectionFailureReason.Unknown);
            }
            catch (WrappedRealTimeException exception)
            {
                throw new ConnectionException(
                    "Failed to establish a connection. See the inner exception for details.",
                    exception,
                    ConnectionFailureReason.Unknown);
            }

            Logger.Verbose(
                "Handling successful establishment of local endpoint for '{0}' by notifying of " +
                "establishment via resolver.",
                LocalEndpoint.OwnerUri);

            // Identity values are published only after establishment has succeeded.
            localEndpointResolver.NotifyEndpointEstablished();

            // The owner address is normalised as a user identifier before being
            // published as the user id and used to resolve the email address.
            var localUserId = ChatIdHelper.NormalizeAndValidate(LocalEndpoint.OwnerUri, ChatType.Private);
            // The normalised id is what gets published, not the raw OwnerUri.
            localUserIdResolver.UserId = localUserId;

            localUserDisplayNameResolver.DisplayName = LocalEndpoint.OwnerDisplayName;

            // The email lookup is awaited before the services start and uses the same normalised
            // id.
            await localUserEmailAddressManager.ResolveLocalUserEmailAddressAsync(localUserId);

            // A fault in any service's initialization faults the combined task and so fails the
            // whole log on, which then runs the abort path.
            await InitializeServicesAsync();

            // No user metadata is returned, only the normalised local user id.
            return new LogOnResult(localUserId, Enumerable.Empty<IUserMetadata>());
        }

        /// <summary>
        /// Services are terminated first, while the endpoint they were initialized with is still
        /// alive. The endpoint is terminated afterwards.
        /// </summary>
        protected virtual async Task DoLogOffAsync()
        {
            Logger.Verbose(
                "Processing handling of log off operation by attempting to terminate dependent " +
                "services.");
            await TerminateServicesAsync();

            Logger.Verbose(
                "Continuing handling of logging off by attempting to terminate the local " +
                "endpoint.");
            await TerminateLocalEndpointAsync();
        }

        /// <summary>
        /// The steps match log off, but the services may never have been initialized and the
        /// endpoint may still be null. TerminateLocalEndpointAsync skips a null endpoint, while
        /// every service's TerminateAsync is called regardless.
        /// </summary>
        protected virtual async Task DoLogOnAborted()
        {
            Logger.Verbose(
                "Processing handling of log on abortion by attempting to terminate dependent " +
                "services.");
            await TerminateServicesAsync();

            Logger.Verbose(
                "Continuing handling of log on abortion by attempting to terminate the local " +
                "endpoint.");
            await TerminateLocalEndpointAsync();
        }

        protected virtual void DoDispose()
        {
            // Listeners are detached before the services are disposed, so a service raising
            // Disconnected while being disposed cannot re-enter HandleDisconnection.
            UnregisterServiceListeners();

            foreach (var service in services)
            {
                service.Dispose();
            }

            // The endpoint is only unhooked here, not terminated. Termination happens through the
            // log off that Dispose(bool) queues when the state allows it.
            if (LocalEndpoint == null)
            {
                return;
            }

            LocalEndpoint.StateChanged -= OnLocalEndpointStateChanged;
            LocalEndpoint.UnregisterEventHandlers();

            if (LocalEndpoint.InnerEndpoint is IWrappedSipEndpoint sipEndpoint)
            {
                sipEndpoint.RegistrationStateChanged -= OnRegistrationStateChanged;
                sipEndpoint.MessageReceived -= OnMessageReceived;
            }
        }

        /// <summary>
        /// This is async void, so the public Dispose returns at the first await. DoDispose then
        /// runs after the queued log off completes. If the session is already Disconnecting or
        /// Disconnected, the transition is refused and DoDispose runs at once.
        /// </summary>
        protected virtual async void Dispose(bool disposing)
        {
            if (disposing && disposalFlag.TrySet())
            {
                if (stateMachine.Transition(UcmaConnectorSessionState.Disconnecting))
                {
                    await SessionOperationBuffer.EnqueueAsync(
                        GetWrappedAsyncOperation(DoLogOffAsync));

                    stateMachine.Transition(UcmaConnectorSessionState.Disconnected);
                }

                DoDispose();
            }
        }

        protected async void HandleDisconnection(DisconnectionReason disconnectionReason)
        {
            // The state is captured before the transition, because only a session that was
            // Connected counts as unexpectedly disconnected.
            var lastKnown = stateMachine.State;
            // Repeated disconnection signals are absorbed here, since only the first can move to
            // Disconnecting. For example, a registration drop followed by Reestablishing raises
            // the event once.
            if (!stateMachine.Transition(UcmaConnectorSessionState.Disconnecting))
            {
                Logger.Verbose(
                    "Ignoring possible disconnection as the session has already disconnected.");

                return;
            }

            Logger.Verbose("Forcing log off of endpoints as part of session clean up.");

            await SessionOperationBuffer.EnqueueAsync(
                GetWrappedAsyncOperation(DoLogOffAsync));

            stateMachine.Transition(UcmaConnectorSessionState.Disconnected);

            // A disconnection during Connecting raises no event. Instead, LogOnAsync fails its
            // Connected transition and throws to its caller.
            if (lastKnown == UcmaConnectorSessionState.Connected)
            {
                Logger.Verbose(
                    "Raising unexpected disconnection event as the session was previously " +
                    "connected.");

                EventUtilities.SafeRaise(
                    this,
                    ref Disconnected,
                    new DisconnectedEventArgs(disconnectionReason));
            }
        }

        /// <summary>
        /// Only the text body is logged. The message is not otherwise acted on.
        /// </summary>
        private static void OnMessageReceived(
            object sender, WrappedMessageReceivedEventArgs eventArgs)
        {
            Logger.Verbose("Received message '{0}'.", eventArgs.TextBody);
        }

        /// <summary>
        /// This adapts a task-returning teardown step into the buffer's
        /// IAsyncOperation&lt;object&gt; shape so it can be queued like the log on operation.
        /// </summary>
        private static IAsyncOperation<object> GetWrappedAsyncOperation(
            Func<Task> function)
        {
            AssertionHelper.NotNull(function, nameof(function));

            return new WrappedActionAsyncOperation<object>(
                () => (Task<object>)function.ExecuteAsNonVoidOperationAsync());
        }

        private async Task TerminateLocalEndpointAsync()
        {
            // The property is read once into a local, and the null check and termination use that
            // same reference.
            var localEndpoint = LocalEndpoint;
            if (localEndpoint != null)
            {
                Logger.Verbose(
                    "Terminating local endpoint for '{0}'.",
                    localEndpoint.OwnerUri);
                await localEndpoint.TerminateAsync();
            }
            else
            {
                Logger.Verbose(
                    "Skipping operation to terminate local endpoint as it does not exist.");
            }
        }

        private Task InitializeServicesAsync()
        {
            // ToList starts every InitializeAsync before WhenAll waits. WhenAll completes when all
            // have finished and faults if any faults. An empty service list gives an already
            // completed task.
            return Task.WhenAll(
                services.Select(service => service.InitializeAsync(LocalEndpoint)).ToList());
        }

        private Task TerminateServicesAsync()
        {
            // Every TerminateAsync is started at once. One service's failure does not stop the
            // others from being asked to terminate, but it does fault the returned task.
            return Task.WhenAll(services.Select(service => service.TerminateAsync()).ToList());
        }

        private void OnLocalEndpointStateChanged(
            object sender, WrappedLocalEndpointStateChangedEventArgs eventArgs)
        {
            // Reestablishing is the only endpoint state treated as a disconnection, and it is
            // reported with reason Unknown. Every other state change is only logged.
            if (eventArgs.State == WrappedLocalEndpointState.Reestablishing)
            {
                Logger.Verbose(
                    "Handling local endpoint state change from '{0}' to '{1}' due to '{2}' by " +
                    "considering endpoint as disconnected.",
                    eventArgs.PreviousState,
                    eventArgs.State,
                    eventArgs.Reason);
                HandleDisconnection(DisconnectionReason.Unknown);
                return;
            }

            Logger.Verbose(
                "Handling local endpoint state change from '{0}' to '{1}' due to '{2}' by " +
                "taking no action.",
                eventArgs.PreviousState,
                eventArgs.State,
                eventArgs.Reason);
        }

        private void OnRegistrationStateChanged(
            object sender, WrappedRegistrationStateChangedEventArgs eventArgs)
        {
            var newState = eventArgs.State;
            var previousState = eventArgs.PreviousState;
            var reason = eventArgs.Reason;

            // Only a Registered to Unregistered drop with one of these three reasons counts. For
            // example, previous Registered, new Unregistered and reason ConnectionDropped gives
            // LostConnection. The same reason from another previous state falls through and takes
            // no action.
            if (previousState == WrappedRegistrationState.Registered
                    && newState == WrappedRegistrationState.Unregistered
                    && (reason == WrappedRegistrationTransitionReason.TooManyActiveEndpoint
                        || reason == WrappedRegistrationTransitionReason.UserChanged
                        || reason == WrappedRegistrationTransitionReason.ConnectionDropped))
            {
                // The Unknown starting value is always replaced, because the guard admits only the
                // three reasons that the switch covers.
                var disconnectionReason = DisconnectionReason.Unknown;
                switch (reason)
                {
                    case WrappedRegistrationTransitionReason.TooManyActiveEndpoint:
                        disconnectionReason = DisconnectionReason.TooManyEndpoints;
                        break;
                    case WrappedRegistrationTransitionReason.UserChanged:
                        disconnectionReason = DisconnectionReason.AccountUnavailable;
                        break;
                    case WrappedRegistrationTransitionReason.ConnectionDropped:
                        disconnectionReason = DisconnectionReason.LostConnection;
                        break;
                }

                Logger.Verbose(
                    "Processing registration state change from '{0}' to '{1}' due to '{2}' by " +
                    "considering the local endpoint as disconnected with reason '{3}'.",
                    previousState,
                    newState,
                    reason,
                    disconnectionReason);

                HandleDisconnection(disconnectionReason);
                return;
            }

            // UserServicesUnavailable counts as AccountUnavailable whatever the previous and new
            // states are.
            if (reason == WrappedRegistrationTransitionReason.UserServicesUnavailable)
            {
                Logger.Verbose(
                    "Processing registration state change from '{0}' to '{1}' due to '{2}' by " +
                    "considering the local endpoint as disconnected with reason '{3}'.",
                    previousState,
                    newState,
                    reason,
                    DisconnectionReason.AccountUnavailable);

                HandleDisconnection(DisconnectionReason.AccountUnavailable);
                return;
            }

            Logger.Verbose(
                "Handling registration state change from '{0}' to '{1}' due to '{2}' by " +
                "taking no action.",
                eventArgs.PreviousState,
                eventArgs.State,
                eventArgs.Reason);
        }

        private async void ClearUpAfterLogOnFailure()
        {
            // The result is ignored because the state may already be Disconnecting when a log off
            // or disconnection won the race. In that case, the abort operation is still queued.
            stateMachine.Transition(UcmaConnectorSessionState.Disconnecting);

            Logger.Verbose(
                "Cleaning up session by queuing operation to handle log on abortion.");

            await SessionOperationBuffer.EnqueueAsync(
                GetWrappedAsyncOperation(DoLogOnAborted));

            Logger.Verbose(
                "Handling completion of session clean-up by transitioning to disconnected.");
            // This runs after DoLogOnAborted completes. It moves the session to its final state,
            // and no later log on can leave that state.
            stateMachine.Transition(UcmaConnectorSessionState.Disconnected);
        }

        private void RegisterServiceListeners()
        {
            foreach (var service in services)
            {
                service.Disconnected += OnServiceDisconnected;
            }
        }

        private void UnregisterServiceListeners()
        {
            foreach (var service in services)
            {
                service.Disconnected -= OnServiceDisconnected;
            }
        }

        /// <summary>
        /// A dependent service's disconnection ends the whole session, and its own
        /// DisconnectionReason is passed on unchanged.
        /// </summary>
        private void OnServiceDisconnected(
            object sender, DisconnectedEventArgs disconnectedEventArgs)
        {
            Logger.Verbose(
                "Handling disconnection of dependent service '{0}' by treating it as a session " +
                "disconnection.", sender);

            HandleDisconnection(disconnectedEventArgs.DisconnectionReason);
        }
    }
}
