using System;
using System.Collections.Generic;
using System.Linq;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.FrontEnd.UserServices.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls;
using CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation;
using CollaborationChatType = CaldaVex.Core.Collaboration.Model.ChatType;
using CallTerminationReason = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls.CallTerminationReason;
using ModelCallTerminationReason = CaldaVex.Core.FrontEnd.UserServices.Model.Calls.CallTerminationReason;
using UserServicesCallState = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Calls.CallState;
using UserServicesChatType = CaldaVex.Core.FrontEnd.UserServices.Protocol.Model.Conversation.ChatType;
using DeltaChangedEventArgs = CaldaVex.Core.FrontEnd.UserServices.Delta.DeltaChangedEventArgs<object>;

namespace CaldaVex.Core.FrontEnd.UserServices.Delta.Calls
{
    /// <summary>
    /// Calculates, provides and manages call deltas.
    /// </summary>
    /// 
    /// <threadsafety static="true" instance="true"/>
    internal sealed class CallDelta : ICallDelta
    {
        /// <summary>
        /// All call update types.
        /// </summary>
        private static readonly IEnumerable<CallUpdateType> AllCallUpdateTypes = EnumerableUtilities
            .CreateEnumerable(
                CallUpdateType.CallStateUpdate,
                CallUpdateType.CallOfferUpdate,
                CallUpdateType.CallAnswerUpdate
            );

        /// <summary>
        /// The underlying call model.
        /// </summary>
        private readonly ICallModel callModel;

        /// <summary>
        /// Call update types that were put forward in client/service sync but haven't been transmitted yet.
        /// </summary>
        private readonly ISet<CallUpdateType> nonFlushedUpdateTypes;

        /// <summary>
        /// Guards the pending update types and the related delta state.
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// The mechanisms that have been flushed so far. Takes the value of 
        /// <see cref="FlushMechanism.Push"/> if the last delta flush was successful.
        /// </summary>
        private FlushMechanism mechanismsAlreadyFlushed;

        /// <summary>
        /// The call termination reason.
        /// </summary>
        private CallTerminationReason? terminationReason;

        /// <summary>
        /// The last received SDP offer.
        /// </summary>
        private string lastReceivedSdpOffer;

        /// <summary>
        /// The last received SDP answer.
        /// </summary>
        private string lastReceivedSdpAnswer;


        /// <summary>
        /// Constructs a call delta.
        /// </summary>
        /// <param name="callModel">The underlying call model.</param>
        public CallDelta(ICallModel callModel)
        {
            // Assertions
            AssertionHelper.NotNull(callModel, "callModel");

            // Establish state
            this.nonFlushedUpdateTypes = new HashSet<CallUpdateType>();
            // Starting at Push means a fresh delta is treated as fully flushed until a model event
            // or a revert marks something pending.
            this.mechanismsAlreadyFlushed = FlushMechanism.Push;
            this.terminationReason = null;
            this.lastReceivedSdpOffer = null;
            this.lastReceivedSdpAnswer = null;

            // Setup underlying model, and wire in event handlers
            this.callModel = callModel;
            // Handlers are attached only after every field is set, so an event raised by the model
            // can never see a half-built delta.
            this.callModel.CallStateChanged += HandleCallModelStateChanged;
            this.callModel.CallOfferReceived += HandleOfferReceived;
            this.callModel.CallAnswerReceived += HandleAnswerReceived;
        }


        /// <inheritdoc />
        public event EventHandler<DeltaChangedEventArgs> DeltaChanged;


        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose only detaches the three handlers; the model itself is owned elsewhere and
            // stays alive.
            this.callModel.CallStateChanged -= HandleCallModelStateChanged;
            this.callModel.CallOfferReceived -= HandleOfferReceived;
            this.callModel.CallAnswerReceived -= HandleAnswerReceived;
        }

        /// <inheritdoc />
        public IEnumerable<AbstractCallUpdate> FlushPersistentUpdates()
        {
            lock (this.syncRoot)
            {
                // The state getter and setter hand over control of mechanismsAlreadyFlushed, so the
                // shared helper decides whether this flush happens at all.
                var result = DeltaUtilities.FlushDeltaProperty(
                    FlushMechanism.Persistent,
                    () =>
                    {
                        // ToList builds every update before the set is cleared; a lazy query would run
                        // against the already empty set and yield nothing.
                        var updates = nonFlushedUpdateTypes
                            .Select(CreateSendableCallUpdate)
                            .ToList();
                        // Clearing inside the callback means only a flush the helper actually performs
                        // drops the pending types.
                        this.nonFlushedUpdateTypes.Clear();
                        return updates;
                    },
                    this.mechanismsAlreadyFlushed,
                    (FlushMechanism newState) => { this.mechanismsAlreadyFlushed = newState; },
                    "Call persistent update types '" + string.Join(",", AllCallUpdateTypes) + "'"
                );
                // A null result, for example when nothing is pending, becomes an empty sequence so
                // callers never have to check for null.
                return result ?? Enumerable.Empty<AbstractCallUpdate>();
            }
        }

        /// <inheritdoc />
        public void Revert(IEnumerable<AbstractCallUpdate> updates)
        {
            // Entries of unknown update types are skipped; only the three known types put work
            // back into the pending set.
            AssertionHelper.NotNull(updates, "updates");

            // ToList lets the sequence be enumerated more than once without re-running a lazy
            // source.
            var callStateUpdates = updates.OfType<CallStateUpdate>().ToList();
            var offerUpdates = updates.OfType<CallOfferUpdate>().ToList();
            var answerUpdates = updates.OfType<CallAnswerUpdate>().ToList();
            lock (this.syncRoot)
            {
                if (callStateUpdates.Any())
                {
                    // Resetting to Push makes the next persistent flush send these types again.
                    this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                    this.nonFlushedUpdateTypes.Add(CallUpdateType.CallStateUpdate);
                    // Only the first state update's reason is restored; any later ones in the same
                    // batch are ignored.
                    this.terminationReason = callStateUpdates.First().UpdateReason;
                }

                // The offer text is not restored, so the resend carries whatever lastReceivedSdpOffer
                // holds now, which may be a newer offer.
                if (offerUpdates.Any())
                {
                    this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                    this.nonFlushedUpdateTypes.Add(CallUpdateType.CallOfferUpdate);
                }

                // As with offers, the resend uses the current lastReceivedSdpAnswer rather than the
                // reverted value.
                if (answerUpdates.Any())
                {
                    this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                    this.nonFlushedUpdateTypes.Add(CallUpdateType.CallAnswerUpdate);
                }
            }
            
            // Notify of delta change.
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs(this.callModel.Id, null));
        }


        /// <summary>
        /// Gets the model call termination reason for the given call model reason.
        /// </summary>
        /// <param name="callTerminationReason">The call model termination reason.</param>
        /// <returns>The protocol model call termination reason (if any).</returns>
        private static CallTerminationReason? GetCallTerminationReason(
            ModelCallTerminationReason? callTerminationReason)
        {
            // No metadata, for example on a non-terminal state change, produces a null reason
            // instead of an error.
            if (!callTerminationReason.HasValue)
            {
                return null;
            }

            // ReSharper disable once PossibleInvalidOperationException
            switch (callTerminationReason.Value)
            {
                case ModelCallTerminationReason.CallError:
                    return CallTerminationReason.CallError;

                case ModelCallTerminationReason.EndedLocal:
                    return CallTerminationReason.EndedLocal;

                case ModelCallTerminationReason.EndedRemote:
                    return CallTerminationReason.EndedRemote;

                case ModelCallTerminationReason.RemoteUnavailable:
                    return CallTerminationReason.RemoteUnavailable;

                case ModelCallTerminationReason.DeclinedRemotely:
                    return CallTerminationReason.DeclinedRemotely;

                case ModelCallTerminationReason.LocalMediaFailure:
                    return CallTerminationReason.LocalMediaFailure;
            }

            // Any model reason without a case here throws, so a new reason needs both a protocol
            // value and a case.
            throw new ArgumentException(
                String.Format(
                    "Cannot get call termination reason for unknown reason '{0}'",
                    callTerminationReason
                )
            );
        }

        /// <summary>
        /// Gets the user services call state for the given call model state.
        /// </summary>
        /// <param name="callModelState">The call model state..</param>
        /// <returns>The user services call state.</returns>
        private static UserServicesCallState GetCallState(CallModelState callModelState)
        {
            switch (callModelState)
            {
                case CallModelState.Initial:
                    return UserServicesCallState.Initial;

                case CallModelState.Active:
                    return UserServicesCallState.Active;

                case CallModelState.Incoming:
                    return UserServicesCallState.Incoming;

                case CallModelState.Outgoing:
                    return UserServicesCallState.Outgoing;

                // Disposed is reported to clients as Terminated, because the protocol has no
                // disposed state.
                case CallModelState.Terminated:
                case CallModelState.Disposed:
                    return UserServicesCallState.Terminated;
            }

            // A new model state without a case here makes state-update creation throw during a
            // flush.
            throw new ArgumentException(
                String.Format(
                    "Cannot get the call state for unknown call model state '${0}'",
                    callModelState
                )
            );
        }

        /// <summary>
        /// Gets the user services chat type from the given collaboration chat type.
        /// </summary>
        /// <param name="collaborationChatType">The collaboration chat type.</param>
        /// <returns>The user services chat type.</returns>
        private static UserServicesChatType GetChatType(CollaborationChatType collaborationChatType)
        {
            // Unlike the other mappings, an unknown chat type does not throw; it falls through to
            // Private below.
            switch (collaborationChatType)
            {
                case CollaborationChatType.Private:
                    return UserServicesChatType.Private;

                case CollaborationChatType.Group:
                    return UserServicesChatType.Group;

                case CollaborationChatType.Multiparty:
                    return UserServicesChatType.Multiparty;
            }

            // Should never reach here
            return UserServicesChatType.Private;
        }

        /// <summary>
        /// Handles the event of the call changing state.
        /// </summary>
        /// <param name="sender">The sender of the event (not used).</param>
        /// <param name="eventArgs">Additional event arguments.</param>
        private void HandleCallModelStateChanged(object sender, StateChangedEventArgs<CallModelState> eventArgs)
        {
            // Disposal queues no update, which leaves Terminated as the last state a client
            // receives.
            if (eventArgs.NewState == CallModelState.Disposed)
            {
                return;
            }

            // The "as" cast turns metadata of any other type into null, which results in no
            // termination reason.
            var reason = GetCallTerminationReason(eventArgs.Metadata as ModelCallTerminationReason?);
            // These three assignments must come before the raise so that listeners see the pending
            // state.
            lock (this.syncRoot)
            {
                this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                this.nonFlushedUpdateTypes.Add(CallUpdateType.CallStateUpdate);
                this.terminationReason = reason;
            }
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs(this.callModel.Id, null));
        }

        /// <summary>
        /// Handles the event of the call offer being received.
        /// </summary>
        /// <param name="sender">The sender of the event (not used).</param>
        /// <param name="eventArgs">Additional event arguments.</param>
        private void HandleOfferReceived(object sender, CallOfferReceivedEventArgs eventArgs)
        {
            // Later offers overwrite earlier ones; the set keeps one entry per type, so only the
            // newest offer is sent.
            lock (this.syncRoot)
            {
                this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                this.nonFlushedUpdateTypes.Add(CallUpdateType.CallOfferUpdate);
                this.lastReceivedSdpOffer = eventArgs.Offer;
            }
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs(this.callModel.Id, null));
        }

        /// <summary>
        /// Handles the event of the call answer being received.
        /// </summary>
        /// <param name="sender">The sender of the event (not used).</param>
        /// <param name="eventArgs">Additional event arguments.</param>
        private void HandleAnswerReceived(object sender, CallAnswerReceivedEventArgs eventArgs)
        {
            // As with offers, only the latest answer is kept and sent.
            lock (this.syncRoot)
            {
                this.mechanismsAlreadyFlushed = FlushMechanism.Push;
                this.nonFlushedUpdateTypes.Add(CallUpdateType.CallAnswerUpdate);
                this.lastReceivedSdpAnswer = eventArgs.Answer;
            }
            EventUtilities.SafeRaise(this, ref this.DeltaChanged, new DeltaChangedEventArgs(this.callModel.Id, null));
        }

        /// <summary>
        /// Creates a sendable call update for the given call update type.
        /// </summary>
        /// <param name="type">The call update type.</param>
        /// <returns>The sendable call update.</returns>
        private AbstractCallUpdate CreateSendableCallUpdate(CallUpdateType type)
        {
            // The model is read at flush time, so the update reflects the current state rather
            // than the state at the moment of the event.
            var chatType = this.callModel.ChatType;
            switch (type)
            {
                case CallUpdateType.CallStateUpdate:
                    return new CallStateUpdate(
                        this.callModel.Id,
                        this.callModel.ChatId,
                        GetChatType(chatType),
                        GetCallState(this.callModel.State),
                        this.terminationReason
                        );

                case CallUpdateType.CallAnswerUpdate:
                    return new CallAnswerUpdate(this.callModel.Id, this.lastReceivedSdpAnswer);

                case CallUpdateType.CallOfferUpdate:
                    return new CallOfferUpdate(this.callModel.Id, this.lastReceivedSdpOffer);
            }

            throw new ArgumentException(
                String.Format("Cannot create sendable update for unknown update type '{0}'.", type), "type");
        }
    }
}
