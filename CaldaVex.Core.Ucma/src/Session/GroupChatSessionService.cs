namespace CaldaVex.Core.Ucma.Session
{
    using Common.Concurrency;
    using Common.Concurrency.Tap;
    using Common.Logging;
    using Common.Monitoring;
    using Common.Runtime;
    using Common.Utilities;
    using Collaboration.Connectors;

    using Ucma.Wrappers.Collaboration.PersistentChat;
    using Ucma.Wrappers.Signaling;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// Establishes the relevant group chat session for a persistent chat pool.
    /// </summary>
    /// <typeparam name="TLocalEndpoint">The type of the local endpoint, which must produce group chat endpoints.</typeparam>
    /// <typeparam name="TGroupChatEndpoint">The type of the group chat endpoints established from the group chat session.</typeparam>
    internal sealed class GroupChatSessionService<TLocalEndpoint, TGroupChatEndpoint> : IDependentService<TLocalEndpoint>
        where TLocalEndpoint : class,
                               IWrappedGroupChatProducingLocalEndpoint<TGroupChatEndpoint>
        where TGroupChatEndpoint : class,
                                   IWrappedGroupChatEndpoint
    {
        #region Constants and Statics

        /// <summary>
        /// The session timer interval in seconds.
        /// </summary>
        private const int SessionTimerInterval = 90;

        /// <summary>
        /// The timeout to use for endpoint establishment operations.
        /// </summary>
        private static readonly TimeSpan EndpointEstablishmentTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The state machine factory.
        /// </summary>
        private static readonly StateMachineFactory<GroupChatSessionServiceState> StateMachineFactory =
            new StateMachineFactory<GroupChatSessionServiceState>(GroupChatSessionServiceState.Idle);

        #endregion

        /// <summary>
        /// The state machine.
        /// </summary>
        private readonly StateMachine<GroupChatSessionServiceState> stateMachine;

        /// <summary>
        /// The group chat endpoint address provider.
        /// </summary>
        private readonly IGroupChatEndpointAddressProvider groupChatEndpointAddressProvider;

        /// <summary>
        /// The group chat enabled policy.
        /// </summary>
        private readonly IGroupChatEnabledPolicy groupChatEnabledPolicy;

        /// <summary>
        /// The group chat endpoint publisher used for the default pool.
        /// </summary>
        private readonly IGroupChatEndpointPublisher<TGroupChatEndpoint> defaultGroupChatEndpointPublisher;

        /// <summary>
        /// The group chat endpoints publisher.
        /// </summary>
        private readonly IMultiGroupChatEndpointPublisher<TGroupChatEndpoint> groupChatEndpointsPublisher;

        /// <summary>
        /// The active group chat endpoints counter.
        /// </summary>
        private readonly ICounter activeGroupChatEndpointsCounter;

        /// <summary>
        /// The lifecycle async operation buffer.
        /// </summary>
        private readonly ISimpleAsyncOperationBuffer lifecycleAsyncOperationBuffer;

        /// <summary>
        /// The local endpoint.
        /// </summary>
        private TLocalEndpoint localEndpoint;

        /// <summary>
        /// The group chat endpoints.
        /// </summary>
        private IEnumerable<TGroupChatEndpoint> groupChatEndpoints;

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="GroupChatSessionService{TLocalEndpoint, TGroupChatEndpoint}"/> class.
        /// </summary>
        static GroupChatSessionService()
        {
            // Idle may move straight to Terminating or Disposed, so a terminate or dispose that
            // comes before any initialize is still accepted and does not throw.
            StateMachineFactory.When(GroupChatSessionServiceState.Idle)
                .CanTransition(GroupChatSessionServiceState.Initializing)
                .CanTransition(GroupChatSessionServiceState.Terminating)
                .CanTransition(GroupChatSessionServiceState.Disposed);

            StateMachineFactory.When(GroupChatSessionServiceState.Initializing)
                .CanTransition(GroupChatSessionServiceState.Established)
                .CanTransition(GroupChatSessionServiceState.Terminating)
                .CanTransition(GroupChatSessionServiceState.Disposed);

            // Once Established, the only ways out are Terminating and Disposed, so a second
            // initialize on the same instance fails its transition and does nothing.
            StateMachineFactory.When(GroupChatSessionServiceState.Established)
                .CanTransition(GroupChatSessionServiceState.Terminating)
                .CanTransition(GroupChatSessionServiceState.Disposed);

            StateMachineFactory.When(GroupChatSessionServiceState.Terminating)
                .CanTransition(GroupChatSessionServiceState.Terminated)
                .CanTransition(GroupChatSessionServiceState.Disposed);

            // Terminated can only move to Disposed; a terminated service is never set up again and
            // a new instance is needed.
            StateMachineFactory.When(GroupChatSessionServiceState.Terminated)
                .CanTransition(GroupChatSessionServiceState.Disposed);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupChatSessionService{TLocalEndpoint, TGroupChatEndpoint}"/> class.
        /// </summary>
        /// <param name="defaultGroupChatEndointPublisher">
        /// The group chat endpoint publisher which backs the default pool.
        /// </param>
        /// <param name="groupChatEndpointsPublisher">
        /// The group chat endpoints publisher.
        /// </param>
        /// <param name="groupChatEndpointAddressProvider">
        /// The group chat endpoint address provider.
        /// </param>
        /// <param name="groupChatEnabledPolicy">
        /// The group chat enabled policy.
        /// </param>
        /// <param name="lifecycleAsyncOperationBuffer">
        /// The lifecycle async operation buffer.
        /// </param>
        /// <param name="activeGroupChatEndpointsCounter">
        /// The active group chat endpoints counter.
        /// </param>
        public GroupChatSessionService(
            IGroupChatEndpointPublisher<TGroupChatEndpoint> defaultGroupChatEndointPublisher,
            IMultiGroupChatEndpointPublisher<TGroupChatEndpoint> groupChatEndpointsPublisher,
            IGroupChatEndpointAddressProvider groupChatEndpointAddressProvider,
            IGroupChatEnabledPolicy groupChatEnabledPolicy,
            ISimpleAsyncOperationBuffer lifecycleAsyncOperationBuffer,
            ICounter activeGroupChatEndpointsCounter)
        {
            // All six dependencies are checked before the state machine is built, so a missing one
            // fails construction instead of a later lifecycle call.
            AssertionHelper.NotNull(groupChatEndpointAddressProvider, "groupChatEndpointAddressProvider");
            AssertionHelper.NotNull(defaultGroupChatEndointPublisher, "defaultGroupChatEndointPublisher");
            AssertionHelper.NotNull(groupChatEndpointsPublisher, "groupChatEndpointsPublisher");
            AssertionHelper.NotNull(groupChatEnabledPolicy, "groupChatEnabledPolicy");
            AssertionHelper.NotNull(lifecycleAsyncOperationBuffer, "lifecycleAsyncOperationBuffer");
            AssertionHelper.NotNull(activeGroupChatEndpointsCounter, "activeGroupChatEndpointsCounter");

            // Each instance gets its own state machine, starting in Idle, from the transition
            // rules shared through the static factory.
            this.stateMachine = StateMachineFactory.CreateStateMachine();

            this.groupChatEndpointAddressProvider = groupChatEndpointAddressProvider;
            this.defaultGroupChatEndpointPublisher = defaultGroupChatEndointPublisher;
            this.groupChatEndpointsPublisher = groupChatEndpointsPublisher;
            this.groupChatEnabledPolicy = groupChatEnabledPolicy;
            this.activeGroupChatEndpointsCounter = activeGroupChatEndpointsCounter;
            this.lifecycleAsyncOperationBuffer = lifecycleAsyncOperationBuffer;
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Triggered when this instance disconnects.
        /// </summary>
        public event EventHandler<DisconnectedEventArgs> Disconnected;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Asynchronously initialize the session using the given local endpoint.
        /// </summary>
        /// <param name="initialLocalEndpoint">
        /// The local endpoint.
        /// </param>
        /// <returns>
        /// A task which can be used to monitor the progress of the lifecycle operation.
        /// </returns>
        public Task InitializeAsync(TLocalEndpoint initialLocalEndpoint)
        {
            // The endpoint is checked here, before the work is queued, so a null fails at the call
            // site rather than inside the buffered operation.
            AssertionHelper.NotNull(initialLocalEndpoint, "initialLocalEndpoint");
            this.AssertNotDisposed("InitializeAsync");

            // Lifecycle work runs through the shared buffer, which keeps initialize, terminate and
            // dispose steps from overlapping on this instance.
            return this.lifecycleAsyncOperationBuffer.EnqueueAsync(
                GetWrappedAsyncOperation(this.DoInitializeAsync, initialLocalEndpoint));
        }

        /// <summary>
        /// Dispose of the session.
        /// </summary>
        /// <remarks>
        /// This method is synchronous as it may be used within the context of an IDisposable class.
        /// </remarks>
        public void Dispose()
        {
            // A failed transition means the service is already disposed, so a repeated Dispose
            // returns without queuing a second cleanup.
            if (!this.stateMachine.Transition(GroupChatSessionServiceState.Disposed))
            {
                return;
            }

            // The cleanup is started but not awaited, because Dispose has to stay synchronous.
            this.DoDispose();
        }

        /// <summary>
        /// Terminate the group chat session.
        /// </summary>
        /// <returns>
        /// A task which can be used to monitor the progress of the lifecycle operation.
        /// </returns>
        public Task TerminateAsync()
        {
            this.AssertNotDisposed("TerminateAsync");

            return this.lifecycleAsyncOperationBuffer.EnqueueAsync(GetWrappedAsyncOperation(this.DoTerminateAsync));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get an async operation which wraps the given function for use with the lifecycle async operation buffer. All
        /// async operations via a base type of an object.
        /// </summary>
        /// <param name="function">
        /// The function to be wrapped.
        /// </param>
        /// <returns>
        /// A wrapped async operation which represents <paramref name="function"/>.
        /// </returns>
        private static IAsyncOperation<object> GetWrappedAsyncOperation(Func<Task> function)
        {
            AssertionHelper.NotNull(function, "function");

            // The buffer only takes operations typed as object, so the untyped task is adapted to
            // that shape.
            return new WrappedActionAsyncOperation<object>(() => function.ExecuteAsNonVoidOperationAsync());
        }

        /// <summary>
        /// Get an async operation which wraps the given function for use with the lifecycle async operation buffer. All
        /// async operations via a base type of an object.
        /// </summary>
        /// <typeparam name="TState">
        /// The type of the state.
        /// </typeparam>
        /// <param name="function">
        /// The function to be wrapped.
        /// </param>
        /// <param name="state">
        /// The associated state.
        /// </param>
        /// <returns>
        /// A wrapped async operation which represents <paramref name="function"/>.
        /// </returns>
        private static IAsyncOperation<object> GetWrappedAsyncOperation<TState>(Func<TState, Task> function, TState state)
        {
            AssertionHelper.NotNull(function, "function");

            // The state is captured in the closure, so the value passed here is the one used
            // whenever the buffer gets to this operation.
            return new WrappedActionAsyncOperation<object>(() => function.ExecuteAsNonVoidOperationAsync(state));
        }

        /// <summary>
        /// Asynchronously initialize the session using the given local endpoint.
        /// </summary>
        /// <param name="initialLocalEndpoint">
        /// The local endpoint.
        /// </param>
        /// <returns>
        /// A task which can be used to monitor the progress of the lifecycle operation.
        /// </returns>
        private async Task DoInitializeAsync(TLocalEndpoint initialLocalEndpoint)
        {
            // This guard only lets an initialize run from Idle; anything queued after the service
            // has moved on is dropped without an error.
            if (!this.stateMachine.Transition(GroupChatSessionServiceState.Initializing))
            {
                return;
            }

            // Store a reference to the local endpoint for simpler operations / error handling.
            this.localEndpoint = initialLocalEndpoint;

            // Group chat must be enabled for the local user before any endpoint is created.
            await this.groupChatEnabledPolicy.AssertGroupChatEnabledAsync();

            // Get the group chat endpoint addresses from the listening and associated media servers.
            var groupChatEndpointAddressBundle = await this.groupChatEndpointAddressProvider.GetGroupChatEndpointAddressBundleAsync();

            // The preferred address is the default pool.
            var defaultGroupChatEndpointAddress = groupChatEndpointAddressBundle.PreferredAddress;

            // One group chat endpoint is created per pool address, through the local endpoint.
            var endpointAddressToEndpoint = groupChatEndpointAddressBundle.Addresses
                .Concat(new[] { defaultGroupChatEndpointAddress })
                .Distinct()
                .ToDictionary(address => address, address => this.localEndpoint.CreateGroupChatEndpoint(address));
            this.groupChatEndpoints = endpointAddressToEndpoint.Values.ToList();

            // Publish the default pool endpoint and the collection of all pool endpoints.
            this.defaultGroupChatEndpointPublisher.SetEndpointAndAddress(
                endpointAddressToEndpoint[defaultGroupChatEndpointAddress], defaultGroupChatEndpointAddress);
            this.groupChatEndpointsPublisher.SetEndpointCollection(
                new GroupChatEndpointCollection<TGroupChatEndpoint>(endpointAddressToEndpoint));

            // Establish the group chat endpoints.
            var establishmentTasks = new List<Task>();
            foreach (var groupChatEndpoint in this.groupChatEndpoints)
            {
                // Listen for the endpoint dropping; TerminateEndpointsAsync removes the handler.
                groupChatEndpoint.StateChanged += OnStateChanged;

                // Establishment of every endpoint starts at once, and each one is flagged as
                // default when its lookup address equals the first address from the provider.
                establishmentTasks.Add(
                    this.EstablishGroupChatEndpointAsync(
                        groupChatEndpoint,
                        groupChatEndpoint.LookupServerAddress == defaultGroupChatEndpointAddress));
            }

            // If any endpoint fails, this await throws, and the counter and state steps below are
            // skipped.
            await Task.WhenAll(establishmentTasks);

            // The counter goes up only after all endpoints are up, matching the single decrement
            // by the same number in TerminateEndpointsAsync.
            this.activeGroupChatEndpointsCounter.Increment(this.groupChatEndpoints.Count());

            // Dispose may have run while the endpoints were being set up; the endpoints are then
            // torn down and the service is not marked Established.
            if (this.stateMachine.State == GroupChatSessionServiceState.Disposed)
            {
                // If disposed during this operation, terminate the endpoints again.
                await this.TerminateEndpointsAsync();

                // Also prevent the core chat from being established.
                return;
            }

            // This transition fails when the service moved to Terminating during setup, for
            // example because an endpoint dropped, and the fresh endpoints are then torn down.
            if (!this.stateMachine.Transition(GroupChatSessionServiceState.Established))
            {
                // If terminated as this operation has been transpiring, terminate the endpoints again.
                await this.TerminateEndpointsAsync();
                return;
            }

            this.defaultGroupChatEndpointPublisher.NotifyEndpointEstablished();
            this.groupChatEndpointsPublisher.NotifyEndpointEstablished();
        }

        /// <summary>
        /// Assert that this instance has not been disposed.
        /// </summary>
        /// <param name="operationName">
        /// The operation name.
        /// </param>
        private void AssertNotDisposed(string operationName)
        {
            // Only Disposed is refused here; calls in any other state are queued, and the
            // operation's own transition decides whether it runs.
            if (this.stateMachine.State != GroupChatSessionServiceState.Disposed)
            {
                return;
            }

            throw new ObjectDisposedException(
                $"Cannot perform operation '{operationName}' as this instance is disposed.");
        }

        /// <summary>
        /// Terminate the group chat session.
        /// </summary>
        /// <returns>
        /// A task which can be used to monitor the progress of the lifecycle operation.
        /// </returns>
        private async Task DoTerminateAsync()
        {
            // If the transition fails, for example after a disconnection already moved the service
            // to Terminating, this terminate does nothing.
            if (!this.stateMachine.Transition(GroupChatSessionServiceState.Terminating))
            {
                return;
            }

            // Terminated is set only after the endpoints have been torn down, so a Terminated
            // state always means the endpoints are gone.
            await this.TerminateEndpointsAsync();

            this.stateMachine.Transition(GroupChatSessionServiceState.Terminated);
        }

        /// <summary>
        /// Dispose of the session.
        /// </summary>
        private async void DoDispose()
        {
            // Teardown is queued behind any running lifecycle step, so a setup in progress
            // finishes before its endpoints are closed.
            await this.lifecycleAsyncOperationBuffer.EnqueueAsync(GetWrappedAsyncOperation(this.TerminateEndpointsAsync));
            // Whatever is still queued after the teardown is cancelled, because nothing should run
            // on a disposed service.
            this.lifecycleAsyncOperationBuffer.CancelAll(true);
        }

        /// <summary>
        /// Asynchronously terminates the group chat endpoints, if any exist.
        /// </summary>
        /// <returns>
        /// A task which can be used to monitor the progress of the terminate endpoints operation.
        /// </returns>
        private async Task TerminateEndpointsAsync()
        {
            // Strip out the endpoints and reset to null.
            var existingGroupChatEndpoints = this.groupChatEndpoints?.ToList();
            // The field is cleared before the first await, so a second teardown that runs while
            // this one is pending finds nothing and does not count the endpoints twice.
            this.groupChatEndpoints = null;

            if (existingGroupChatEndpoints != null)
            {
                // Terminate the endpoints.
                var numberOfGroupChatEndpoints = existingGroupChatEndpoints.Count;
                // This reads localEndpoint, which is only set by an initialize, so endpoints are
                // expected to exist only once one has run.
                Logger.Verbose("Terminating {0} group chat endpoints for '{1}'.", numberOfGroupChatEndpoints, this.localEndpoint.OwnerUri);

                var terminationTasks = new List<Task>();

                foreach (var groupChatEndpoint in existingGroupChatEndpoints)
                {
                    // Remove the state changed handler before terminating so that we don't raise any
                    // disconnected events because of this operation.
                    groupChatEndpoint.StateChanged -= OnStateChanged;

                    // The endpoint will no longer operate correctly after terminated, unregister handler.
                    groupChatEndpoint.UnregisterEventHandlers();

                    // All endpoints are terminated at the same time rather than one after another.
                    terminationTasks.Add(groupChatEndpoint.TerminateAsync());
                }

                await Task.WhenAll(terminationTasks);

                // This decrements by the same count the setup added, so the counter returns to
                // where it was before this session.
                this.activeGroupChatEndpointsCounter.Decrement(numberOfGroupChatEndpoints);
            }
            else
            {
                Logger.Verbose("Skipping operation to terminate group chat endpoints as no endpoints exist.");
            }
        }

        /// <summary>
        /// Handles a state change on a group chat endpoint.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="groupChatEndpointStateChangedEventArgs">
        /// The <see cref="WrappedGroupChatEndpointStateChangedEventArgs"/>.
        /// </param>
        private void OnStateChanged(object sender, WrappedGroupChatEndpointStateChangedEventArgs groupChatEndpointStateChangedEventArgs)
        {
            // Terminating or Terminated counts as a disconnection, while every other endpoint
            // state is only logged.
            if (groupChatEndpointStateChangedEventArgs.State == WrappedGroupChatEndpointState.Terminating
                || groupChatEndpointStateChangedEventArgs.State == WrappedGroupChatEndpointState.Terminated)
            {
                Logger.Verbose(
                    "Processing group chat endpoint state change to '{0}' by considering the service as disconnected.",
                    groupChatEndpointStateChangedEventArgs.State);

                // Handled as a Shutdown even when the server side caused it, since the state
                // change gives no other reason.
                this.HandleDisconnection(DisconnectionReason.Unknown);
                return;
            }

            Logger.Verbose(
                "Handling group chat endpoint state change to '{0}' by taking no action.",
                groupChatEndpointStateChangedEventArgs.State);
        }

        /// <summary>
        /// Establishes the given group chat endpoint.
        /// </summary>
        /// <param name="groupChatEndpoint">
        /// The group chat endpoint.
        /// </param>
        /// <param name="isDefaultPool">
        /// True if part of the default pool, false otherwise.
        /// </param>
        /// <returns>
        /// A task representing the endpoint establishment operation.
        /// </returns>
        /// <exception cref="ConnectionException">
        /// If the connection to the group chat server fails, or another error occurs.
        /// </exception>
        private async Task<TGroupChatEndpoint> EstablishGroupChatEndpointAsync(
            TGroupChatEndpoint groupChatEndpoint, bool isDefaultPool)
        {
            AssertionHelper.NotNull(groupChatEndpoint, "groupChatEndpoint");

            // The default pool's publisher gets the endpoint before it is established, so
            // consumers can get hold of it early.
            if (isDefaultPool)
            {
                // Set the endpoint as soon as we know it.
                this.defaultGroupChatEndpointPublisher.SetEndpointAndAddress(
                    groupChatEndpoint, groupChatEndpoint.LookupServerAddress);
            }

            try
            {
                await new EstablishGroupChatEndpointAsyncOperation(EndpointEstablishmentTimeout, groupChatEndpoint)
                    .ProcessAsync();

                return groupChatEndpoint;
            }
            catch (TaskCanceledException taskCanceledException)
            {
                // A cancelled establishment, including one stopped by the 30 second timeout
                // operation, is reported as an InvalidOperationException that wraps the cause.
                throw new InvalidOperationException(
                    "Could not establish endpoint as the task has been cancelled. See the inner exception for details.",
                    taskCanceledException);
            }
            catch (InvalidOperationException invalidOperationException)
            {
                throw new InvalidOperationException(
                    "Cannot establish the group chat endpoint in the current state. See the inner exception for details.",
                    invalidOperationException);
            }
            catch (WrappedCommandFailedException wrappedCommandFailedException)
            {
                // Establishment failed.
                if (GroupChatErrorHelper.IsServerBusyException(wrappedCommandFailedException))
                {
                    // A busy server is reported as NoResourcesAvailable; every other command
                    // failure is reported as Unspecified.
                    throw new ConnectionException(
                        "Failed to establish a connection to the group chat server as the server is busy. See the inner exception for details.",
                        wrappedCommandFailedException,
                        ConnectionFailureReason.ServerBusy);
                }
                else
                {
                    throw new ConnectionException(
                        "Failed to establish a connection to the group chat server because the command failed. See the inner exception for details.",
                        wrappedCommandFailedException,
                        ConnectionFailureReason.Unknown);
                }
            }
            catch (WrappedChatServerConnectionException wrappedChatServerConnectionException)
            {
                // Establishment failed.
                GroupChatErrorHelper.HandleException(wrappedChatServerConnectionException);
            }
            catch (WrappedFailureResponseException wrappedFailureResponseException)
            {
                // Establishment failed.
                GroupChatErrorHelper.HandleException(
                    wrappedFailureResponseException, groupChatEndpoint.LookupServerAddress);
            }
            catch (WrappedRealTimeException wrappedRealTimeException)
            {
                throw new ConnectionException(
                    "Failed to establish a connection to the group chat server because of a real time error. See the inner exception for details.",
                    wrappedRealTimeException,
                    ConnectionFailureReason.Unknown);
            }
            catch (TimeoutException)
            {
                // The original TimeoutException is not kept as an inner exception; only the
                // message hints at the cause.
                throw new TimeoutException(
                    "Failed to connect to the group chat server as the operation timed out. This may be due to DNS issues.");
            }

            // Only reached when an error helper above returns without throwing, and then the
            // result is null.
            return default(TGroupChatEndpoint);
        }

        /// <summary>
        /// Handle a disconnection of the chat session.
        /// </summary>
        /// <param name="disconnectionReason">
        /// The reason for disconnection.
        /// </param>
        private async void HandleDisconnection(DisconnectionReason disconnectionReason)
        {
            // Early check to de-risk duplicate disconnection handling.
            var previousState = this.stateMachine.State;
            // Only the first disconnection gets past this transition; later endpoint events, and
            // disconnections after a terminate, are ignored.
            if (!this.stateMachine.Transition(GroupChatSessionServiceState.Terminating))
            {
                Logger.Verbose("Ignoring possible disconnection as the session has already disconnected.");
                return;
            }

            Logger.Verbose("Forcing log off of endpoints as part of session clean up.");

            // Queue the disconnection.
            await this.lifecycleAsyncOperationBuffer.EnqueueAsync(GetWrappedAsyncOperation(this.TerminateEndpointsAsync));

            // Terminated.
            this.stateMachine.Transition(GroupChatSessionServiceState.Terminated);

            // Is so, raise the disconnected event.
            if (previousState == GroupChatSessionServiceState.Established)
            {
                Logger.Verbose("Raising unexpected disconnection event as the session was previously connected.");

                // Only a session that had reached Established raises Disconnected; a drop during
                // setup or teardown is handled without telling consumers.
                this.Disconnected.SafeRaise(this, new DisconnectedEventArgs(disconnectionReason));
            }
        }

        #endregion
    }
}
