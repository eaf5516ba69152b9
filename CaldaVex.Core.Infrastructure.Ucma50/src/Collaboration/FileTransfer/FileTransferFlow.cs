namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    using System;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Common.Logging;
    using Common.Runtime;
    using Common.Utilities;
    using Microsoft.Rtc.Collaboration;
    using Microsoft.Rtc.Collaboration.ComponentModel;
    using Microsoft.Rtc.Internal.Collaboration;
    using Microsoft.Rtc.Internal.Collaboration.Media;
    using Microsoft.Rtc.Internal.Media;
    using Microsoft.Rtc.Signaling;

    /// <summary>
    /// Class NOT thread safe.
    /// </summary>
    internal sealed class FileTransferFlow : MediaFlow, IDisposable
    {
        /// <summary>
        /// The file transfer media provider that owns this instance.
        /// </summary>
        private readonly FileTransferMediaProvider fileTransferMediaProvider;

        /// <summary>
        /// The offer answer context for this file transfer flow.
        /// </summary>
        private readonly OfferAnswerContext offerAnswerContext;

        /// <summary>
        /// The offer answer result for this flow.
        /// </summary>
        private OfferAnswerResult provisionalOfferAnswer;

        /// <summary>
        /// The data RTP channel for the data stream.
        /// </summary>
        private RtpDataChannel dataChannel;

        /// <summary>
        /// The the media session agent for this call flow.
        /// </summary>
        private MediaSessionAgent mediaSessionAgent;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTransferFlow" /> class.
        /// </summary>
        /// <param name="offerAnswerContext">The offer answer context.</param>
        /// <param name="fileTransferMediaProvider">The file transfer media provider.</param>
        public FileTransferFlow(OfferAnswerContext offerAnswerContext, FileTransferMediaProvider fileTransferMediaProvider)
            : base(offerAnswerContext.CallDialogContext)
        {
            // The context is kept because the media session agent is created later, on the first
            // offer or answer, and reads its call ID, connection and locations from it.
            this.offerAnswerContext = offerAnswerContext;
            this.fileTransferMediaProvider = fileTransferMediaProvider;
        }

        /// <summary>
        /// Event is raised when the SDP negotiation has completed.
        /// </summary>
        public event EventHandler<EventArgs> NegotiationCompleted;

        /// <summary>
        /// Only the data channel is released here. The media session agent is ended through
        /// BeginTerminate, so a flow that is disposed without being terminated leaves the agent
        /// running.
        /// </summary>
        public void Dispose()
        {
            // The data channel exists only after an InstantiateMedia notification, so it stays
            // null when negotiation never got that far.
            this.dataChannel?.Dispose();
        }

        /// <summary>
        /// Sets the state of the flow as active after SDP negotiation has completed.
        /// </summary>
        public void SetActive()
        {
            this.TryUpdateFlowState(MediaFlowState.Active, out _);
        }

        public Stream GetDownloadStream()
        {
            // Receiver and sender are attached only once the media stack has instantiated the
            // "data" channel. Before that, or if instantiation bailed out early, this is null and
            // the call throws.
            var mediaReceiver = this.dataChannel?.ReceiveStream?.MediaReceiver;
            if (mediaReceiver == null)
            {
                throw new InvalidOperationException("Unable to acquire download stream from file transfer flow as the current state was invalid.");
            }

            return new FileTransferDownloadStream(mediaReceiver);
        }

        public async Task<Stream> GetUploadStreamAsync(int requestId)
        {
            // Each upload triggers a renegotiation first, and the sender is read only after that
            // completes. A channel that the renegotiation instantiates is therefore picked up by
            // this call.
            Logger.Verbose("Processing the SDP renegotiation for request with ID '{0}' on file transfer call with ID '{1}'.", requestId, this.Call.CallId);
            await this.fileTransferMediaProvider.ProcessSdpRenegotiationAsync(this.SignalingContext);

            // The sender is read from the data channel after the await. If instantiation did not
            // happen during the renegotiation, the call fails here instead of returning a stream
            // with no sender.
            var mediaSender = this.dataChannel?.SendStream?.MediaSender;
            if (mediaSender == null)
            {
                throw new InvalidOperationException("Unable to acquire upload stream from file transfer flow as the current state was invalid.");
            }

            return new FileTransferUploadStream(requestId, mediaSender);
        }

        /// <summary>
        /// Sets the SDP answer received from the remote party to the instance of the media session agent.
        /// </summary>
        /// <param name="context">The offer answer context provided by the MediaProvider framework.</param>
        /// <param name="originalOffer">The media provided by the local endpoint in its offer.</param>
        /// <param name="answer">The media received from the remote party as SDP answer.</param>
        public void SetAnswer(OfferAnswerContext context, SdpOffer originalOffer, SdpAnswer answer)
        {
            AssertionHelper.NotNull(context, "context");
            AssertionHelper.NotNull(originalOffer, "originalOffer");
            AssertionHelper.NotNull(answer, "answer");

            // A terminated flow refuses the answer. Any other state, including one where no agent
            // has been created yet, is passed to the agent.
            if (this.State == MediaFlowState.Terminated)
            {
                throw new InvalidOperationException($"Cannot set the answer on the media session agent for the file transfer call with ID {this.Call.CallId} as the flow was terminated.");
            }

            this.mediaSessionAgent.SetAnswer(context.CallDialogContext.DialogContext, answer.Status, answer.Answer);
        }

        /// <summary>
        /// Starts the teardown process for the file transfer flow. Asynchronous operation.
        /// </summary>
        /// <param name="callback">The callback invoked upon successful completion.</param>
        /// <returns>An async result</returns>
        public IAsyncResult BeginTerminate(AsyncCallback callback)
        {
            // Termination needs an agent. An agent exists only after GetOfferAsync or
            // GetAnswerAsync has run on this flow, so a flow that never negotiated cannot be
            // terminated this way.
            if (this.mediaSessionAgent == null)
            {
                throw new InvalidOperationException("Cannot terminate media in file transfer flow as no media session agent was set.");
            }

            // The agent is passed as the async state. FileTransferMediaProvider.EndTerminateMedia
            // reads it back from AsyncState to complete the operation, so this argument must stay
            // the agent.
            return this.mediaSessionAgent.BeginTerminate(callback, this.mediaSessionAgent);
        }

        /// <summary>
        /// Gets an SDP content description by coordinating with file transfer media session and instance of media session agent.
        /// This method is called by <see cref="FileTransferMediaProvider"/> in the context of OpenSdpOfferProcessing and 
        /// RenegotiationProcessing events.
        /// </summary>
        /// <param name="token">The media relay token used to authenticate with the media relay allocator.</param>
        /// <returns>The SDP content description received from the media session agent for this flow.</returns>
        internal async Task<SdpOffer> GetOfferAsync(MediaRelayToken token)
        {
            // The agent is created lazily by whichever of offer or answer runs first, and is
            // reused for every later renegotiation on the same flow.
            if (this.mediaSessionAgent == null)
            {
                Logger.Verbose("Creating the media session agent for a file transfer flow for call with ID '{0}'.", this.Call.CallId);
                this.CreateMediaSessionAgent();
            }

            // The relay token lets the agent gather relay candidates. No extra signaling headers
            // are added to the offer.
            return new SdpOffer(
                await Task.Factory.FromAsync<MediaRelayToken, ReadOnlyCollection<SdpContentDescription>>(this.mediaSessionAgent.BeginGetOffer, this.mediaSessionAgent.EndGetOffer, token, null),
                Enumerable.Empty<SignalingHeader>());
        }

        /// <summary>
        /// Gets an SDP content description by coordinating with file transfer media session and instance of media session agent.
        /// This method is called by <see cref="FileTransferMediaProvider"/> in the context of OpenSdpOfferProcessing and 
        /// RenegotiationProcessing events.
        /// </summary>
        /// <param name="context">The offer answer context to use.</param>
        /// <param name="offer">The SDP offer received from remote.</param>
        /// <returns>The SDP content description received from the media session agent for this flow.</returns>
        internal async Task<SdpContentDescription> GetAnswerAsync(OfferAnswerContext context, SdpOffer offer)
        {
            AssertionHelper.NotNull(context, "context");
            AssertionHelper.NotNull(offer, "offer");

            // An answer that was produced during an early dialog is finalised once the dialog is
            // confirmed. The offer is not parsed again; the stored provisional result is reused
            // and the answer is forced to final (true).
            if (!context.IsEarlyDialog && (this.mediaSessionAgent != null) && (this.mediaSessionAgent.State == MediaSessionState.Early))
            {
                return await Task.Factory.FromAsync(
                    (callback, state) => this.mediaSessionAgent.BeginGetAnswer(context.CallDialogContext.DialogContext, this.provisionalOfferAnswer, context.GetMediaRelayToken(), true, callback, state),
                    new Func<IAsyncResult, SdpContentDescription>(this.mediaSessionAgent.EndGetAnswer),
                    null);
            }

            if (this.mediaSessionAgent == null)
            {
                Logger.Verbose("Creating the media session agent for a file transfer flow for call with ID '{0}'.", this.Call.CallId);
                this.CreateMediaSessionAgent();
            }

            Logger.Verbose("Parsing the offer in the media session agent for a file transfer flow for call with ID '{0}'.", this.Call.CallId);
            // The parsed result is stored so that the confirmed-dialog branch above can reuse it
            // when the dialog leaves the early state.
            this.provisionalOfferAnswer = await Task<OfferAnswerResult>.Factory.FromAsync(
                this.mediaSessionAgent.BeginParseOffer,
                this.mediaSessionAgent.EndParseOffer,
                context.CallDialogContext.DialogContext,
                offer.Offers,
                null);

            // The answer is final only when the dialog is no longer early. Otherwise the agent
            // stays in its early state until the branch above finalises it.
            return await Task.Factory.FromAsync(
                (callback, state) => this.mediaSessionAgent.BeginGetAnswer(context.CallDialogContext.DialogContext, this.provisionalOfferAnswer, context.GetMediaRelayToken(), !context.IsEarlyDialog, callback, state),
                new Func<IAsyncResult, SdpContentDescription>(this.mediaSessionAgent.EndGetAnswer),
                null);
        }

        /// <summary>
        /// Sets up the instance of media session agent.
        /// </summary>
        private void CreateMediaSessionAgent()
        {
            // Media encryption is turned off for this session. The remote end is always treated as
            // external and non-federated, whatever the real topology.
            var settings = new MediaSessionSettings(MediaEncryptionPolicy.Disabled)
            {
                IsIncoming = offerAnswerContext.CallDialogContext.GetSignalingSession().IsIncoming,
                SipCallId = this.offerAnswerContext.CallDialogContext.DialogContext.CallID,
                LocalLocation = this.offerAnswerContext.GetLocalEndpointLocation(),
                RemoteLocation = RtpEndpointLocation.External,
                Federation = RtpEndpointFederation.None,
                DataPortRange = new MediaSessionSettings.MediaPortRange(10020, 65535),
                SessionIPAddress = this.offerAnswerContext.GetConnection().LocalEndpoint.Address,
                SupportedIPConfiguration = MediaIPConfiguration.DualStack,
                SsrcRangeStart = 1,
            };

            // Both work item queues are bound to this flow, and agent callbacks are delivered
            // through OnMediaSessionCallback.
            this.mediaSessionAgent = new MediaSessionAgent(settings, new WorkitemQueue(this), new WorkitemQueue(this), this.OnMediaSessionCallback);

            // Only one media line, labelled "data", is offered or accepted. The InstantiateMedia
            // handling below matches this label with an ordinal comparison, so the two strings
            // must agree.
            this.mediaSessionAgent.AvailableMediaForNegotiation = new System.Collections.Generic.List<MediaChannelDescriptor>
            {
                new MediaChannelDescriptor("data", "data", new DataMediaFormatSet()) 
            };
        }

        /// <summary>
        /// Callback method passed to the constructor of the instance of MediaSessionAgent for handling
        /// the callback notification by MediaSessionAgent.
        /// </summary>
        /// <param name="callbackArgs">The arguments specifying the type of notification.</param>
        private async void OnMediaSessionCallback(MediaSessionCallbackArgs callbackArgs)
        {
            // This handler is async void. An exception thrown after an await, such as a failed
            // renegotiation, is not returned to the agent.
            switch (callbackArgs.Notification)
            {
                case MediaSessionNotificationType.InstantiateMedia:
                    // Only the channel labelled "data" is instantiated. Any other labels in the
                    // map are left without a channel.
                    foreach (var mediaLabelChannelPair in callbackArgs.RtpChannelMap)
                    {
                        if (string.Equals(mediaLabelChannelPair.Label, "data", StringComparison.Ordinal))
                        {
                            // The media stack manager and its members are internal, so they are
                            // reached by reflection. Each lookup is checked, and a failure is
                            // logged and stops instantiation, which leaves the data channel unset.
                            var mediaStackType = Assembly.GetAssembly(typeof(CollaborationPlatform)).GetType("Microsoft.Rtc.Collaboration.AudioVideo.MediaStackManager");
                            var mediaStackInitializeMethod = mediaStackType.GetMethod(
                                "Initialize",
                                BindingFlags.NonPublic | BindingFlags.Static,
                                null,
                                new[] { typeof(string) },
                                null);
                            if (mediaStackInitializeMethod == null)
                            {
                                Logger.Error("Could not establish the media for file transfer call with ID '{0}' as the MediaStackManager could not be initialized.", this.Call.CallId);
                                return;
                            }

                            // The media stack is initialised before a conference is created, and
                            // the conference is needed to build the RTP data channel.
                            mediaStackInitializeMethod.Invoke(null, new object[] { "FileTransferSample" });

                            var conferenceCreateMethod = mediaStackType.GetMethod(
                                "CreateConference",
                                BindingFlags.NonPublic | BindingFlags.Static,
                                null,
                                Array.Empty<Type>(),
                                null);
                            if (conferenceCreateMethod == null)
                            {
                                Logger.Error("Could not establish the media for file transfer call with ID '{0}' as the RTP Conference could not created.", this.Call.CallId);
                                return;
                            }

                            // The returned object wraps the RtpConference, which is exposed
                            // through a non-public instance property.
                            var rtpConferenceWrapper = conferenceCreateMethod.Invoke(null, Array.Empty<object>());
                            var conferenceProperty = rtpConferenceWrapper.GetType().GetProperty("Conference", BindingFlags.NonPublic | BindingFlags.Instance);
                            if (conferenceProperty == null)
                            {
                                Logger.Error("Could not establish the media for file transfer call with ID '{0}' as the RTP Conference could not be found.", this.Call.CallId);
                                return;
                            }

                            var rtpConference = (RtpConference)conferenceProperty.GetGetMethod(true).Invoke(rtpConferenceWrapper, Array.Empty<object>());
                            this.dataChannel = new RtpDataChannel(rtpConference, RtpSubModality.FileTransfer);
                            // Assigning the channel back into the map is how the agent learns
                            // which RTP channel carries the "data" media line.
                            mediaLabelChannelPair.Channel = this.dataChannel;
                            // Both directions buffer in bytes. 15360 bytes is 15 KiB (15 × 1024).
                            this.dataChannel.ReceiveStream.MediaReceiver = new RtpMediaReceiver(this.dataChannel.Conference, RtpMediaType.FileTransfer)
                            {
                                BufferThresholdMode = RtpMediaBufferThresholdMode.Bytes,
                                BufferThreshold = 15360,
                            };

                            // The receiver is activated before the sender is created, so incoming
                            // data can be buffered as soon as the channel is bound.
                            this.dataChannel.ReceiveStream.MediaReceiver.Activate();
                            Logger.Info("Activated the media receiver for a file transfer flow for a call with ID '{0}'.", this.Call.CallId);

                            this.dataChannel.SendStream.MediaSender = new RtpMediaSender(this.dataChannel.Conference, RtpMediaType.FileTransfer)
                            {
                                BufferThresholdMode = RtpMediaBufferThresholdMode.Bytes,
                                BufferThreshold = 15360,
                            };

                            this.dataChannel.SendStream.MediaSender.Activate();
                            Logger.Info("Activated the media sender for a file transfer flow for call with ID '{0}'.", this.Call.CallId);
                        }
                    }

                    break;
                case MediaSessionNotificationType.NegotiationComplete:
                    Logger.Verbose("Activating the file transfer flow for a call with ID '{0}' as the media session negotiation has been completed.", this.Call.CallId);
                    this.SetActive();
                    break;
                case MediaSessionNotificationType.RenegotiationRequired:
                    Logger.Verbose("Processing SDP renegotiation for the file transfer flow for a call with ID '{0}' as the media session renegotiation is required.", this.Call.CallId);
                    // Subscribers are notified only after the renegotiation task completes. If it
                    // throws, the event is not raised.
                    await this.fileTransferMediaProvider.ProcessSdpRenegotiationAsync(this.SignalingContext);
                    EventUtilities.SafeRaise(this, ref this.NegotiationCompleted, new EventArgs());
                    break;
                default:
                    break;
            }
        }
    }
}
