using System;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Requests;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Responses;

namespace CaldaVex.Core.FrontEnd.UserServices.Connection
{
    /// <summary>
    /// Abstract implementation of a persistent connection that manages the state to allow derived classes to simply
    /// implement the steps necessary to normalize their differences.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    public abstract class AbstractPersistentConnection : IPersistentConnection
    {
        #region State machine

        /// <summary>
        /// Managers the state machine.
        /// </summary>
        private static readonly StateMachineFactory<PersistentConnectionState> StateMachineFactory;

        /// <summary>
        /// The transition table is built once and shared; every instance gets its own machine
        /// created from it.
        /// </summary>
        static AbstractPersistentConnection()
        {
            StateMachineFactory = new StateMachineFactory<PersistentConnectionState>(
                PersistentConnectionState.Initial
                );

            // Populate transitions
            StateMachineFactory.When(PersistentConnectionState.Initial)
                .CanTransition(PersistentConnectionState.Connecting)
                .CanTransition(PersistentConnectionState.Disposed);
            // Connecting may fall to Disconnected, which covers a close that arrives while DoOpen
            // is still running.
            StateMachineFactory.When(PersistentConnectionState.Connecting)
                .CanTransition(PersistentConnectionState.Connected)
                .CanTransition(PersistentConnectionState.Disconnected)
                .CanTransition(PersistentConnectionState.Disposed);
            StateMachineFactory.When(PersistentConnectionState.Connected)
                .CanTransition(PersistentConnectionState.Disconnected)
                .CanTransition(PersistentConnectionState.Disposed);
            // Disconnected is terminal except for disposal, so a connection is never reopened; a
            // new instance is needed.
            StateMachineFactory.When(PersistentConnectionState.Disconnected)
                .CanTransition(PersistentConnectionState.Disposed);
        }

        /// <summary>
        /// The state machine that handles and manages changes in the persistent connection's state.
        /// </summary>
        private readonly StateMachine<PersistentConnectionState> stateMachine;

        #endregion State machine

        #region Statistics

        /// <summary>
        /// Counter for the number of active persistent connections.
        /// </summary>
        private readonly ICounter activePersistentConnectionsCounter;

        /// <summary>
        /// Counter for the number of inbound requests.
        /// </summary>
        private readonly ICounter inboundRequestsCounter;

        /// <summary>
        /// Counter for the number of outbound responses.
        /// </summary>
        private readonly ICounter outboundResponsesCounter;

        #endregion Statistics


        /// <summary>
        /// Constructs an abstract persistent connection.
        /// </summary>
        /// <param name="description">A human-readable description of the connection type.</param>
        /// <param name="createdAt">When the connection was created.</param>
        /// <param name="activePersistentConnectionsCounter">Counter for the number of active persistent connections.
        /// </param>
        /// <param name="inboundRequestsCounter">Counter for the number of inbound requests.</param>
        /// <param name="outboundResponsesCounter">Counter for the number of outbound responses.</param>
        /// <remarks>
        /// The state machine has to be instantiated by the base class to ensure correct hook-ups to the
        /// OnStateChanged method.
        /// </remarks>
        protected AbstractPersistentConnection(
            string description,
            DateTimeOffset createdAt,
            ICounter activePersistentConnectionsCounter,
            ICounter inboundRequestsCounter,
            ICounter outboundResponsesCounter
            )
        {
            // Assertions
            AssertionHelper.NotNullOrEmpty(description, "description");
            // The counters are shared across connections, so each instance must adjust them in
            // matching pairs.
            AssertionHelper.NotNull(activePersistentConnectionsCounter, "activePersistentConnectionsCounter");
            AssertionHelper.NotNull(inboundRequestsCounter, "inboundRequestsCounter");
            AssertionHelper.NotNull(outboundResponsesCounter, "outboundResponsesCounter");

            // Establish state
            this.Description = description;
            this.CreatedAt = createdAt;

            // Create state machine and wire in event handler
            this.stateMachine = StateMachineFactory.CreateStateMachine();
            // The handler is wired before any transition can happen, so the Initial-to-Connecting
            // change is observed too.
            this.stateMachine.StateChanged += OnStateChanged;

            // Establish stats counters
            this.activePersistentConnectionsCounter = activePersistentConnectionsCounter;
            this.inboundRequestsCounter = inboundRequestsCounter;
            this.outboundResponsesCounter = outboundResponsesCounter;
        }


        // -- IListener API Event(s) -- //

        /// <inheritdoc />
        public event EventHandler<EventArgs> Disconnected;

        // -- IListener API Event(s) -- //
        
        /// <inheritdoc />
        public event EventHandler<RequestReceivedEventArgs> RequestReceived;

        // -- IPersistentConnection API Member(s) -- //

        /// <inheritdoc />
        public bool IsConnected => this.stateMachine.State == PersistentConnectionState.Connected;
        
        /// <inheritdoc />
        public DateTimeOffset CreatedAt { get; }
        
        /// <summary>
        /// A human-readable description of the connection type.
        /// </summary>
        protected string Description { get; }
        
        /// <summary>
        /// The current state of this persistent connection.
        /// </summary>
        protected PersistentConnectionState State => this.stateMachine.State;


        #region IDisposable Members

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose(bool) is guarded by a transition to Disposed, so repeated calls are no-ops.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Members

        #region IPersistentConnection Members

        /// <inheritdoc />
        public async Task SendAsync(IPersistentResponse response)
        {
            // Assertions
            AssertionHelper.NotNull(response, "response");
            // The disposed check comes first, so a disposed instance throws
            // ObjectDisposedException rather than InvalidOperationException.
            AssertNotDisposed("send response");

            // Ensure we are connected to the web socket
            if (this.stateMachine.State != PersistentConnectionState.Connected)
            {
                throw new InvalidOperationException(String.Format(
                    "Cannot send response on {0} persistent connection as this instance is not connected.",
                    this.Description
                ));
            }

            // Transmit the response
            await DoSendAsync(response);

            // Update statistics
            this.outboundResponsesCounter.Increment(1);
        }

        /// <inheritdoc />
        public void Open()
        {
            // Only Initial can move to Connecting, so a second Open, or one after a disconnect,
            // fails here.
            AssertNotDisposed("open connection");

            // Ensure we can open the connection
            if (!this.stateMachine.Transition(PersistentConnectionState.Connecting))
            {
                throw new InvalidOperationException(String.Format(
                    "Cannot open {0} persistent connection as the connection is already open.",
                    this.Description
                ));
            }

            // If DoOpen throws, the state stays Connecting and no Connected transition occurs.
            DoOpen();

            //
            // At this point it could be true that the web socket received a close frame, bringing us into an illegal
            // state. We explicitly check for that here to throw a degenerate exception. This allows the calling class
            // to immediately isolate a single CRM's connection attempt and attempt to connect to another CRM,
            // swallowing exceptions. This sort of situation should be small window and only really relevant during
            // service startup where no CRMs are connected.
            //

            // Transition into the connected state
            if (!this.stateMachine.Transition(PersistentConnectionState.Connected))
            {
                // Reached when a disconnection or disposal during DoOpen has already moved the
                // state out of Connecting.
                throw new InvalidOperationException(
                    "Failed to open persistent connection as the connection was disconnected before the operation was" +
                    " completed."
                );
            }
        }

        #endregion IPersistentConnection Members

        /// <inheritdoc />
        public override string ToString()
        {
            return String.Format(
                "[Abstract Persistent Connection: State='{0}' CreatedAt='{1}']",
                this.stateMachine.State,
                this.CreatedAt
            );
        }

        /// <summary>
        /// Does the actual opening of the persistent connection. Once called, this method assumes that the stateMachine
        /// is OK to perform the scenario it needs to. When this method completes successfully, it MUST have entered a
        /// state where it is connected to its remote endpoint(s).
        /// </summary>
        protected abstract void DoOpen();

        /// <summary>
        /// Does the actual sending of the response to the remote endpoint(s). Once called, this method assumes that
        /// the stateMachine is OK to perform send the message.
        /// </summary>
        /// <param name="response">The response to be sent.</param>
        protected abstract Task DoSendAsync(IPersistentResponse response);

        /// <summary>
        /// Disposes of this persistent connection.
        /// </summary>
        /// <param name="disposing">
        /// Whether to dispose of this persistent connection, freeing managed resources. If <see langword="false"/>, the
        /// method has been called by the runtime from inside the finalizer, and only unmanaged resources can be freed.
        /// </param>
        /// <remarks>
        /// <para>
        /// Because object cleanup is performed in a non-deterministic fashion, there is no guarantee that this
        /// object will be disposed by the time the .NET Framework has unloaded all objects from the software
        /// environment.
        /// </para>
        /// <para>
        /// This method is designed so that derivations of this class may override it to provide cleanup/disposing
        /// functionality. When finalization occurs, <paramref name="disposing" /> will be <see langword="false" />, and
        /// only unmanaged resources should be freed.
        /// </para>
        /// </remarks>
        protected virtual void Dispose(bool disposing)
        {
            // Ensure this object isn't disposed repeatedly
            if (!this.stateMachine.Transition(PersistentConnectionState.Disposed))
            {
                return;
            }

            // Call virtual DoDispose side-effect method
            DoDispose(disposing);
        }

        /// <summary>
        /// Does the actual disposal of any managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> if the method was called by the service, otherwise <see langword="false"/> if called
        /// by the runtime from inside the finalizer.
        /// </param>
        protected abstract void DoDispose(bool disposing);

        /// <summary>
        /// Handles the event of the state of this instance changing.
        /// </summary>
        /// <param name="previousState">The state prior to the transition occurring.</param>
        /// <param name="newState">The state after the transition has occurred.</param>
        /// <remarks>Derivations of <see cref="AbstractPersistentConnection"/> may override it to hook into state
        /// changes and perform additional processing.</remarks>
        protected virtual void OnStateChanged(PersistentConnectionState previousState, PersistentConnectionState newState)
        {
            // Hook may be overridden in derived class
        }

        /// <summary>
        /// Should be called by the lower level to notify this instance that the connection was an abnormal direction
        /// and that the <see cref="Disconnected"/> event should be raised.
        /// </summary>
        protected void HandleUnexpectedDisconnection()
        {
            // Attempted to transition the state machine into the Disconnected state. If the transition can't occur as
            // it (most likely) already did so, then we can just return now - clean up has been dealt with.
            if (!this.stateMachine.Transition(PersistentConnectionState.Disconnected))
            {
                // A failed transition is only logged here, so Disconnected is raised at most once.
                Logger.Verbose("Ignoring unexpected disconnection as this instance is already in state '{0}'.",
                               this.stateMachine.State);
            }
        }

        /// <summary>Notifies the <see cref="RequestReceived"/> event with the request that was just received.
        /// </summary>
        /// <param name="request">The request that was just received.</param>
        /// <param name="asyncCompletionHandle">Handle that can be used to notify the requesting actor about completion
        /// of the request.</param>
        protected void NotifyRequestReceived(IClientRequest request, IAsyncCompletionHandle asyncCompletionHandle)
        {
            // Assertions
            AssertionHelper.NotNull(request, "request");

            // Update statistics
            this.inboundRequestsCounter.Increment(1);

            // Notify subscribers
            EventUtilities.SafeRaise(this, ref this.RequestReceived, new RequestReceivedEventArgs(request, asyncCompletionHandle));
        }

        /// <summary>
        /// Handles the state of the persistent connection's state change from one state to another, raising the
        /// appropriate event (if necessary).
        /// </summary>
        /// <param name="sender">The sender of the event (not used).</param>
        /// <param name="stateChangedEventArgs">The previous and new state of the state machine.</param>
        private void OnStateChanged(
            object sender,
            StateChangedEventArgs<PersistentConnectionState> stateChangedEventArgs)
        {
            // Extract state details
            var previousState = stateChangedEventArgs.PreviousState;
            var newState = stateChangedEventArgs.NewState;

            // Update statistics
            if (newState == PersistentConnectionState.Connected)
            {
                // Increment and decrement are tied to entering and leaving Connected; for example,
                // Connected to Disposed still decrements by 1.
                this.activePersistentConnectionsCounter.Increment(1);
            }
            // This is a separate check from the one above, but no transition has Connected on both
            // sides, so the counter never moves twice at once.
            if (previousState == PersistentConnectionState.Connected)
            {
                this.activePersistentConnectionsCounter.Decrement(1);
            }

            // Ready to raise disconnection event?
            if ((newState == PersistentConnectionState.Disconnected)
                && (previousState == PersistentConnectionState.Connecting ||
                    previousState == PersistentConnectionState.Connected)
                )
            {
                // Only losses out of Connecting or Connected raise Disconnected; disposal never
                // does.
                Logger.Info(
                    "Persistent {0} connection state has changed from '{1}' to '{2}'. Notification of disconnection will"
                    + " be raised.",
                    this.Description,
                    previousState,
                    newState
                );
                EventUtilities.SafeRaise(this, ref this.Disconnected, EventArgs.Empty);
            }
            else
            {
                // Covers every other transition, including those into Disposed.
                Logger.Info("Persistent {0} connection state has changed from '{1}' to '{2}'.", this.Description,
                            previousState, newState);
            }

            // Handle the state change
            OnStateChanged(previousState, newState);
        }

        /// <summary>
        /// Asserts that this instance hasn't been disposed of.
        /// </summary>
        /// <param name="operationDescription">The operation being performed.</param>
        private void AssertNotDisposed(string operationDescription)
        {
            // Assertions
            AssertionHelper.NotNull(operationDescription, "operationDescription");

            // Check state
            if (this.stateMachine.State == PersistentConnectionState.Disposed)
            {
                // Description is used as the object name, so the message identifies the connection
                // type.
                throw new ObjectDisposedException(this.Description + " persistent connection",
                                                  "Cannot " + operationDescription
                                                  +
                                                  " as this instance has been disposed.");
            }
        }
    }
}
