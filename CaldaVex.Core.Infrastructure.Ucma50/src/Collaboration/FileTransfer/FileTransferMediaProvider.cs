namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Common.Concurrency.Tap;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.ComponentModel;

    /// <summary>
    /// File transfer media provider type.
    /// </summary>
    internal sealed class FileTransferMediaProvider : MediaProvider
    {
        /// <summary>
        /// The supported media types.
        /// </summary>
        private static readonly IEnumerable<string> StaticSupportedMediaTypes = "data".ToEnumerable();

        /// <summary>
        /// Collection of active file transfer flows keyed by their call ID.
        /// </summary>
        public IDictionary<string, FileTransferFlow> Flows { get; } = new Dictionary<string, FileTransferFlow>();

        /// <summary>
        /// Gets the supported media types.
        /// </summary>
        public override IEnumerable<string> SupportedMediaTypes => StaticSupportedMediaTypes;

        /// <summary>
        /// Process dynamic SDP renegotiations for the given call dialog context.
        /// </summary>
        /// <param name="callDialogContext">The call dialog context.</param>
        /// <returns>A task that completes when the task is executed.</returns>
        public async Task ProcessSdpRenegotiationAsync(CallDialogContext callDialogContext)
        {
            // The renegotiation is started through the APM base methods. OnRenegotiationComplete
            // serves as the End method, so some failures are logged instead of faulting the
            // returned task.
            AssertionHelper.NotNull(callDialogContext, "callDialogContext");
            await Task.Factory.FromAsync(
                this.BeginSdpRenegotiation,
                this.OnRenegotiationComplete,
                callDialogContext,
                null);
        }

        /// <summary>
        /// Starts the asynchronous operation of getting offer for the file transfer.
        /// </summary>
        /// <param name="offerAnswerContext">The context object backed by the signaling session.</param>
        /// <param name="lastLocalOutgoingSdps">The last SDPs sent from local to remote.</param>
        /// <param name="userCallback">The async callback provided by the user of media providers.</param>
        /// <param name="state">The object provided by the user of media providers to pass context through to the callback.</param>
        /// <returns>An async result.</returns>
        protected override IAsyncResult BeginGetOffer(OfferAnswerContext offerAnswerContext, System.Collections.ObjectModel.Collection<SdpContentDescription> lastLocalOutgoingSdps, AsyncCallback userCallback, object state)
        {
            AssertionHelper.NotNull(offerAnswerContext, "offerAnswerContext");

            // The Task is adapted to APM, and EndGetOffer casts the IAsyncResult straight back to
            // Task<SdpOffer>. This depends on ToApm returning that task itself.
            return this.GetOfferAsync(offerAnswerContext).ToApm(userCallback, state);
        }

        /// <summary>
        /// Starts the asynchronous operation of getting answer for the file transfer.
        /// </summary>
        /// <param name="offerAnswerContext">The context object backed by the signaling session.</param>
        /// <param name="offer">The SDP offer received from remote.</param>
        /// <param name="userCallback">The async callback provided by the user of media providers.</param>
        /// <param name="state">The object provided by the user of media providers to pass context through to the callback.</param>
        /// <returns>An async result.</returns>
        protected override IAsyncResult BeginGetAnswer(OfferAnswerContext offerAnswerContext, SdpOffer offer, AsyncCallback userCallback, object state)
        {
            AssertionHelper.NotNull(offerAnswerContext, "offerAnswerContext");
            AssertionHelper.NotNull(offer, "offer");

            return this.GetAnswerAsync(offerAnswerContext, offer).ToApm(userCallback, state);
        }

        /// <summary>
        /// Called by media providers when async operation for getting offer ends.
        /// </summary>
        /// <param name="result">An IAsyncResult that stores the state of asynchronous operation.</param>
        /// <returns>A media connectivity object.</returns>
        protected override SdpOffer EndGetOffer(IAsyncResult result)
        {
            // Result blocks until the task is done. A fault surfaces as AggregateException, not as
            // the original exception.
            return ((Task<SdpOffer>)result).Result;
        }

        /// <summary>
        /// Called by media providers when async operation for getting answer ends.
        /// </summary>
        /// <param name="result">An IAsyncResult that stores the state of asynchronous operation.</param>
        /// <returns>A media connectivity object.</returns>
        protected override SdpAnswer EndGetAnswer(IAsyncResult result)
        {
            // Every answer is reported as Accepted. Rejection is only expressed by faulting the
            // task.
            return new SdpAnswer(((Task<SdpContentDescription>)result).Result, SdpAnswerStatus.Accepted);
        }

        /// <summary>
        /// Called by media provider to tell failures when applied remote media.
        /// </summary>
        /// <param name="context">The offer answer context for the call.</param>
        /// <param name="originalOffer">The original local offer for the call.</param>
        /// <param name="answer">The answer received from the remote party for the call.</param>
        protected override void SetAnswer(OfferAnswerContext context, SdpOffer originalOffer, SdpAnswer answer)
        {
            AssertionHelper.NotNull(context, "context");
            AssertionHelper.NotNull(originalOffer, "originalOffer");
            AssertionHelper.NotNull(answer, "answer");

            FileTransferFlow flow;
            // Flows are keyed by the SIP call ID, so one flow serves all offer/answer exchanges
            // within that dialog.
            if (!this.Flows.TryGetValue(context.CallDialogContext.DialogContext.CallID, out flow))
            {
                throw new InvalidOperationException("Unable to set answer as corresponding flow does not exist for the call with ID " + context.CallDialogContext.DialogContext.CallID + "/");
            }

            flow.SetAnswer(context, originalOffer, answer);
        }

        /// <summary>
        /// Starts asynchronous operation for terminating the media.
        /// </summary>
        /// <param name="callDialogContext">The call dialog context.</param>
        /// <param name="isTerminatingSignalingSession">Indicates whether signaling session too should be terminated or not.</param>
        /// <param name="userCallback">The callback provided by the media provider users and called upon.</param>
        /// <param name="state">The object provided by the user of media providers to pass context through to the callback.</param>
        /// <returns>An async result.</returns>
        protected override IAsyncResult BeginTerminateMedia(CallDialogContext callDialogContext, bool isTerminatingSignalingSession, AsyncCallback userCallback, object state)
        {
            if (this.Flows.TryGetValue(callDialogContext.DialogContext.CallID, out var flow))
            {
                // The user state is not forwarded. The flow passes its agent as AsyncState
                // instead, which EndTerminateMedia depends on.
                return flow.BeginTerminate(userCallback);
            }

            // When there is no flow, a completed task is returned whose AsyncState is the caller's
            // state, not an agent. EndTerminateMedia treats such a task as having nothing to terminate.
            return Task.FromResult((object)null).ToApm(userCallback, state);
        }

        /// <summary>
        /// Completes asynchronous termination of media operation.
        /// </summary>
        /// <param name="result">An IAsyncResult that stores the state of asynchronous operation.</param>
        protected override void EndTerminateMedia(IAsyncResult result)
        {
            var mediaSessionAgent = result.AsyncState as MediaSessionAgent;
            if (mediaSessionAgent == null && result is Task)
            {
                // No flow existed for the call, so there was no media to terminate.
                return;
            }

            if (mediaSessionAgent == null)
            {
                throw new ArgumentException("Failed to terminate the media as the result state was not a media session agent.");
            }

            mediaSessionAgent.EndTerminate(result);
        }

        /// <summary>
        /// Argument and invalid-operation failures are logged and swallowed, so
        /// ProcessSdpRenegotiationAsync completes normally. Any other exception type still
        /// propagates.
        /// </summary>
        private void OnRenegotiationComplete(IAsyncResult result)
        {
            try
            {
                this.EndSdpRenegotiation(result);
            }
            catch (ArgumentNullException ane)
            {
                Logger.Error("Failed to complete the SDP renegotiation in the file transfer media provider'. See inner exception for details.", ane);
            }
            catch (ArgumentException ae)
            {
                Logger.Error("Failed to complete the SDP renegotiation in the file transfer media provider'. See inner exception for details.", ae);
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Error("Failed to complete the SDP renegotiation in the file transfer media provider'. See inner exception for details.", ioe);
            }
        }

        /// <summary>
        /// Checks if the FT flow has already been created for the call ID and if the flow is present calls
        /// the async method on the flow instance for getting the offer. Alternatively, it also creates an instance
        /// of FileTransferFlow if it hasn't already been created.
        /// </summary>
        /// <param name="context">The offer answer context object backed by the signaling session.</param>
        /// <returns>The task of operation.</returns>
        private Task<SdpOffer> GetOfferAsync(OfferAnswerContext context)
        {
            // The configuration event is raised before the flow is stored, so handlers see a flow
            // that the Flows lookup does not yet return. The dictionary is not synchronised, and
            // two concurrent first calls for one call ID would make Add throw on the duplicate
            // key.
            if (!this.Flows.TryGetValue(context.CallDialogContext.DialogContext.CallID, out var flow))
            {
                flow = new FileTransferFlow(context, this);
                this.RaiseFlowConfigurationRequestedHandler(context, new FlowConfigurationRequestedEventArgs(flow));
                Logger.Verbose("Adding a new file transfer flow as there were no flows for the given call ID '{0}' in the file transfer media provider.", context.CallDialogContext.DialogContext.CallID);
                this.Flows.Add(context.CallDialogContext.DialogContext.CallID, flow);
            }

            return flow.GetOfferAsync(context.GetMediaRelayToken());
        }

        /// <summary>
        /// Checks if the FT flow has already been created for the call ID and if the flow is present calls
        /// the async method on the flow instance for getting the answer. Alternatively, it also creates an instance
        /// of FileTransferFlow if it hasn't already been created.
        /// </summary>
        /// <param name="context">The offer answer context object backed by the signaling session.</param>
        /// <param name="offer">The SDP offer received from remote.</param>
        /// <returns>The task of operation.</returns>
        private Task<SdpContentDescription> GetAnswerAsync(OfferAnswerContext context, SdpOffer offer)
        {
            // This lookup-or-create step mirrors GetOfferAsync, so whichever of offer or answer
            // arrives first creates the flow for the call ID.
            if (!this.Flows.TryGetValue(context.CallDialogContext.DialogContext.CallID, out var flow))
            {
                flow = new FileTransferFlow(context, this);
                this.RaiseFlowConfigurationRequestedHandler(context, new FlowConfigurationRequestedEventArgs(flow));
                Logger.Verbose("Adding a new file transfer flow as there were no flows for the given call ID '{0}' in the file transfer media provider.", context.CallDialogContext.DialogContext.CallID);
                this.Flows.Add(context.CallDialogContext.DialogContext.CallID, flow);
            }

            return flow.GetAnswerAsync(context, offer);
        }
    }
}
