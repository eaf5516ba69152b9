/*
 * Joins the conference session of a UCMA conversation for an inbound multiparty chat and reports
 * the outcome through two channels. DoProcess subscribes to conversation state changes, hands the
 * state provider a pending join-result task, awaits JoinAsync, and then sets that task to Joined
 * or to a failure value chosen by the caught exception type. A failure also completes the
 * operation with the exception. The operation only completes with a result in
 * OnConversationStateChanged, when the conversation reaches Conferenced or InLobby. OnComplete
 * then removes the handler, so the subscription lasts only as long as the operation.
 */
namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    using System;
    using System.Threading.Tasks;

    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration;
    using CaldaVex.Core.Ucma.Wrappers.Signaling;

    using static CaldaVex.Core.Common.Logging.Logger;

    /// <summary>
    /// Represents an operation to join an inbound conference session on a multiparty UCMA conversation. Any events sent by
    /// the eventReceivalProvider will be checked for their state changes. If the state of the specified
    /// conversation transitions to <see cref="WrappedConversationState.Conferenced"/>, this operation will mark itself as
    /// complete.
    /// </summary>
    internal sealed class JoinInboundConferenceSessionAsyncOperation : AbstractAsyncOperation<InboundConferenceSessionJoinedStatus>
    {
        /// <summary>
        /// Supplies the conversation's state-change events. It is subscribed to in DoProcess and
        /// unsubscribed from in OnComplete.
        /// </summary>
        private readonly IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> eventReceivalProvider;
        private readonly IWrappedConversation conversation;
        /// <summary>
        /// Receives the join-result task before the join starts, so other code can await the
        /// outcome while it is still pending.
        /// </summary>
        private readonly IMultipartyConversationStateProvider multipartyConversationStateProvider;
        private readonly string multipartyConversationId;

        /// <summary>
        ///  Initializes a new instance of the <see cref="JoinInboundConferenceSessionAsyncOperation"/> class.
        /// </summary>
        /// <param name="eventReceivalProvider">
        /// The object to use to check for events raised by the specified
        /// <paramref name="conversation"/>.
        /// </param>
        /// <param name="conversation">The conversation to monitor for state changes.</param>
        /// <param name="multipartyConversationStateProvider">
        /// The multiparty conversation state provider to update with our join result.
        /// </param>
        /// <param name="multipartyConversationId">
        /// The ID of the local multiparty conversation in which we are joining the conversation.
        /// </param>
        public JoinInboundConferenceSessionAsyncOperation(
            IEventReceivalProvider<WrappedStateChangedEventArgs<WrappedConversationState>> eventReceivalProvider,
            IWrappedConversation conversation,
            IMultipartyConversationStateProvider multipartyConversationStateProvider,
            string multipartyConversationId)
        {
            // These are the same checks the factory makes, so constructing the operation directly
            // is held to the same preconditions.
            AssertionHelper.NotNull(eventReceivalProvider, nameof(eventReceivalProvider));
            AssertionHelper.NotNull(conversation, nameof(conversation));
            AssertionHelper.NotNull(multipartyConversationStateProvider, nameof(multipartyConversationStateProvider));
            AssertionHelper.NotNullOrEmpty(multipartyConversationId, nameof(multipartyConversationId));

            this.eventReceivalProvider = eventReceivalProvider;
            this.conversation = conversation;
            this.multipartyConversationStateProvider = multipartyConversationStateProvider;
            this.multipartyConversationId = multipartyConversationId;
        }

        /// <summary>
        /// Does the actual work of processing the request of this async operation. Subclasses can override
        /// this method to perform custom processing.
        /// </summary>
        protected override async void DoProcess()
        {
            Verbose(
                "Beginning processing of operation to join conference session on UCMA conversation '{0}' for inbound multiparty '{1}'.",
                this.conversation.Id,
                this.multipartyConversationId);

            // The handler is subscribed before the join begins, so a state change raised while
            // JoinAsync runs is not missed. This handler, not the await below, is what completes
            // the operation with a result.
            this.eventReceivalProvider.EventReceived += this.OnConversationStateChanged;

            // This task is separate from the operation's own result. The state provider sees a
            // join result even when the operation itself ends with an exception.
            var inboundConferenceSessionJoinTaskCompletionSource = new TaskCompletionSource<InboundConferenceSessionJoinResult>();

            try
            {
                // The task is published before awaiting the join and stays pending until one of
                // the branches below sets it. Anything awaiting it will wait for the whole join
                // attempt.
                this.multipartyConversationStateProvider
                    .InboundConferenceSessionJoinTask = inboundConferenceSessionJoinTaskCompletionSource.Task;

                // Only the exception types caught below set the join-result task to a failure
                // value.
                await this.conversation.ConferenceSession.JoinAsync(null);
                
                Verbose(
                    "Handling completion of operation to join conference session '{0}' on UCMA conversation '{1}' " +
                    "for inbound multiparty '{2}' by session join result as joined.",
                    this.conversation.ConferenceSession.ConferenceUri,
                    this.conversation.Id,
                    this.multipartyConversationId);

                // A successful join only reports Joined to the state provider and does not
                // complete the operation. Completion waits for the Conferenced or InLobby state
                // event.
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Joined);
            }
            catch (InvalidOperationException e)
            {
                Verbose(
                    "Handling failure to join conference session on UCMA conversation '{0}' for inbound multiparty " +
                    "'{1}' by declaring session join result as failed.",
                    this.conversation.Id,
                    this.multipartyConversationId);

                // In every catch branch the operation is completed with the exception first, and
                // only then is the join-result task set. Awaiters of the operation see the failure
                // no later than the state provider does.
                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Failed);
            }
            catch (WrappedOperationTimeoutException e)
            {
                Verbose(
                    "Handling timeout of operation to join conference session on UCMA conversation '{0}' for " +
                    "inbound multiparty '{1}' by declaring session join result as failed.",
                    this.conversation.Id,
                    this.multipartyConversationId);

                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Failed);
            }
            catch (WrappedConferenceFailureException e)
            {
                // The failure reason decides between the two failure results reported to the state
                // provider.
                var wrappedConferenceFailureReason = e.FailureReason;

                // Only UserDenied counts as a lobby rejection. A reason of UserDenied yields
                // RejectedFromLobby, and every other reason yields Failed.
                var inboundConferenceSessionJoinResult = wrappedConferenceFailureReason == WrappedCommandFailureReason.UserDenied
                    ? InboundConferenceSessionJoinResult.RejectedFromLobby
                    : InboundConferenceSessionJoinResult.Failed;

                Verbose(
                    "Handling failure of operation to join conference session on UCMA conversation '{0}' for " +
                    "inbound multiparty '{1}' with failure reason '{2}' by declaring session join as failed with " +
                    "result '{3}'.",
                    this.conversation.Id,
                    this.multipartyConversationId,
                    wrappedConferenceFailureReason,
                    inboundConferenceSessionJoinResult);

                // The operation still fails with the original exception, whichever join result is
                // chosen above.
                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(inboundConferenceSessionJoinResult);
            }
            catch (WrappedFailureRequestException e)
            {
                Verbose(
                    "Handling failure to join conference session on UCMA conversation '{0}' for inbound multiparty " +
                    "'{1}' by declaring session join result as failed.",
                    this.conversation.Id,
                    this.multipartyConversationId);

                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Failed);
            }
            catch (WrappedOperationFailureException e)
            {
                Verbose(
                    "Handling failure to join conference session on UCMA conversation '{0}' for inbound multiparty " +
                    "'{1}' by declaring session join result as failed.",
                    this.conversation.Id,
                    this.multipartyConversationId);

                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Failed);
            }
            catch (WrappedRealTimeException e)
            {
                // This clause follows the more specific wrapped exception clauses. The join-result
                // value is Failed, the same as for the other non-conference failures.
                Verbose(
                    "Handling failure to join conference session on UCMA conversation '{0}' for inbound multiparty " +
                    "'{1}' by declaring session join result as failed.",
                    this.conversation.Id,
                    this.multipartyConversationId);

                this.CompleteWithException(e);
                inboundConferenceSessionJoinTaskCompletionSource
                    .SetResult(InboundConferenceSessionJoinResult.Failed);
            }
        }

        /// <summary>
        /// Called when this operation has completed. This may have been either due to successful completion
        /// or due to the operation being cancelled or aborted.
        /// </summary>
        protected override void OnComplete()
        {
            // Unsubscribing here covers every way the operation can end, whether by result,
            // exception, cancellation or abort. Later state changes on the conversation then no
            // longer reach this handler.
            base.OnComplete();

            this.eventReceivalProvider.EventReceived -= this.OnConversationStateChanged;
        }

        /// <summary>
        /// Reacts to state changes of the monitored conversation. Only Conferenced and InLobby end
        /// the operation, and only those events can be marked as consumed.
        /// </summary>
        private void OnConversationStateChanged(object sender, ConsumableEventArgs<WrappedStateChangedEventArgs<WrappedConversationState>> consumableEventArgs)
        {
            WrappedStateChangedEventArgs<WrappedConversationState> wrappedEventArgs = consumableEventArgs.EventData;

            // The decision uses the new state only. PreviousState is read just for logging, so any
            // transition into Conferenced or InLobby counts.
            switch (wrappedEventArgs.State)
            {
                case WrappedConversationState.Conferenced:
                    Verbose(
                        "Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA " +
                        "conversation '{2}' for multiparty '{3}' by declaring inbound conference session join operation " +
                        "for conference session '{4}' as complete. The state change notification will be marked as consumed.",
                        wrappedEventArgs.PreviousState,
                        wrappedEventArgs.State,
                        this.conversation.Id,
                        this.multipartyConversationId,
                        this.conversation.ConferenceSession.ConferenceUri);

                    // A false return means the completion was not accepted, for example when the
                    // operation has already ended. The handler then leaves the event unconsumed so
                    // other receivers can still act on it.
                    if (!this.CompleteWithResult(InboundConferenceSessionJoinedStatus.Joined))
                    {
                        Verbose(
                            "Ignoring failure to declare inbound conference session join operation complete for " +
                            "conference session '{0}' for UCMA conversation '{1}' for multiparty '{2}'.",
                            this.conversation.ConferenceSession.ConferenceUri,
                            this.conversation.Id,
                            this.multipartyConversationId);
                        return;
                    }

                    // The event is marked consumed only after this operation has actually
                    // completed because of it.
                    consumableEventArgs.Consumed = true;
                    break;

                case WrappedConversationState.InLobby:
                    Verbose(
                        "Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA " +
                        "conversation '{2}' for multiparty '{3}' by declaring inbound conference session join operation " +
                        "for conference session '{4}' as complete with lobby status. The state change notification will be " +
                        "marked as consumed.",
                        wrappedEventArgs.PreviousState,
                        wrappedEventArgs.State,
                        this.conversation.Id,
                        this.multipartyConversationId,
                        this.conversation.ConferenceSession.ConferenceUri);

                    // Reaching the lobby ends the operation with InLobby rather than Joined, so
                    // callers can tell waiting for admission apart from full admission.
                    if (!this.CompleteWithResult(InboundConferenceSessionJoinedStatus.InLobby))
                    {
                        Verbose(
                            "Ignoring failure to declare inbound conference session join operation complete with " +
                            "lobby status for conference session '{0}' for UCMA conversation '{1}' for multiparty '{2}'.",
                            this.conversation.ConferenceSession.ConferenceUri,
                            this.conversation.Id,
                            this.multipartyConversationId);

                        return;
                    }

                    // As in the Conferenced branch, the event is consumed only after completion is
                    // accepted.
                    consumableEventArgs.Consumed = true;
                    break;

                // Other states leave the operation pending and the event unconsumed, so the
                // operation keeps waiting for Conferenced or InLobby.
                default:
                    Verbose(
                        "Handling notification of UCMA conversation state change from '{0}' to '{1}' for UCMA " +
                        "conversation '{2}' for multiparty conversation '{3}' by taking no action.",
                        wrappedEventArgs.PreviousState,
                        wrappedEventArgs.State,
                        this.conversation.Id,
                        this.multipartyConversationId);
                    break;
            }
        }
    }
}
