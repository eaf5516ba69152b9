/*
 * Tracks one call in a chat for the front end, sitting between the user services and a connector
 * that does the signalling. Each instance owns a state machine built from a shared transition
 * table. Public methods check the current state and then hand off to async helpers that await the
 * connector; on any failure they catch, the helpers log it and move the call to Terminated.
 * Connector call events are filtered by the connector call ID and re-raised with the user-services
 * ID. Callers learn of outcomes only through CallStateChanged, and Dispose detaches every handler
 * the constructor attached.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.FrontEnd.UserServices.Model.Calls
{
    #region Class CallModel

    /// <summary>
    /// Represents a model of a call taking place in a chat on the front end.
    /// </summary>
    internal sealed class CallModel : ICallModel
    {
        #region - Constants and Static Fields -

        /// <summary>
        /// Shared by every instance, so the transition table is configured once. Each machine it
        /// creates starts in Initial, the state passed here.
        /// </summary>
        private static readonly StateMachineFactory<CallModelState> StateMachineFactory = new StateMachineFactory<CallModelState>(CallModelState.Initial);

        #endregion

        #region - Fields -

        /// <summary>
        /// Per-instance machine; State and all the state guards below read it.
        /// </summary>
        private readonly StateMachine<CallModelState> stateMachine;
        /// <summary>
        /// The connector's own identifiers for the chat and the call, distinct from ChatId and Id.
        /// Every connector operation takes both, and the event handlers filter on connectorCallId
        /// alone.
        /// </summary>
        private readonly string connectorChatId;
        private readonly string connectorCallId;
        /// <summary>
        /// Subscribed to in the constructor and unsubscribed in Dispose; this class never disposes
        /// it.
        /// </summary>
        private readonly IConnector connector;

        #endregion

        #region - Construction -

        /// <summary>
        /// Runs once before the first instance is created, so every machine sees the full table.
        /// Initial can move to Incoming or Outgoing. Either of those can move to Active or
        /// Terminated, and Active can move to Terminated. Every state except Disposed can move to
        /// Disposed. No move out of Disposed is configured, and Dispose relies on that to detect
        /// repeated calls. No state can move back to itself, so Terminated to Terminated is not
        /// listed either.
        /// </summary>
        static CallModel()
        {
            StateMachineFactory.When(CallModelState.Initial).CanTransition(CallModelState.Incoming).CanTransition(CallModelState.Outgoing).CanTransition(CallModelState.Disposed);
            StateMachineFactory.When(CallModelState.Incoming).CanTransition(CallModelState.Terminated).CanTransition(CallModelState.Active).CanTransition(CallModelState.Disposed);
            StateMachineFactory.When(CallModelState.Outgoing).CanTransition(CallModelState.Terminated).CanTransition(CallModelState.Active).CanTransition(CallModelState.Disposed);
            StateMachineFactory.When(CallModelState.Active).CanTransition(CallModelState.Terminated).CanTransition(CallModelState.Disposed);
            StateMachineFactory.When(CallModelState.Terminated).CanTransition(CallModelState.Disposed);
        }

        /// <summary>
        /// All four IDs must be non-empty and the connector non-null; chatType is stored as given.
        /// The model starts in Initial and takes part in a call only after StartCall or
        /// SetAsIncoming.
        /// </summary>
        public CallModel(string id, string chatId, string connectorCallId, string connectorChatId, ChatType chatType, IConnector connector)
        {
            AssertionHelper.NotNullOrEmpty(id, nameof(id));
            AssertionHelper.NotNullOrEmpty(chatId, nameof(chatId));
            AssertionHelper.NotNullOrEmpty(connectorChatId, nameof(connectorChatId));
            AssertionHelper.NotNullOrEmpty(connectorCallId, nameof(connectorCallId));
            AssertionHelper.NotNull(connector, nameof(connector));

            Id = id;
            ChatId = chatId;
            ChatType = chatType;
            this.connectorChatId = connectorChatId;
            this.connectorCallId = connectorCallId;
            this.connector = connector;

            stateMachine = StateMachineFactory.CreateStateMachine();
            stateMachine.StateChanged += OnStateChanged;

            // From here until Dispose, the connector's answer, offer and end events reach this
            // instance. Each handler ignores events for other connector call IDs.
            this.connector.CallAnswerReceived += OnCallAnswerReceived;
            this.connector.CallOfferReceived += OnCallOfferReceived;
            this.connector.CallEnded += OnCallEnded;
        }

        #endregion

        #region - Events -

        /// <summary>
        /// Raised when an answer has been received for this call.
        /// </summary>
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;

        /// <summary>
        /// Raised when an offer has been received for this call.
        /// </summary>
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;

        /// <summary>
        /// Raised when the state of the model has changed.
        /// </summary>
        public event EventHandler<StateChangedEventArgs<CallModelState>> CallStateChanged;

        #endregion

        #region - Properties -

        /// <summary>
        /// Gets the ID assigned by the user services to this call.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the ID assigned by the user services to the chat this call is taking place in.
        /// </summary>
        public string ChatId { get; }

        /// <summary>
        /// Gets the type of chat this call is taking place in.
        /// </summary>
        public ChatType ChatType { get; }

        /// <summary>
        /// Gets the current state of this call.
        /// </summary>
        public CallModelState State => stateMachine.State;

        #endregion

        #region - Interface Implementations -

        /// <inheritdoc />
        /// <summary>
        /// Starts a call using the specified SDP offer.
        /// </summary>
        /// <param name="sdpOffer">The SDP offer.</param>
        public void StartCall(string sdpOffer)
        {
            AssertionHelper.NotNullOrEmpty(sdpOffer, nameof(sdpOffer));
            AssertNotDisposed(nameof(StartCall));

            // Outgoing is entered synchronously, before the connector is contacted. A second
            // StartCall on the same instance therefore fails, since Outgoing cannot move to
            // Outgoing, and StartCall also fails from Incoming, Active or Terminated. A disposed
            // instance is stopped earlier by AssertNotDisposed.
            if (!stateMachine.Transition(CallModelState.Outgoing))
            {
                throw new InvalidOperationException($"Cannot start a call from the current state '{State}'.");
            }

            // Returns before the connector finishes. Success appears later as a change to Active,
            // and failure as a change to Terminated, both through CallStateChanged.
            DoStartCall(sdpOffer);
        }

        /// <inheritdoc />
        /// <summary>
        /// Sets this instance of a call as an incoming one.
        /// </summary>
        public void SetAsIncoming()
        {
            AssertNotDisposed(nameof(SetAsIncoming));

            Logger.Verbose("Handling incoming call with connector call ID '{0}' and chat ID '{1}' by transitioning to the 'Incoming' state.", connectorCallId, ChatId);
            // Succeeds only from Initial, per the transition table.
            if (!stateMachine.Transition(CallModelState.Incoming))
            {
                throw new InvalidOperationException($"Cannot set a call as incoming from the current state '{State}'.");
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Accepts the ringing call
        /// </summary>
        public void Accept()
        {
            AssertNotDisposed(nameof(Accept));

            // Only a call in Incoming can be accepted. The state stays Incoming until DoAccept
            // sees the connector's accept complete.
            if (State != CallModelState.Incoming)
            {
                throw new InvalidOperationException($"Cannot accept a call in its current state '{State}'.");
            }

            Logger.Verbose("Handling request to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' by accepting the call on the underlying connector", Id, connectorCallId, ChatId);

            // Fire-and-forget like DoStartCall; the outcome arrives as a state change.
            DoAccept();
        }

        /// <summary>
        /// Rejects the ringing call
        /// </summary>
        public void Reject()
        {
            AssertNotDisposed(nameof(Reject));

            // Like Accept, only a call still in Incoming can be rejected.
            if (State != CallModelState.Incoming)
            {
                throw new InvalidOperationException($"Cannot reject a call in its current state '{State}'.");
            }

            Logger.Verbose("Handling request to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' by transitioning to ended and rejecting the call on the underlying connector", Id, connectorCallId, ChatId);

            // Terminated is entered with EndedLocal before the connector is told. The local state
            // is therefore settled even if RejectCall then fails, because DoReject only logs those
            // failures.
            stateMachine.Transition(CallModelState.Terminated, null, CallTerminationReason.EndedLocal);

            DoReject();
        }

        /// <inheritdoc />
        /// <summary>
        /// Renegotiates the call using the specified SDP offer.
        /// </summary>
        /// <param name="sdpOffer">The SDP offer.</param>
        public void RenegotiateCall(string sdpOffer)
        {
            AssertionHelper.NotNullOrEmpty(sdpOffer, nameof(sdpOffer));
            AssertNotDisposed(nameof(RenegotiateCall));

            // Renegotiation needs an established call. On success the state does not change, and a
            // caught failure ends the call.
            if (stateMachine.State != CallModelState.Active)
            {
                throw new InvalidOperationException($"Cannot renegotiate a call from the current state '{stateMachine.State}'.");
            }

            DoRenegotiateCall(sdpOffer);
        }

        /// <inheritdoc />
        /// <summary>
        /// Sends the specified SPD answer.
        /// </summary>
        /// <param name="sdpAnswer">The SDP answer.</param>
        public void SendAnswer(string sdpAnswer)
        {
            AssertionHelper.NotNullOrEmpty(sdpAnswer, nameof(sdpAnswer));
            AssertNotDisposed(nameof(SendAnswer));

            // Allowed in Incoming or Active. Initial, Outgoing and Terminated are rejected.
            if (stateMachine.State != CallModelState.Active && stateMachine.State != CallModelState.Incoming)
            {
                throw new InvalidOperationException($"Cannot send an answer in the current state: '{stateMachine.State}'");
            }

            DoSendAnswer(sdpAnswer);
        }

        /// <inheritdoc />
        /// <summary>
        /// Ends the call due to it being ended by the local participant.
        /// </summary>
        public void EndCall()
        {
            // Local hang-up. It goes through the same checks and connector call as the overload,
            // with EndedLocal as the reason.
            EndCall(CallTerminationReason.EndedLocal);
        }

        /// <inheritdoc />
        /// <summary>
        /// Ends the call with the specified termination reason.
        /// </summary>
        /// <param name="terminationReason">The termination reason.</param>
        /// <exception cref="InvalidOperationException">Cannot end a call from the current state '{stateMachine.State}'.</exception>
        public void EndCall(CallTerminationReason terminationReason)
        {
            AssertNotDisposed(nameof(EndCall));

            // Accepted from Incoming, Outgoing or Active. Disposed has already been turned away by
            // AssertNotDisposed.
            if (stateMachine.State == CallModelState.Terminated || stateMachine.State == CallModelState.Initial)
            {
                throw new InvalidOperationException($"Cannot end a call from the current state '{stateMachine.State}'.");
            }

            Logger.Verbose("Ending call with ID '{0}', connector call ID '{1}' and chat ID '{2}' with termination reason '{3}' by invoking the operation on the connector and transitioning this instance to the 'Terminated' state.", Id, connectorCallId, ChatId, terminationReason);

            // A synchronous connector call. NotSupportedException and InvalidOperationException
            // are logged and swallowed so the model still reaches Terminated below. Any other
            // exception type leaves this method before Terminate runs.
            try
            {
                connector.EndCall(connectorCallId, connectorChatId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to end call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to end call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }

            // Reached whether the connector call succeeded or failed with one of the two logged
            // exceptions. The reason given by the caller is passed along with the transition.
            Terminate(terminationReason);
        }

        /// <inheritdoc />
        /// <summary>
        /// Disposes of this instance.
        /// </summary>
        public void Dispose()
        {
            // A false result is read as already disposed, since Disposed has no outgoing
            // transitions, so a repeated Dispose returns without doing anything. From any other
            // state the move succeeds.
            if (!stateMachine.Transition(CallModelState.Disposed))
            {
                // Already disposed.
                return;
            }

            // Handlers are removed only after the state is Disposed. The connector is not asked to
            // end the call here.
            stateMachine.StateChanged -= OnStateChanged;
            connector.CallAnswerReceived -= OnCallAnswerReceived;
            connector.CallOfferReceived -= OnCallOfferReceived;
            connector.CallEnded -= OnCallEnded;
        }

        #endregion

        #region - Public overriding of object methods -

        /// <summary>
        /// Includes the connector call ID and current state so log lines can tie this model to
        /// connector activity.
        /// </summary>
        public override string ToString()
        {
            return $"[Call Model: ID:'{Id}', Connector Call ID:'{connectorCallId}', Chat ID:'{ChatId}', Current State:'{State}']";
        }

        #endregion

        #region - Support methods -

        /// <summary>
        /// Keeps the two negotiation failure reasons that have a matching termination reason and
        /// folds every other value into CallError. For example, DeclinedRemotely maps to
        /// DeclinedRemotely and RemoteUnavailable to RemoteUnavailable, while any other reason
        /// becomes CallError. Only DoStartCall uses this mapping; the other helpers report
        /// negotiation failures as CallError.
        /// </summary>
        private static CallTerminationReason GetCallTerminationReason(CallNegotiationFailureReason callNegotiationFailureReason)
        {
            switch (callNegotiationFailureReason)
            {
                case CallNegotiationFailureReason.RemoteUnavailable:
                    return CallTerminationReason.RemoteUnavailable;
                case CallNegotiationFailureReason.DeclinedRemotely:
                    return CallTerminationReason.DeclinedRemotely;
                default:
                    return CallTerminationReason.CallError;
            }
        }

        /// <summary>
        /// An async void method, so StartCall cannot await it and its result is reported only
        /// through state changes. Active is entered only once StartCallAsync completes without
        /// throwing. Each of the six caught exception types is logged and ends the call.
        /// </summary>
        private async void DoStartCall(string sdpOffer)
        {
            Logger.Verbose("Starting call with ID '{0}', connector call ID '{1}' and chat ID '{2}' by invoking the operation on the connector and transitioning this instance to the 'Active' state.", Id, connectorCallId, ChatId);

            try
            {
                await connector.StartCallAsync(connectorCallId, connectorChatId, sdpOffer);
                stateMachine.Transition(CallModelState.Active);
            }
            catch (CallNegotiationException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the call negotiation failed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                // A negotiation failure keeps its mapped reason; for example, a remote decline
                // terminates with DeclinedRemotely rather than CallError.
                Terminate(GetCallTerminationReason(ex.FailureReason));
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation was canceled. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (TimeoutException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation timed out. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the connector has been disposed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to start call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
        }

        /// <summary>
        /// Same shape as DoStartCall, but success leaves the state as it is. Every caught failure,
        /// a negotiation failure included, ends the call with CallError.
        /// </summary>
        private async void DoRenegotiateCall(string sdpOffer)
        {
            Logger.Verbose("Renegotiating call with ID '{0}', connector call ID '{1}' and chat ID '{2}' by invoking the operation on the connector.", Id, connectorCallId, ChatId);

            try
            {
                await connector.RenegotiateCallAsync(connectorCallId, connectorChatId, sdpOffer);
            }
            catch (CallNegotiationException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the call negotiation failed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation was canceled. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (TimeoutException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation timed out. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the connector has been disposed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to renegotiate call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
        }

        /// <summary>
        /// Sends through the connector without changing state on success. Any caught failure ends
        /// the call with CallError, whether the answer was sent from Incoming or from Active.
        /// </summary>
        private async void DoSendAnswer(string sdpAnswer)
        {
            Logger.Verbose("Sending answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' by invoking the operation on the connector.", Id, connectorCallId, ChatId);

            try
            {
                await connector.SendCallAnswerAsync(connectorCallId, connectorChatId, sdpAnswer);
            }
            catch (CallNegotiationException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the call negotiation failed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation was canceled. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (TimeoutException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation timed out. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the connector has been disposed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to send answer for call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
        }

        /// <summary>
        /// On success, moves Incoming to Active. Each of the six caught exception types is logged
        /// and ends the call with CallError. Accept has already logged the request, so nothing is
        /// logged before the connector call here.
        /// </summary>
        private async void DoAccept()
        {
            try
            {
                await connector.AcceptCallAsync(connectorCallId, connectorChatId);
                stateMachine.Transition(CallModelState.Active);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the connector has been disposed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (TimeoutException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation timed out. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation was cancelled. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported on the connector. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
            catch (CallNegotiationException ex)
            {
                Logger.Error("Failed to accept call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the call negotiation failed. See the exception for details.", ex, Id, connectorCallId, ChatId);
                Terminate(CallTerminationReason.CallError);
            }
        }

        /// <summary>
        /// Synchronous. By the time this runs, Reject has already moved the call to Terminated, so
        /// the caught exceptions are only logged and never change the state.
        /// </summary>
        private void DoReject()
        {
            try
            {
                connector.RejectCall(connectorCallId, connectorChatId);
            }
            catch (ObjectDisposedException ex)
            {
                Logger.Error("Failed to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the connector has been disposed. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
            catch (InvalidOperationException ex)
            {
                Logger.Error("Failed to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported in the current connector state. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
            catch (TimeoutException ex)
            {
                Logger.Error("Failed to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation timed out. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
            catch (OperationCanceledException ex)
            {
                Logger.Error("Failed to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation was cancelled. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
            catch (NotSupportedException ex)
            {
                Logger.Error("Failed to reject call with ID '{0}', connector call ID '{1}' and chat ID '{2}' as the operation is not supported on the connector. See the exception for details.", ex, Id, connectorCallId, ChatId);
            }
        }

        /// <summary>
        /// Public operations call this before their state-specific checks. A disposed instance
        /// therefore reports ObjectDisposedException rather than InvalidOperationException.
        /// </summary>
        private void AssertNotDisposed(string operationName)
        {
            AssertionHelper.NotNull(operationName, nameof(operationName));

            if (stateMachine.State == CallModelState.Disposed)
            {
                throw new ObjectDisposedException("CallModel", "Cannot perform operation '" + operationName + "' as this instance has been disposed.");
            }
        }

        /// <summary>
        /// Common end path for local hang-ups, remote ends and failed connector operations. The
        /// reason travels with the transition so subscribers can read it, and the bool result of
        /// Transition is not checked here.
        /// </summary>
        private void Terminate(CallTerminationReason reason)
        {
            Logger.Verbose("Terminating the call due to reason '{0}'.", reason);
            stateMachine.Transition(CallModelState.Terminated, null, reason);
        }

        #endregion

        #region - Event Listeners -

        /// <summary>
        /// Copies the previous state, new state and metadata into fresh args so that subscribers
        /// see this model as the sender rather than the state machine.
        /// </summary>
        private void OnStateChanged(object sender, StateChangedEventArgs<CallModelState> eventArgs)
        {
            // Re-raise on behalf of the state machine.
            EventUtilities.SafeRaise(this, ref CallStateChanged, new StateChangedEventArgs<CallModelState>(eventArgs.PreviousState, eventArgs.NewState, eventArgs.Metadata));
        }

        /// <summary>
        /// The connector raises offers with its own call IDs. The ordinal case-insensitive
        /// comparison passes on only those matching connectorCallId, and the re-raised args carry
        /// Id instead.
        /// </summary>
        private void OnCallOfferReceived(object sender, Collaboration.Connectors.CallOfferReceivedEventArgs callOfferReceivedEventArgs)
        {
            if (!callOfferReceivedEventArgs.CallId.Equals(connectorCallId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            EventUtilities.SafeRaise(this, ref CallOfferReceived, new CallOfferReceivedEventArgs(Id, callOfferReceivedEventArgs.Offer));
        }

        /// <summary>
        /// The parameter type carries its Collaboration.Connectors prefix because this namespace
        /// declares a type of the same name, and the unqualified name in the body resolves to that
        /// local type, which is keyed by the user-services Id.
        /// </summary>
        private void OnCallAnswerReceived(object sender, Collaboration.Connectors.CallAnswerReceivedEventArgs callAnswerReceivedEventArgs)
        {
            if (!callAnswerReceivedEventArgs.CallId.Equals(connectorCallId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            EventUtilities.SafeRaise(this, ref CallAnswerReceived, new CallAnswerReceivedEventArgs(Id, callAnswerReceivedEventArgs.Answer));
        }

        /// <summary>
        /// A remote end raises no event of its own. Subscribers see it as a CallStateChanged move
        /// to Terminated, with EndedRemote passed to the transition.
        /// </summary>
        private void OnCallEnded(object sender, Collaboration.Connectors.CallEndedEventArgs callEndedEventArgs)
        {
            if (!callEndedEventArgs.CallId.Equals(connectorCallId, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            Terminate(CallTerminationReason.EndedRemote);
        }

        #endregion
    }

    #endregion
}
