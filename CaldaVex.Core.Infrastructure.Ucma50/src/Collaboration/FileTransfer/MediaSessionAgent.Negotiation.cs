using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Logging;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Internal.Collaboration.Media;
using Microsoft.Rtc.Internal.Media;
using Microsoft.Rtc.Signaling;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// The offer/answer half of the media session agent: it describes the media lines it can negotiate as SDP,
    /// parses and answers a peer's offer, takes the peer's answer, has the flow instantiate the negotiated channels
    /// and disposes of them when the session ends.
    /// </summary>
    internal sealed partial class MediaSessionAgent
    {
        private partial class CancelEarlyDialogWorkitem
        {
            private readonly MediaSessionAgent m_mediaSessionAgent;
            private readonly object m_dialogId;
        }

        /// <summary>
        /// Hands a notification to the owner of the agent on the callback queue.
        /// </summary>
        private sealed class CallbackWorkitem : IWorkitem
        {
            private readonly MediaSessionCallbackType m_callback;
            private readonly MediaSessionCallbackArgs m_callbackArgs;

            public CallbackWorkitem(MediaSessionCallbackType callback, MediaSessionCallbackArgs callbackArgs)
            {
                m_callback = callback;
                m_callbackArgs = callbackArgs;
            }

            void IWorkitem.Process()
            {
                m_callback(m_callbackArgs);
            }
        }

        private const string SdpLineSeparator = "\r\n";

        private readonly object m_syncRoot = new object();
        private readonly MediaSessionSettings m_settings;
        private readonly WorkitemQueue m_mediaWorkitemQueue;
        private readonly WorkitemQueue m_callbackWorkitemQueue;
        private readonly MediaSessionCallbackType m_callback;
        private readonly Dictionary<string, MediaChannelRtpMediaContext> m_mediaChannelRtpMediaContexts = new Dictionary<string, MediaChannelRtpMediaContext>(StringComparer.Ordinal);
        private readonly Dictionary<object, MediaDialogContext> m_dialogContexts = new Dictionary<object, MediaDialogContext>();
        private MediaDialogContext m_defaultDialogContext;
        private uint m_nextSsrc;

        public MediaSessionAgent(MediaSessionSettings settings, WorkitemQueue mediaWorkitemQueue, WorkitemQueue callbackWorkitemQueue, MediaSessionCallbackType callback)
        {
            m_settings = settings ?? throw new ArgumentNullException(nameof(settings));
            m_mediaWorkitemQueue = mediaWorkitemQueue ?? throw new ArgumentNullException(nameof(mediaWorkitemQueue));
            m_callbackWorkitemQueue = callbackWorkitemQueue ?? throw new ArgumentNullException(nameof(callbackWorkitemQueue));
            m_callback = callback ?? throw new ArgumentNullException(nameof(callback));
            m_nextSsrc = settings.SsrcRangeStart;
            State = MediaSessionState.Initial;
        }

        /// <summary>
        /// The media lines the agent offers, or accepts from an offer (matched by modality name).
        /// </summary>
        public List<MediaChannelDescriptor> AvailableMediaForNegotiation { get; set; }

        public MediaSessionState State { get; private set; }

        public MediaRelayCandidatesAllocationStatus MediaRelayCandidatesAllocationStatus { get; private set; }

        #region Offer and answer

        public IAsyncResult BeginGetOffer(MediaRelayToken mediaRelayToken, AsyncCallback userCallback, object state)
        {
            return Run(() =>
            {
                lock (m_syncRoot)
                {
                    AssertNotTerminated();
                    State = MediaSessionState.Negotiating;
                    string offer = CreateSessionDescription(GetAvailableMedia().Select(descriptor => descriptor.ModalityName));
                    return new ReadOnlyCollection<SdpContentDescription>(new[] { new SdpContentDescription(Encoding.UTF8.GetBytes(offer)) });
                }
            }, userCallback, state);
        }

        public ReadOnlyCollection<SdpContentDescription> EndGetOffer(IAsyncResult result)
        {
            return End<ReadOnlyCollection<SdpContentDescription>>(result);
        }

        public IAsyncResult BeginParseOffer(DialogContext dialogContext, Collection<SdpContentDescription> offers, AsyncCallback userCallback, object state)
        {
            return Run(() =>
            {
                lock (m_syncRoot)
                {
                    AssertNotTerminated();
                    object dialogId = dialogContext.CallID;
                    MediaDialogContext mediaDialogContext = GetOrCreateDialogContext(dialogId);
                    mediaDialogContext.State = MediaDialogState.Negotiating;
                    State = MediaSessionState.Negotiating;

                    List<string> offeredLabels = offers.SelectMany(offer => ParseMediaLabels(offer.GetBody())).ToList();
                    List<MediaChannelContext> proposedNegotiatedMedia = CreateNegotiatedMedia(offeredLabels);
                    mediaDialogContext.IncomingPendingNegotiationMedia = proposedNegotiatedMedia;

                    // An offer without any media line the agent can take is answered as not acceptable.
                    if (proposedNegotiatedMedia.Count == 0)
                    {
                        return new OfferAnswerResult(this, dialogId, OfferAnswerReply.UnsupportedMediaType, "None of the offered media lines is supported.", SdpDiagnosticsCode.None);
                    }

                    return new OfferAnswerResult(this, dialogId, OfferAnswerReply.Success, proposedNegotiatedMedia);
                }
            }, userCallback, state);
        }

        public OfferAnswerResult EndParseOffer(IAsyncResult result)
        {
            return End<OfferAnswerResult>(result);
        }

        public IAsyncResult BeginGetAnswer(DialogContext dialogContext, OfferAnswerResult offerAnswerResult, MediaRelayToken mediaRelayToken, bool isFinalAnswer, AsyncCallback userCallback, object state)
        {
            return Run(() =>
            {
                List<MediaLabelRtpChannelPair> mediaToInstantiate;
                SdpContentDescription answer;
                lock (m_syncRoot)
                {
                    AssertNotTerminated();
                    if (offerAnswerResult == null || offerAnswerResult.Reply != OfferAnswerReply.Success)
                    {
                        throw new OfferAnswerException("Cannot answer an offer that could not be accepted: " + offerAnswerResult?.ErrorMessage);
                    }

                    MediaDialogContext mediaDialogContext = GetOrCreateDialogContext(dialogContext.CallID);
                    answer = mediaDialogContext.ProvisionalSdpAnswer
                        ?? new SdpContentDescription(Encoding.UTF8.GetBytes(CreateSessionDescription(offerAnswerResult.ProposedNegotiatedMedia.Select(media => media.ModalityName))));

                    // A provisional answer keeps the dialog early; the final answer for the same offer reuses it.
                    if (!isFinalAnswer)
                    {
                        mediaDialogContext.ProvisionalSdpAnswer = answer;
                        mediaDialogContext.State = MediaDialogState.Provisional;
                        State = MediaSessionState.Early;
                        return answer;
                    }

                    mediaToInstantiate = ConfirmDialog(mediaDialogContext, offerAnswerResult.ProposedNegotiatedMedia.ToList());
                }

                CompleteNegotiation(mediaToInstantiate, MediaSessionNotificationReason.GetAnswerSucceeded);
                return answer;
            }, userCallback, state);
        }

        public SdpContentDescription EndGetAnswer(IAsyncResult result)
        {
            return End<SdpContentDescription>(result);
        }

        /// <summary>
        /// Takes the peer's answer to the offer of this agent and instantiates the media it accepted.
        /// </summary>
        public void SetAnswer(DialogContext dialogContext, SdpAnswerStatus status, SdpContentDescription answer)
        {
            if (dialogContext == null)
            {
                throw new ArgumentNullException(nameof(dialogContext));
            }

            if (answer == null)
            {
                throw new ArgumentNullException(nameof(answer));
            }

            List<MediaLabelRtpChannelPair> mediaToInstantiate;
            lock (m_syncRoot)
            {
                AssertNotTerminated();
                List<MediaChannelContext> negotiatedMedia = CreateNegotiatedMedia(ParseMediaLabels(answer.GetBody()));
                if (negotiatedMedia.Count == 0)
                {
                    Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.TerminateSession, MediaSessionNotificationReason.AnswerNotAcceptable));
                    throw new OfferAnswerException("The answer accepts none of the offered media lines.");
                }

                mediaToInstantiate = ConfirmDialog(GetOrCreateDialogContext(dialogContext.CallID), negotiatedMedia);
            }

            CompleteNegotiation(mediaToInstantiate, MediaSessionNotificationReason.SetAnswerSucceeded);
        }

        #endregion

        #region Termination

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            var terminateResult = new TaskCompletionSource<object>(state);
            List<MediaLabelRtpChannelPair> mediaToDispose;
            lock (m_syncRoot)
            {
                State = MediaSessionState.Terminated;
                mediaToDispose = m_mediaChannelRtpMediaContexts.Values.SelectMany(context => context.MediaLabelRtpChannelPairs).ToList();
                foreach (MediaDialogContext mediaDialogContext in m_dialogContexts.Values)
                {
                    mediaDialogContext.State = MediaDialogState.Terminated;
                }
            }

            m_mediaWorkitemQueue.EnqueueAndProcess(new DisposeMediaWorkItem(this, mediaToDispose, MediaSessionNotificationReason.MediaSessionTerminated));
            Task.Run(() =>
            {
                terminateResult.SetResult(null);
                userCallback?.Invoke(terminateResult.Task);
            });
            return terminateResult.Task;
        }

        public void EndTerminate(IAsyncResult result)
        {
            End<object>(result);
        }

        private void DisposeMedia(DisposeMediaWorkItem workitem)
        {
            if (workitem.MediaToDispose.Count > 0)
            {
                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.BeforeDisposeMedia, workitem.Reason) { RtpChannelMap = workitem.MediaToDispose });
                foreach (MediaLabelRtpChannelPair pair in workitem.MediaToDispose)
                {
                    try
                    {
                        pair.Channel?.Dispose();
                    }
                    catch (MediaException mediaException)
                    {
                        Logger.Warn("Could not dispose of the media channel '{0}': {1}", pair.Label, mediaException.Message);
                    }

                    lock (m_syncRoot)
                    {
                        if (m_mediaChannelRtpMediaContexts.TryGetValue(pair.ModalityName ?? pair.Label, out MediaChannelRtpMediaContext context) && context.RtpChannel(pair.Tag) != null)
                        {
                            context.RemoveRtpChannel(pair.Tag);
                        }
                    }
                }

                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.DisposeMedia, MediaSessionNotificationReason.MediaDisposed) { RtpChannelMap = workitem.MediaToDispose });
            }

            if (workitem.Reason == MediaSessionNotificationReason.MediaSessionTerminated)
            {
                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.TerminateSession, workitem.Reason));
            }
        }

        #endregion

        #region Work items and media events

        private void ProcessCancelEarlyDialogWorkitem(object dialogId)
        {
            lock (m_syncRoot)
            {
                if (m_dialogContexts.TryGetValue(dialogId, out MediaDialogContext mediaDialogContext) && mediaDialogContext.State == MediaDialogState.Provisional)
                {
                    mediaDialogContext.State = MediaDialogState.Terminated;
                    m_dialogContexts.Remove(dialogId);
                    if (State == MediaSessionState.Early && !m_dialogContexts.Values.Any(context => context.State == MediaDialogState.Provisional))
                    {
                        State = MediaSessionState.Initial;
                    }
                }
            }
        }

        private void ProcessRtpStreamStateChangedWorkitem(RtpStream rtpStream, RtpStateChangedEventArgs<RtpStreamState> stateChangedEventArgs)
        {
            // A stream that stops while the session is confirmed has lost its media.
            if (stateChangedEventArgs.State == RtpStreamState.Stopped && State == MediaSessionState.Confirmed)
            {
                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.TerminateSession, MediaSessionNotificationReason.MediaFailure));
            }
            else if (stateChangedEventArgs.State == RtpStreamState.Started)
            {
                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.MediaReceivedFromPeer, MediaSessionNotificationReason.ReceiveStreamActive));
            }
        }

        private void ProcessRtpEndpointConnectivityEventWorkitem(RtpEndpoint rtpEndpoint, RtpEndpointConnectivityEventArgs endpointConnectivityEventArgs)
        {
            RecordMediaRelayCandidateAllocationStatus(rtpEndpoint);
            Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.MediaConnectivityEstablished, MediaSessionNotificationReason.ConnectivityChecksCompleted));
        }

        private void RtpEndpoint_ConnectivityStatusChanged(object sender, RtpEndpointConnectivityEventArgs eventArgs)
        {
            m_mediaWorkitemQueue.EnqueueAndProcess(new HandleRtpEndpointStateChangedWorkitem(this, (RtpEndpoint)sender, eventArgs));
        }

        #endregion

        #region Conversions

        /// <summary>
        /// One endpoint representation per supported ICE version.
        /// </summary>
        private static int CountOfEndpointRepresentations(SupportedIceVersions supportedIceVersions)
        {
            int count = 0;
            foreach (SupportedIceVersions version in new[] { SupportedIceVersions.V19 })
            {
                if ((supportedIceVersions & version) != 0)
                {
                    count++;
                }
            }

            return Math.Max(count, 1);
        }

        private static uint PeerRecvRtpCapabilitySupportFlags(RtpCapabilities remoteRtcpCapabilities)
        {
            return (uint)remoteRtcpCapabilities;
        }

        private static uint PeerSendRtpCapabilitySupportFlags(RtpCapabilities remoteRtcpCapabilities)
        {
            return (uint)remoteRtcpCapabilities;
        }

        private static RtpConnectionType RtpConnectionTypeOfMediaCandidate(MediaTransportCandidate transportCandidate)
        {
            switch (transportCandidate.CandidateType)
            {
                case CandidateType.ServerReflexive:
                    return RtpConnectionType.ReflexiveConnection;
                case CandidateType.Relayed:
                    return RtpConnectionType.RelayConnection;
                case CandidateType.MediaRelay:
                    return transportCandidate.TransportAddress.TransportType == MediaTransportType.Udp
                        ? RtpConnectionType.UdpMediaRelayConnection
                        : RtpConnectionType.TcpMediaRelayConnection;
                default:
                    return RtpConnectionType.HostConnection;
            }
        }

        private static RtpNetworkType RtpNetworkTypeOfCandidateNetworkType(CandidateNetworkType candidateNetworkType)
        {
            switch (candidateNetworkType)
            {
                case CandidateNetworkType.Wired:
                    return RtpNetworkType.Wired;
                case CandidateNetworkType.Wireless:
                    return RtpNetworkType.Wireless;
                default:
                    return RtpNetworkType.Unknown;
            }
        }

        private static CandidateNetworkType CandidateNetworkTypeOfRtpNetworkType(RtpNetworkType rtpNetworkType)
        {
            switch (rtpNetworkType)
            {
                case RtpNetworkType.Wired:
                    return CandidateNetworkType.Wired;
                case RtpNetworkType.Wireless:
                    return CandidateNetworkType.Wireless;
                default:
                    return CandidateNetworkType.Unknown;
            }
        }

        /// <summary>
        /// A copy of a negotiated channel that the dialog keeps as its own.
        /// </summary>
        private static MediaChannelContext CreateMediaChannelContext(MediaChannelContext mediaChannel)
        {
            return new MediaChannelContext
            {
                AvailableSrtpCryptoKeys = mediaChannel.AvailableSrtpCryptoKeys,
                Encrypted = mediaChannel.Encrypted,
                Label = mediaChannel.Label,
                LocalMediaTransportInfo = mediaChannel.LocalMediaTransportInfo,
                LocalSrtpCryptoKey = mediaChannel.LocalSrtpCryptoKey,
                MediaFlowStatus = mediaChannel.MediaFlowStatus,
                MediaFormatSet = mediaChannel.MediaFormatSet,
                MediaSourceId = mediaChannel.MediaSourceId,
                ModalityName = mediaChannel.ModalityName,
                Modifications = mediaChannel.Modifications,
                RecvSsrcRange = mediaChannel.RecvSsrcRange,
                RemoteMediaTransportInfo = mediaChannel.RemoteMediaTransportInfo,
                RemoteRtcpCapabilities = mediaChannel.RemoteRtcpCapabilities,
                RemoteSrtpCryptoKey = mediaChannel.RemoteSrtpCryptoKey,
                SendSsrcRange = mediaChannel.SendSsrcRange,
                Status = mediaChannel.Status,
                Tag = mediaChannel.Tag
            };
        }

        #endregion

        #region Helpers

        private IEnumerable<MediaChannelDescriptor> GetAvailableMedia()
        {
            return AvailableMediaForNegotiation ?? Enumerable.Empty<MediaChannelDescriptor>();
        }

        /// <summary>
        /// The channels for the labels that both sides have, in the order they were given.
        /// </summary>
        private List<MediaChannelContext> CreateNegotiatedMedia(IEnumerable<string> labels)
        {
            var negotiatedMedia = new List<MediaChannelContext>();
            foreach (string label in labels.Distinct(StringComparer.Ordinal))
            {
                MediaChannelDescriptor descriptor = GetAvailableMedia().FirstOrDefault(available => string.Equals(available.ModalityName, label, StringComparison.Ordinal));
                if (descriptor == null)
                {
                    continue;
                }

                negotiatedMedia.Add(new MediaChannelContext
                {
                    Label = descriptor.Label,
                    MediaFlowStatus = descriptor.MediaFlowStatus,
                    MediaFormatSet = descriptor.MediaFormatSet,
                    ModalityName = descriptor.ModalityName,
                    Modifications = MediaModifications.All,
                    SendSsrcRange = AllocateSsrcRange(descriptor.ModalityName),
                    Status = MediaChannelStatus.Available,
                    Tag = descriptor.Tag
                });
            }

            return negotiatedMedia;
        }

        /// <summary>
        /// Makes the dialog the confirmed one and returns the channels the flow has to instantiate.
        /// </summary>
        private List<MediaLabelRtpChannelPair> ConfirmDialog(MediaDialogContext mediaDialogContext, List<MediaChannelContext> negotiatedMedia)
        {
            mediaDialogContext.CurrentNegotiatedMedia = negotiatedMedia;
            mediaDialogContext.IncomingPendingNegotiationMedia = null;
            mediaDialogContext.ProvisionalSdpAnswer = null;
            mediaDialogContext.State = MediaDialogState.Confirmed;
            m_defaultDialogContext = mediaDialogContext;
            State = MediaSessionState.Confirmed;

            var mediaToInstantiate = new List<MediaLabelRtpChannelPair>();
            foreach (MediaChannelContext mediaChannel in negotiatedMedia)
            {
                if (!m_mediaChannelRtpMediaContexts.TryGetValue(mediaChannel.ModalityName, out MediaChannelRtpMediaContext context))
                {
                    context = new MediaChannelRtpMediaContext(mediaChannel.ModalityName, mediaChannel.ModalityName, CountOfEndpointRepresentations(m_settings.SupportedIceVersions), AllocateSsrcRange);
                    context.LocalFilter = MediaFlowStatus.SendReceive;
                    m_mediaChannelRtpMediaContexts.Add(mediaChannel.ModalityName, context);
                }

                if (context.RtpChannel(mediaChannel.Tag) == null)
                {
                    mediaToInstantiate.Add(new MediaLabelRtpChannelPair(mediaChannel.Tag, mediaChannel.ModalityName, mediaChannel.ModalityName, null));
                }
            }

            return mediaToInstantiate;
        }

        /// <summary>
        /// Has the owner instantiate the new channels, binds those it made and reports the negotiation complete.
        /// </summary>
        private void CompleteNegotiation(List<MediaLabelRtpChannelPair> mediaToInstantiate, MediaSessionNotificationReason reason)
        {
            if (mediaToInstantiate.Count > 0)
            {
                // The owner sets the channel of each pair while it handles this notification, so it is raised inline.
                m_callback(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.InstantiateMedia, MediaSessionNotificationReason.PreparingNewMedia) { RtpChannelMap = mediaToInstantiate });
                lock (m_syncRoot)
                {
                    foreach (MediaLabelRtpChannelPair pair in mediaToInstantiate.Where(pair => pair.Channel != null))
                    {
                        MediaChannelRtpMediaContext context = m_mediaChannelRtpMediaContexts[pair.ModalityName];
                        context.SetRtpChannel(pair.Tag, pair.Channel);
                        MediaChannelContext mediaChannel = m_defaultDialogContext.CurrentNegotiatedMedia.First(media => Equals(media.Tag, pair.Tag));
                        ApplyMediaFlowStatus(mediaChannel, pair.Channel);
                    }
                }
            }

            Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.NegotiationComplete, reason));

            // The offerer's first answer binds new channels: as the controlling side it then offers again, with the
            // connectivity checks done, and the owner learns through that round that the media is ready.
            if (reason == MediaSessionNotificationReason.SetAnswerSucceeded && mediaToInstantiate.Count > 0)
            {
                Notify(new MediaSessionCallbackArgs(this, MediaSessionNotificationType.RenegotiationRequired, MediaSessionNotificationReason.ConnectivityChecksCompleted));
            }
        }

        private MediaDialogContext GetOrCreateDialogContext(object dialogId)
        {
            if (!m_dialogContexts.TryGetValue(dialogId, out MediaDialogContext mediaDialogContext))
            {
                mediaDialogContext = new MediaDialogContext(dialogId);
                m_dialogContexts.Add(dialogId, mediaDialogContext);
            }

            return mediaDialogContext;
        }

        private SsrcRange AllocateSsrcRange(string label)
        {
            lock (m_syncRoot)
            {
                uint start = m_nextSsrc;
                m_nextSsrc += 100;
                return new SsrcRange(start, start + 99);
            }
        }

        private void AssertNotTerminated()
        {
            if (State == MediaSessionState.Terminated)
            {
                throw new InvalidOperationException("The media session has been terminated.");
            }
        }

        private void Notify(MediaSessionCallbackArgs callbackArgs)
        {
            m_callbackWorkitemQueue.EnqueueAndProcess(new CallbackWorkitem(m_callback, callbackArgs));
        }

        /// <summary>
        /// An SDP session with one line per media label ("m=data 0 TCP/RTP/AVP 127").
        /// </summary>
        private string CreateSessionDescription(IEnumerable<string> labels)
        {
            string address = (m_settings.SessionIPAddress ?? System.Net.IPAddress.Loopback).ToString();
            var sdp = new StringBuilder();
            sdp.Append("v=0").Append(SdpLineSeparator);
            sdp.Append("o=- 0 0 IN IP4 ").Append(address).Append(SdpLineSeparator);
            sdp.Append("s=session").Append(SdpLineSeparator);
            sdp.Append("c=IN IP4 ").Append(address).Append(SdpLineSeparator);
            sdp.Append("t=0 0").Append(SdpLineSeparator);
            foreach (string label in labels)
            {
                MediaChannelDescriptor descriptor = GetAvailableMedia().First(available => string.Equals(available.ModalityName, label, StringComparison.Ordinal));
                int[] payloadTypes = descriptor.MediaFormatSet?.LocalPayloadTypeList ?? new int[0];
                sdp.Append("m=").Append(label).Append(' ').Append(m_settings.DataPortRange?.MinPort ?? 0).Append(" TCP/RTP/AVP ").Append(string.Join(" ", payloadTypes)).Append(SdpLineSeparator);
                sdp.Append("a=label:").Append(label).Append(SdpLineSeparator);
                sdp.Append("a=sendrecv").Append(SdpLineSeparator);
            }

            return sdp.ToString();
        }

        private static IEnumerable<string> ParseMediaLabels(byte[] sessionDescription)
        {
            if (sessionDescription == null)
            {
                return Enumerable.Empty<string>();
            }

            return Encoding.UTF8.GetString(sessionDescription)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(line => line.StartsWith("m=", StringComparison.Ordinal))
                .Select(line => line.Substring(2).Split(' ')[0])
                .ToList();
        }

        private static IAsyncResult Run<T>(Func<T> operation, AsyncCallback userCallback, object state)
        {
            var completion = new TaskCompletionSource<T>(state);
            try
            {
                completion.SetResult(operation());
            }
            catch (Exception exception)
            {
                completion.SetException(exception);
            }

            userCallback?.Invoke(completion.Task);
            return completion.Task;
        }

        private static T End<T>(IAsyncResult result)
        {
            if (!(result is Task<T> task))
            {
                throw new ArgumentException("The async result was not returned by this media session agent.", nameof(result));
            }

            return task.GetAwaiter().GetResult();
        }

        #endregion
    }
}
