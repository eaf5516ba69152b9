/*
 * Acts as an audio media provider that does no media work of its own and instead relays SDP
 * between the platform and outside code. Incoming offers are raised through RemoteOfferReceived,
 * and the platform's answer request waits until SetLocalAnswer completes a shared
 * TaskCompletionSource. Outgoing calls likewise wait on SetInitialLocalOffer. Accepted remote
 * answers are raised through RemoteAnswerReceived and store the context that RenegotiateAsync
 * needs later. Media termination cancels both pending sources and clears the stored context and
 * renegotiation offer.
 */
namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.ExceptionServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.ComponentModel;
    using CaldaVex.Core.Common.Concurrency.Tap;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Common.Utilities;
    public sealed class RelayingMediaProvider : MediaProvider
    {
        /// <summary>
        /// Set only by SetAnswer when an answer with Ok status arrives, and cleared by
        /// BeginTerminateMedia; RenegotiateAsync refuses to run while it is null.
        /// </summary>
        private OfferAnswerContext currentOutgoingContext;
        private SdpOffer localRenegotiationOffer;
        /// <summary>
        /// Shared by GetAnswerAsync and SetLocalAnswer and created by whichever runs first.
        /// GetAnswerAsync resets it to null after consuming the result, so the next exchange starts
        /// with a fresh source.
        /// </summary>
        private TaskCompletionSource<SdpAnswer> localAnswerTaskCompletionSource;
        private TaskCompletionSource<SdpOffer> initialLocalOfferTaskCompletionSource;
        public RelayingMediaProvider()
        {
            this.IsMcuSupported = false;
            this.IsEscalationSupported = false;
            this.IsEarlyMediaPreferred = false;
        }
        public event EventHandler<SdpAnswerReceivedEventArgs> RemoteAnswerReceived;
        public event EventHandler<SdpOfferReceivedEventArgs> RemoteOfferReceived;
        public override IEnumerable<string> SupportedMediaTypes =>
            EnumerableUtilities.ToEnumerable("audio");
        /// <summary>
        /// Renegotiates on the dialog of the last accepted outgoing exchange, and throws
        /// InvalidOperationException when no Ok answer has been recorded since the last media
        /// termination.
        /// </summary>
        public Task RenegotiateAsync(SdpOffer newOffer)
        {
            AssertionHelper.NotNull(newOffer, "newOffer");
            if (this.currentOutgoingContext == null)
            {
                throw new InvalidOperationException(
                    "Cannot renegotiate an offer as there is no existing outgoing " +
                    "session to renegotiate");
            }
            // Stored before the renegotiation starts, because GetOfferAsync returns this field for
            // OutgoingRefer requests.
            this.localRenegotiationOffer = newOffer;
            return Task.Factory.FromAsync<CallDialogContext>(
                this.BeginSdpRenegotiation,
                this.EndSdpRenegotiation,
                this.currentOutgoingContext.CallDialogContext,
                null);
        }
        public void SetInitialLocalOffer(SdpOffer offer)
        {
            AssertionHelper.NotNull(offer, "offer");
            // Completes the source that the Outgoing branch of GetOfferAsync awaits, whether or
            // not it is already waiting; SetResult throws if the current source is already
            // completed, for example on a second call before the offer is consumed.
            SafeGetOrCreateTaskCompletionSource(
                ref this.initialLocalOfferTaskCompletionSource).SetResult(offer);
        }
        public void SetLocalAnswer(SdpAnswer answer)
        {
            AssertionHelper.NotNull(answer, "answer");
            // Completes the source that GetAnswerAsync awaits, either inside a RemoteOfferReceived
            // handler or later; a second call before GetAnswerAsync consumes the first answer
            // makes SetResult throw.
            SafeGetOrCreateTaskCompletionSource(
                ref this.localAnswerTaskCompletionSource).SetResult(answer);
        }
        protected override IAsyncResult BeginGetOffer(
            OfferAnswerContext offerAnswerContext,
            Collection<SdpContentDescription> lastLocalOutgoingSdps,
            AsyncCallback userCallback,
            object state)
        {
            // The platform's Begin/End pair is served by the task-based GetOfferAsync; the cast in
            // EndGetOffer relies on the returned IAsyncResult being that Task<SdpOffer>.
            return this.GetOfferAsync(offerAnswerContext).ToApm(userCallback, state);
        }
        protected override IAsyncResult BeginGetAnswer(
            OfferAnswerContext offerAnswerContext,
            SdpOffer offer,
            AsyncCallback userCallback,
            object state)
        {
            return this.GetAnswerAsync(offerAnswerContext, offer).ToApm(userCallback, state);
        }
        protected override SdpOffer EndGetOffer(IAsyncResult result)
        {
            AssertionHelper.NotNull(result, "result");
            // Blocks if the platform calls End before the task finishes, then rethrows a
            // cancellation or the original fault.
            return UnwrapTaskResult((Task<SdpOffer>)result);
        }
        protected override SdpAnswer EndGetAnswer(IAsyncResult result)
        {
            AssertionHelper.NotNull(result, "result");
            return UnwrapTaskResult((Task<SdpAnswer>)result);
        }
        protected override void SetAnswer(
            OfferAnswerContext context,
            SdpOffer originalOffer,
            SdpAnswer answer)
        {
            AssertionHelper.NotNull(answer, "answer");
            AssertionHelper.NotNull(context, "context");
            // Answers with any other status are ignored: no context is stored or replaced and no
            // event is raised.
            if (answer.Status != SdpAnswerStatus.Ok)
            {
                return;
            }
            this.currentOutgoingContext = context;
            EventUtilities.SafeRaise(
                this,
                ref this.RemoteAnswerReceived,
                new SdpAnswerReceivedEventArgs(answer, context.Reason));
        }
        protected override IAsyncResult BeginTerminateMedia(CallDialogContext callDialogContext, bool isTerminatingSignalingSession, AsyncCallback userCallback, object state)
        {
            // Get-or-create makes sure a source exists to cancel even when no exchange is pending.
            // TrySetCanceled leaves completed sources unchanged, and it ends a pending wait with a
            // cancellation that EndGetOffer or EndGetAnswer turn into TaskCanceledException.
            var answerTaskCompletionSource = SafeGetOrCreateTaskCompletionSource(
                ref this.localAnswerTaskCompletionSource);
            var initialOfferTaskCompletionSource = SafeGetOrCreateTaskCompletionSource(
                ref this.initialLocalOfferTaskCompletionSource);
            answerTaskCompletionSource.TrySetCanceled();
            initialOfferTaskCompletionSource.TrySetCanceled();
            this.localRenegotiationOffer = null;
            this.currentOutgoingContext = null;
            // Termination is reported as finished at once by handing back an already completed
            // task.
            return Task.FromResult<object>(null).ToApm(userCallback, state);
        }
        protected override void EndTerminateMedia(IAsyncResult result)
        {
            // no-op.
        }
        private static TaskCompletionSource<TResult> SafeGetOrCreateTaskCompletionSource<TResult>(
            ref TaskCompletionSource<TResult> field)
        {
            var newValue = new TaskCompletionSource<TResult>();
            // CompareExchange returns the previous value. If the field was null, it now holds
            // newValue and null comes back, so ?? yields newValue. If a source was already stored,
            // that one is returned and newValue is dropped, so a setter and a waiter racing to
            // create meet on one instance.
            return Interlocked.CompareExchange(ref field, newValue, null) ?? newValue;
        }
        /// <summary>
        /// Clears the field only while it still holds the given source, so a newer source installed
        /// in the meantime stays.
        /// </summary>
        private static void SafeUnsetTaskCompletionSource<TResult>(
            ref TaskCompletionSource<TResult> field,
            TaskCompletionSource<TResult> value)
        {
            Interlocked.CompareExchange(ref field, null, value);
        }
        private static T UnwrapTaskResult<T>(Task<T> task)
        {
            // Wait throws AggregateException for a faulted or canceled task; it is swallowed here
            // because the checks below read the task's state instead.
            if (!task.IsCompleted)
            {
                try
                {
                    task.Wait();
                }
                catch
                {
                    // no-op.
                }
            }
            if (task.IsCanceled)
            {
                throw new TaskCanceledException();
            }
            if (!task.IsFaulted)
            {
                return task.Result;
            }
            // Rethrows the first inner exception with its original stack trace instead of the
            // AggregateException wrapper.
            ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
            return task.Result;
        }
        private async Task<SdpAnswer> GetAnswerAsync(
            OfferAnswerContext context,
            SdpOffer offer)
        {
            AssertionHelper.NotNull(context, "context");
            AssertionHelper.NotNull(offer, "offer");
            // Only incoming offers and incoming refers are answered; any other reason throws, and
            // EndGetAnswer rethrows that.
            if (context.Reason != SdpOfferAnswerReason.IncomingOffer &&
                context.Reason != SdpOfferAnswerReason.IncomingRefer)
            {
                throw new InvalidOperationException(
                    "Cannot provide an SDP answer for a non-incoming call.");
            }
            // The source is fetched before the event is raised, so an answer set synchronously
            // inside a handler completes the same source awaited below.
            var currentLocalAnswerTaskCompletionSource = SafeGetOrCreateTaskCompletionSource(
                ref this.localAnswerTaskCompletionSource);

            EventUtilities.SafeRaise(
                this,
                ref this.RemoteOfferReceived,
                new SdpOfferReceivedEventArgs(offer, context.Reason));

            var result = await currentLocalAnswerTaskCompletionSource.Task;
            // Reset after use; otherwise a later offer would receive this already completed answer
            // immediately.
            SafeUnsetTaskCompletionSource(
                ref this.localAnswerTaskCompletionSource, currentLocalAnswerTaskCompletionSource);
            return result;
        }
        private async Task<SdpOffer> GetOfferAsync(OfferAnswerContext context)
        {
            AssertionHelper.NotNull(context, "context");
            if (!context.IsPrimarySession)
            {
                throw new InvalidOperationException(
                    "Cannot retrieve the offer from the provided context, as it is not from " +
                    "the primary session");
            }
            switch (context.Reason)
            {
                case SdpOfferAnswerReason.Outgoing:
                    var currentInitialLocalOfferTaskCompletionSource =
                        SafeGetOrCreateTaskCompletionSource(
                            ref this.initialLocalOfferTaskCompletionSource);
                    var result = await currentInitialLocalOfferTaskCompletionSource.Task;
                    SafeUnsetTaskCompletionSource(
                        ref this.initialLocalOfferTaskCompletionSource,
                        currentInitialLocalOfferTaskCompletionSource);
                    return result;
                // Returns the offer stored by RenegotiateAsync, or null when none is stored, such
                // as after media termination.
                case SdpOfferAnswerReason.OutgoingRefer:
                    return this.localRenegotiationOffer;
                default:
                    throw new InvalidOperationException(
                        "Cannot retrieve an offer from the provided context, as it represents " +
                        "an incoming offer.");
            }
        }
    }
}
