using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using System;
using System.Threading.Tasks;
using static CaldaVex.Core.Ucma.Conversations.RelayingAudioCall;

namespace CaldaVex.Core.Ucma.Conversations
{
    /// <summary>
    /// Relays one wrapped audio call to the connector layer, keeping its own lifecycle state
    /// machine beside the wrapped call's state so that connector events fire once and in a known
    /// order.
    /// </summary>
    internal sealed class RelayingAudioCall : IRelayingAudioCall
    {
        #region Static Fields and Constants

        /// <summary>
        /// One shared factory defines the allowed transitions; every instance starts in Idle and
        /// gets its own machine from it.
        /// </summary>
        private static readonly StateMachineFactory<RelayingAudioCallState> StateMachineFactory
            = new StateMachineFactory<RelayingAudioCallState>(RelayingAudioCallState.Idle);

        static RelayingAudioCall()
        {
            // Idle may go to Incoming (set by the constructor for inbound calls) or Starting
            // (outbound), so accepting and starting are mutually exclusive paths.
            StateMachineFactory
                .When(RelayingAudioCallState.Idle)
                .CanTransition(RelayingAudioCallState.Incoming)
                .CanTransition(RelayingAudioCallState.Starting)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            StateMachineFactory
                .When(RelayingAudioCallState.Incoming)
                .CanTransition(RelayingAudioCallState.Accepting)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            StateMachineFactory
                .When(RelayingAudioCallState.Accepting)
                .CanTransition(RelayingAudioCallState.Established)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            StateMachineFactory
                .When(RelayingAudioCallState.Starting)
                .CanTransition(RelayingAudioCallState.Established)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            StateMachineFactory
                .When(RelayingAudioCallState.Established)
                .CanTransition(RelayingAudioCallState.Renegotiating)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            StateMachineFactory
                .When(RelayingAudioCallState.Renegotiating)
                .CanTransition(RelayingAudioCallState.Established)
                .CanTransition(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);

            // Ended can only move to Disposed, so later Transition calls to Ended or Established
            // after the call ends return false and raise nothing.
            StateMachineFactory
                .When(RelayingAudioCallState.Ended)
                .CanTransition(RelayingAudioCallState.Disposed);
        }

        #endregion Static Fields and Constants
        #region Static Methods

        /// <summary>
        /// Only a local termination is told apart; every other reason maps to Other, which
        /// OnStateChanged reports as a remote termination.
        /// </summary>
        private static RelayingAudioCallStateChangedReason GetCallStateChangedReason(WrappedCallStateTransitionReason transitionReason)
        {
            switch (transitionReason)
            {
                case WrappedCallStateTransitionReason.TerminatedLocally:
                    return RelayingAudioCallStateChangedReason.EndedLocally;
                default:
                    return RelayingAudioCallStateChangedReason.Other;
            }
        }

        /// <summary>
        /// A null response or a missing code falls to Unknown. For example, BusyHere maps to
        /// RemoteEndpointUnavailable and BadRequest to OfferFormatNotSupported.
        /// </summary>
        private static CallNegotiationFailureReason GetFailureReason(WrappedSipResponseData sipResponseData)
        {
            switch (sipResponseData?.ResponseCode ?? WrappedSipErrorCode.Unknown)
            {
                case WrappedSipErrorCode.TemporarilyUnavailable:
                case WrappedSipErrorCode.BusyHere:
                case WrappedSipErrorCode.BusyEverywhere:
                    return CallNegotiationFailureReason.RemoteUnavailable;
                case WrappedSipErrorCode.Decline:
                    return CallNegotiationFailureReason.DeclinedRemotely;
                case WrappedSipErrorCode.NotAcceptable:
                case WrappedSipErrorCode.BadRequest:
                    return CallNegotiationFailureReason.MediaNegotiationFailed;
                default:
                    return CallNegotiationFailureReason.Unknown;
            }
        }

        #endregion Static Methods
        #region Instance Fields

        private readonly StateMachine<RelayingAudioCallState> stateMachine;
        private readonly IWrappedAudioCall wrappedAudioCall;

        #endregion Instance Fields
        #region Constructors

        public RelayingAudioCall(IWrappedAudioCall wrappedAudioCall, string callId)
        {
            AssertionHelper.NotNull(wrappedAudioCall, nameof(wrappedAudioCall));
            AssertionHelper.NotNull(callId, nameof(callId));
            this.wrappedAudioCall = wrappedAudioCall;

            Id = callId;
            this.stateMachine = StateMachineFactory.CreateStateMachine();

            // An inbound call arrives already in the Incoming state, so the machine moves there
            // before any handler is attached and no state-changed event is raised for it.
            if (this.wrappedAudioCall.State == WrappedCallState.Incoming)
            {
                stateMachine.Transition(RelayingAudioCallState.Incoming);
            }

            this.wrappedAudioCall.StateChanged += OnCallStateChanged;
            this.wrappedAudioCall.RemoteAnswerReceived += OnRemoteAnswerReceived;
            this.wrappedAudioCall.RemoteOfferReceived += OnRemoteOfferReceived;

            // This is subscribed last, so the Incoming transition above never reaches
            // OnStateChanged.
            stateMachine.StateChanged += OnStateChanged;
        }

        #endregion Constructors
        #region Events

        /// <inheritdoc />
        public event EventHandler<CallEndedEventArgs> CallEnded;
        /// <inheritdoc />
        public event EventHandler<CallAnswerReceivedEventArgs> CallAnswerReceived;
        /// <inheritdoc />
        public event EventHandler<CallOfferReceivedEventArgs> CallOfferReceived;
        /// <inheritdoc />
        public event EventHandler<WrappedCallStateChangedEventArgs> StateChanged;

        #endregion Events
        #region Properties

        /// <inheritdoc />
        public string Id { get; }

        /// <inheritdoc />
        public IWrappedConversation Conversation
            => wrappedAudioCall.Conversation;

        /// <inheritdoc />
        public string CallId
            => wrappedAudioCall.CallId;

        public IWrappedParticipantEndpoint RemoteEndpoint
            => wrappedAudioCall.RemoteEndpoint;

        /// <inheritdoc />
        public WrappedCallState State
            => wrappedAudioCall.State;

        #endregion Properties
        #region Methods

        /// <inheritdoc />
        public void Dispose()
        {
            // A failed transition means the call is already disposed, so a second Dispose does
            // nothing and the wrapped call is cleaned up only once.
            if (!stateMachine.Transition(RelayingAudioCallState.Disposed))
                return;

            UnregisterEventHandlers();
            // CleanUpCall is async void; Dispose returns before the wrapped call has finished
            // terminating.
            CleanUpCall();
        }

        /// <inheritdoc />
        public Task AcceptAsync()
        {
            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot accept call as it has been disposed.");
            }

            // Only Incoming can move to Accepting, so an outbound or already accepted call is
            // rejected here.
            if (!stateMachine.Transition(RelayingAudioCallState.Accepting))
            {
                throw new InvalidOperationException("Cannot accept call as it is not in a state that can be accepted.");
            }

            return DoAcceptAsync();
        }

        /// <inheritdoc />
        public void Decline()
        {
            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot decline call as it has been disposed.");
            }

            // This check runs before the transition, so the Verbose branch below is reached only
            // if the state changes between the two checks.
            if (stateMachine.State != RelayingAudioCallState.Incoming)
            {
                throw new InvalidOperationException("Cannot decline call as it is not in a valid state to decline.");
            }

            // Recording DeclinedLocally means OnStateChanged reports the end as
            // TerminatedRemotely, because only EndedLocally maps to a local end.
            if (!stateMachine.Transition(RelayingAudioCallState.Ended, metadata: RelayingAudioCallStateChangedReason.DeclinedLocally))
            {
                Logger.Verbose("Ignoring request to decline call with ID '{0}' as the call is in the '{1}' state", Id, stateMachine.State);
                return;
            }

            wrappedAudioCall.Decline();
        }

        /// <inheritdoc />
        public void Decline(int responseCode)
        {
            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot decline call as it has been disposed.");
            }

            if (stateMachine.State != RelayingAudioCallState.Incoming)
            {
                throw new InvalidOperationException("Cannot decline call as it is not in a valid state to decline.");
            }

            if (!stateMachine.Transition(RelayingAudioCallState.Ended, metadata: RelayingAudioCallStateChangedReason.DeclinedLocally))
            {
                Logger.Verbose("Ignoring request to decline call with ID '{0}' as the call is in the '{1}' state", Id, stateMachine.State);
                return;
            }

            wrappedAudioCall.Decline(responseCode);
        }

        /// <inheritdoc />
        public Task TerminateAsync()
        {
            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot terminate call as it has been disposed.");
            }

            // The result is ignored: the wrapped call is terminated even when the machine cannot
            // move to Ended. Ending from Starting or Accepting raises no CallEnded.
            stateMachine.Transition(RelayingAudioCallState.Ended, metadata: RelayingAudioCallStateChangedReason.EndedLocally);

            return wrappedAudioCall.TerminateAsync();
        }

        /// <inheritdoc />
        public Task StartAsync(string destinationUri, string offer)
        {
            AssertionHelper.NotNullOrEmpty(destinationUri, nameof(destinationUri));
            AssertionHelper.NotNullOrEmpty(offer, nameof(offer));

            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot start the call as it is disposed.");
            }

            if (!stateMachine.Transition(RelayingAudioCallState.Starting))
            {
                throw new InvalidOperationException("Cannot start the call as it is not in a valid state to start.");
            }

            // The offer must be set before establishing, as the wrapped call sends it with the
            // outgoing request.
            wrappedAudioCall.SetInitialOffer(offer);

            return DoEstablishCallAsync(destinationUri);
        }

        /// <inheritdoc />
        public Task StartAsync(string offer)
        {
            AssertionHelper.NotNullOrEmpty(offer, nameof(offer));

            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot start the call as it is disposed.");
            }

            if (!stateMachine.Transition(RelayingAudioCallState.Starting))
            {
                throw new InvalidOperationException("Cannot start the call as it is not in a valid state to start.");
            }

            wrappedAudioCall.SetInitialOffer(offer);

            // A null destination makes DoEstablishCallAsync use the parameterless EstablishAsync
            // overload.
            return DoEstablishCallAsync(null);
        }

        /// <inheritdoc />
        public Task SendAnswerAsync(string answer)
        {
            AssertionHelper.NotNull(answer, nameof(answer));

            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot send an answer as the call is disposed.");
            }

            // This does not check or change state; the answer is handed straight to the wrapped
            // call whatever stage the call is in.
            wrappedAudioCall.SetLocalAnswer(answer);

            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task RenegotiateAsync(string offer)
        {
            AssertionHelper.NotNull(offer, nameof(offer));

            if (stateMachine.State == RelayingAudioCallState.Disposed)
            {
                throw new ObjectDisposedException("Cannot begin renegotiation as the call is disposed.");
            }

            // Only Established can move to Renegotiating, so overlapping renegotiations are
            // rejected until the first returns to Established.
            if (!stateMachine.Transition(RelayingAudioCallState.Renegotiating))
            {
                throw new InvalidOperationException("Cannot begin renegotiation as the call is not in a valid state.");
            }

            return DoRenegotiateAsync(offer);
        }

        /// <inheritdoc />
        public void UnregisterEventHandlers()
        {
            wrappedAudioCall.StateChanged -= OnCallStateChanged;
            wrappedAudioCall.RemoteAnswerReceived -= OnRemoteAnswerReceived;
            wrappedAudioCall.RemoteOfferReceived -= OnRemoteOfferReceived;

            // This runs before CleanUpCall in Dispose, so the wrapped call's final Terminated
            // event no longer reaches the connector.
            stateMachine.StateChanged -= OnStateChanged;
        }

        /// <summary>
        /// Every failure moves the call to Ended and wraps the exception, so a failed renegotiation
        /// ends the relayed call rather than returning it to Established.
        /// </summary>
        private async Task DoRenegotiateAsync(string offer)
        {
            try
            {
                await wrappedAudioCall.RenegotiateAsync(offer);
                // After a success the machine returns to Established, which allows the next
                // renegotiation.
                stateMachine.Transition(RelayingAudioCallState.Established);
            }
            catch (InvalidOperationException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new InvalidOperationException("Could not renegotiate call as it is not in a state that can be renegotiated. See the inner exception for details.", exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                // The SIP response code decides the connector-level reason; see GetFailureReason.
                var failureReason = GetFailureReason(exception.SipResponseData);
                throw new CallNegotiationException("Could not renegotiate call as a response was received that failed the operation. See the inner exception for details.", exception, failureReason);
            }
            catch (WrappedOperationFailureException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not renegotiate the call as a failure occured while negotiating media. See the inner exception for details.", exception, CallNegotiationFailureReason.MediaNegotiationFailed);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new TimeoutException("Could not renegotiate the call as the operation timed out.", exception);
            }
            catch (WrappedRealTimeException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not renegotiate the call as the underlying operation failed. See the inner exception for details.", exception, CallNegotiationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Attempts to establish an already negotiated call with the given <paramref name="destinationUri"/> of the remote
        /// endpoint.
        /// </summary>
        /// <param name="destinationUri">The URI of the destination endpoint.</param>
        /// <returns>A <see cref="Task"/> that tracks the execution of the method.</returns>
        private async Task DoEstablishCallAsync(string destinationUri)
        {
            try
            {
                // An empty destination also selects the parameterless overload, which calls the
                // destination set on the wrapped call.
                if (string.IsNullOrEmpty(destinationUri))
                {
                    await wrappedAudioCall.EstablishAsync();
                    return;
                }

                // Established is reached through the wrapped call's StateChanged event, not here.
                await wrappedAudioCall.EstablishAsync(destinationUri);
            }
            catch (InvalidOperationException exception)
            {
                // A failure while Starting moves to Ended, and OnStateChanged raises no CallEnded
                // for it; the caller learns of it only from the rethrown exception.
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new InvalidOperationException("Could not start call as it is not in a state that can be started. See the inner exception for details.", exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                var failureReason = GetFailureReason(exception.SipResponseData);
                throw new CallNegotiationException("Could not start call as a response was received that failed the operation. See the inner exception for details.", exception, failureReason);
            }
            catch (WrappedOperationFailureException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not start the call as a failure occured while negotiating media. See the inner exception for details.", exception, CallNegotiationFailureReason.MediaNegotiationFailed);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new TimeoutException("Could not start the call as the operation timed out.", exception);
            }
            catch (WrappedRealTimeException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not start the call as the underlying operation failed. See the inner exception for details.", exception, CallNegotiationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Attempts to accept a negotiated call.
        /// </summary>
        /// <returns>A <see cref="Task"/> that tracks the execution of the method.</returns>
        private async Task DoAcceptAsync()
        {
            try
            {
                await wrappedAudioCall.AcceptAsync();
            }
            catch (InvalidOperationException exception)
            {
                // As with starting, a failure from Accepting ends the call silently; only the
                // rethrown exception reports it.
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new InvalidOperationException("Could not accept the call as it is not in a state that can " +
                    "be accepted. See the inner exception for details.", exception);
            }
            catch (WrappedOperationFailureException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not accept the call as a failure occured while negotiating media. See the inner exception for details.", exception, CallNegotiationFailureReason.MediaNegotiationFailed);
            }
            catch (WrappedOperationTimeoutException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new TimeoutException("Could not accept the call as the operation timed out.", exception);
            }
            catch (WrappedFailureResponseException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                var failureReason = GetFailureReason(exception.SipResponseData);
                throw new CallNegotiationException("Could not accept the call as the underlying operation failed. See the inner exception for details.", exception, failureReason);
            }
            catch (WrappedRealTimeException exception)
            {
                stateMachine.Transition(RelayingAudioCallState.Ended);
                throw new CallNegotiationException("Could not accept the call as the underlying operation failed. See the inner exception for details.", exception, CallNegotiationFailureReason.Unknown);
            }
        }

        /// <summary>
        /// Only Established and Terminated affect the relayed state; the event is forwarded to
        /// listeners in every case, after the relayed state has been updated.
        /// </summary>
        private void OnCallStateChanged(object sender, WrappedCallStateChangedEventArgs wrappedCallStateChangedEventArgs)
        {
            switch (wrappedCallStateChangedEventArgs.State)
            {
                case WrappedCallState.Established:
                    Logger.Verbose("Handling call state changed for call '{0}' from '{1}' to '{2}' with reason '{3}' by transitioning to established.",
                        Id, wrappedCallStateChangedEventArgs.PreviousState, wrappedCallStateChangedEventArgs.State, wrappedCallStateChangedEventArgs.TransitionReason);
                    // From Starting or Accepting this completes the call; from other states the
                    // transition is rejected.
                    stateMachine.Transition(RelayingAudioCallState.Established);
                    break;
                case WrappedCallState.Terminated:
                    Logger.Verbose("Handling call state changed for call '{0}' from '{1}' to '{2}' with reason '{3}' by transitioning to ended.",
                        Id, wrappedCallStateChangedEventArgs.PreviousState, wrappedCallStateChangedEventArgs.State, wrappedCallStateChangedEventArgs.TransitionReason);
                    var relayingReason = GetCallStateChangedReason(wrappedCallStateChangedEventArgs.TransitionReason);
                    // If the call is already Ended, for example after TerminateAsync, this is
                    // rejected and CallEnded is not raised a second time.
                    stateMachine.Transition(RelayingAudioCallState.Ended, metadata: relayingReason);
                    break;
                default:
                    Logger.Verbose("Ignoring call state changed for call '{0}' from '{1}' to '{2}' with reason '{3}' as it does not affect the overall state of the call.",
                        Id, wrappedCallStateChangedEventArgs.PreviousState, wrappedCallStateChangedEventArgs.State, wrappedCallStateChangedEventArgs.TransitionReason);
                    break;
            }

            EventUtilities.SafeRaise(this, ref StateChanged, wrappedCallStateChangedEventArgs);
        }

        private void OnRemoteOfferReceived(object sender, WrappedSdpOfferReceivedEventArgs wrappedSdpOfferReceivedEventArgs)
        {
            // Offers that arrive after the call has ended are logged and dropped rather than
            // passed to the connector.
            if (stateMachine.State == RelayingAudioCallState.Ended || stateMachine.State == RelayingAudioCallState.Disposed)
            {
                Logger.Warn("Ignoring incoming remote offer for call with ID '{0}' as the call is in the '{1}' state.",
                    Id, stateMachine.State);
                return;
            }

            Logger.Verbose("Handling incoming remote offer for call '{0}' by raising offer received event.", Id);
            var args = new CallOfferReceivedEventArgs(Id, wrappedSdpOfferReceivedEventArgs.Offer);
            EventUtilities.SafeRaise(this, ref CallOfferReceived, args);
        }

        private void OnRemoteAnswerReceived(object sender, WrappedSdpAnswerReceivedEventArgs wrappedSdpAnswerReceivedEventArgs)
        {
            // Late answers are dropped for the same reason as late offers.
            if (stateMachine.State == RelayingAudioCallState.Ended || stateMachine.State == RelayingAudioCallState.Disposed)
            {
                Logger.Warn("Ignoring incoming remote answer for call with ID '{0}' as the call is in the '{1}' state.",
                    Id, stateMachine.State);
                return;
            }

            Logger.Verbose("Handling incoming remote answer for call '{0}' by raising answer received event.", Id);
            var args = new CallAnswerReceivedEventArgs(Id, wrappedSdpAnswerReceivedEventArgs.Answer);
            EventUtilities.SafeRaise(this, ref CallAnswerReceived, args);
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<RelayingAudioCallState> e)
        {
            if (e.NewState != RelayingAudioCallState.Ended)
            {
                Logger.Verbose("Handling state changed for call '{0}' from '{1}' to '{2}' with metadata '{3}' by taking no action.",
                    Id, e.PreviousState, e.NewState, e.Metadata);
                return;
            }

            // A call that ends before it is established is reported through the exception from
            // StartAsync or AcceptAsync, so no ended event is raised for it.
            if (e.PreviousState == RelayingAudioCallState.Starting || e.PreviousState == RelayingAudioCallState.Accepting)
            {
                Logger.Verbose("Handling state changed for call '{0}' from '{1}' to '{2}' with metadata '{3}' by taking no action as the call had not yet started.",
                    Id, e.PreviousState, e.NewState, e.Metadata);
                return;
            }

            Logger.Verbose("Handling state changed for call '{0}' from '{1}' to '{2}' with metadata '{3}' by raising call ended event.",
                Id, e.PreviousState, e.NewState, e.Metadata);
            // Only the EndedLocally metadata counts as a local end; a local decline, missing
            // metadata or Other is reported as TerminatedRemotely.
            var reason = e.Metadata is RelayingAudioCallStateChangedReason
                        && (RelayingAudioCallStateChangedReason)e.Metadata == RelayingAudioCallStateChangedReason.EndedLocally
                         ? CallEndedReason.EndedLocally : CallEndedReason.EndedRemotely;

            EventUtilities.SafeRaise(this, ref CallEnded, new CallEndedEventArgs(Id, reason));
        }

        /// <summary>
        /// async void: exceptions from TerminateAsync are not seen by Dispose, and the Info log
        /// runs only after termination completes.
        /// </summary>
        private async void CleanUpCall()
        {
            // The wrapped call's handlers are removed before terminating, so its termination
            // events are not handled during cleanup.
            wrappedAudioCall.UnregisterEventHandlers();
            await wrappedAudioCall.TerminateAsync();

            Logger.Info("Cleaned up audio call with ID '{0}'.", Id);
        }

        #endregion Methods
    }
}
