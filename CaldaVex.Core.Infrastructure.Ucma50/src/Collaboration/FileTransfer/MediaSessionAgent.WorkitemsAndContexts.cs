/*
 * Keeps the state that the media session agent holds per media label and per SIP dialog, plus the
 * work items that carry events and requests onto the agent's work queue. Each work item stores its
 * arguments and, when the queue calls Process, hands them to the matching Process or Dispose
 * method on the owning MediaSessionAgent. MediaChannelRtpMediaContext owns the RTP channels of one
 * media label, keyed by tag, together with one or more candidate endpoint representations and
 * lazily allocated SSRC ranges per tag. MediaDialogContext tracks one dialog's negotiation state
 * and turns SDP offer/answer results into MediaChannelContext lists that the rest of the agent
 * reads.
 */
using CaldaVex.Core.Collaboration;
using CaldaVex.Core.Common.Logging;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Internal.Media;
using Microsoft.Rtc.Internal.Sip;
using Microsoft.Rtc.Internal.Collaboration.Media;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Sockets;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    internal sealed partial class MediaSessionAgent
    {
        private partial class CancelEarlyDialogWorkitem : IWorkitem
        {
            public CancelEarlyDialogWorkitem(MediaSessionAgent mediaSessionAgent, object dialogId)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_dialogId = dialogId;
            }

            /// <summary>
            /// Hands the captured dialog id to the agent when the queue runs this item, so the
            /// cancel runs in queue order with other agent work.
            /// </summary>
            void IWorkitem.Process()
            {
                m_mediaSessionAgent.ProcessCancelEarlyDialogWorkitem(m_dialogId);
            }
        }
        
        /// <summary>
        /// A new MediaDialogContext starts in Initial; the other values are assigned by agent code
        /// outside these types.
        /// </summary>
        private enum MediaDialogState
        {
            Initial = 0,
            Negotiating,
            Provisional,
            Confirmed,
            Renegotiating,
            Terminated
        }

        /// <summary>
        /// Each constructor fills only one of the two event-args fields, so which one is non-null
        /// records the kind of event the item was built from.
        /// </summary>
        private class HandleRtpEndpointStateChangedWorkitem : IWorkitem
        {
            private MediaSessionAgent m_mediaSessionAgent;
            private RtpEndpoint m_rtpEndpoint;
            private RtpStateChangedEventArgs<RtpEndpointState> m_stateChangedEventArgs;
            private RtpEndpointConnectivityEventArgs m_endpointConnectivityEventArgs;
            
            public HandleRtpEndpointStateChangedWorkitem(MediaSessionAgent mediaSessionAgent, RtpEndpoint rtpEndpoint, RtpStateChangedEventArgs<RtpEndpointState> args)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_rtpEndpoint = rtpEndpoint;
                m_stateChangedEventArgs = args;
            }

            public HandleRtpEndpointStateChangedWorkitem(MediaSessionAgent mediaSessionAgent, RtpEndpoint rtpEndpoint, RtpEndpointConnectivityEventArgs endpointConnectivityEventArgs)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_rtpEndpoint = rtpEndpoint;
                m_endpointConnectivityEventArgs = endpointConnectivityEventArgs;
            }

            void IWorkitem.Process()
            {
                // Forwards only when the item was built from connectivity event args.
                if (m_endpointConnectivityEventArgs != null)
                {
                    m_mediaSessionAgent.ProcessRtpEndpointConnectivityEventWorkitem(m_rtpEndpoint, m_endpointConnectivityEventArgs);
                }
            }
        }

        // Async Result classes used to dispatch asynchronous events back onto the MediaSessionAgent work queue.

        private class ApplyLocalMediaFlowStatusFilterAsyncResult : MediaAsyncResult, IWorkitem
        {
            private MediaSessionAgent m_mediaSessionAgent;
            private string m_label;
            private MediaFlowStatus m_localFilter;

            public string Label
            {
                get { return m_label; }
            }

            public MediaFlowStatus LocalFilter
            {
                get { return m_localFilter; }
            }

            public ApplyLocalMediaFlowStatusFilterAsyncResult(MediaSessionAgent mediaSessionAgent, string label, MediaFlowStatus localFilter, AsyncCallback externalCallback, Object externalState)
                    : base(externalCallback, externalState, false, mediaSessionAgent)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_label = label;
                m_localFilter = localFilter;
            }

            /// <summary>
            /// Runs the filter change on the agent's queue and reports the outcome through this
            /// async result instead of letting an exception escape the queue.
            /// </summary>
            void IWorkitem.Process()
            {
                Exception ex = null;
                try
                {
                    m_mediaSessionAgent.ProcessApplyLocalMediaFlowStatusFilterWorkitem(this);
                }
                catch (Exception e)
                {
                    ex = e;
                }
                // Complete is reached on both paths: ex stays null on success and holds the caught
                // exception on failure, so the caller's callback always fires.
                Complete(ex);
            }
        }

        private class HandleRtpStreamStateChangedWorkitem : IWorkitem
        {
            private MediaSessionAgent m_mediaSessionAgent;
            private RtpStream m_rtpStream;
            private RtpStateChangedEventArgs<RtpStreamState> m_stateChangedEventArgs;

            public HandleRtpStreamStateChangedWorkitem(MediaSessionAgent mediaSessionAgent, RtpStream rtpStream, RtpStateChangedEventArgs<RtpStreamState> eventArgs)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_rtpStream = rtpStream;
                m_stateChangedEventArgs = eventArgs;
            }

            /// <summary>
            /// Passes the stream and its state-change args to the agent in queue order.
            /// </summary>
            void IWorkitem.Process()
            {
                m_mediaSessionAgent.ProcessRtpStreamStateChangedWorkitem(m_rtpStream, m_stateChangedEventArgs);
            }
        }

        /// <summary>
        /// Carries a list of label/channel pairs to dispose and the reason for disposal into the
        /// agent's DisposeMedia.
        /// </summary>
        private class DisposeMediaWorkItem : IWorkitem
        {
            private MediaSessionAgent m_mediaSessionAgent;
            private MediaSessionNotificationReason m_reason;
            private DisposeState m_state;
            private List<MediaLabelRtpChannelPair> m_mediaToDispose;

            /// <summary>
            /// Step1 is the zero value, so a new item starts in Step1 until State is assigned.
            /// </summary>
            public enum DisposeState
            {
                Step1 = 0,
                Step2,
            }

            public List<MediaLabelRtpChannelPair> MediaToDispose
            {
                get { return m_mediaToDispose; }
            }

            public MediaSessionNotificationReason Reason
            {
                get { return m_reason; }
            }

            /// <summary>
            /// Writable so that DisposeMedia can record which step the item has reached on this
            /// same object.
            /// </summary>
            public DisposeState State
            {
                get { return m_state; }
                set { m_state = value; }
            }

            public DisposeMediaWorkItem(MediaSessionAgent mediaSessionAgent, List<MediaLabelRtpChannelPair> mediaToDispose, MediaSessionNotificationReason reason)
            {
                m_mediaSessionAgent = mediaSessionAgent;
                m_mediaToDispose = mediaToDispose;
                m_reason = reason;
            }

            void IWorkitem.Process()
            {
                m_mediaSessionAgent.DisposeMedia(this);
            }
        }

        private enum WorkitemState
        {
            Initial = 0,
            PendingMediaInitialization,
            PendingIceCompletion,
            ConfirmingProvisionalResponse,
            Completed
        };

        /// <summary>
        /// One candidate endpoint representation for a media label: the RTP endpoint, its last
        /// known state, ICE status and a cache of its local transport info.
        /// </summary>
        private class MediaChannelRtpEndpoint
        {
            private RtpEndpoint m_rtpEndpoint;
            private MediaTransportInfo m_localTransportInfo;
            private RtpEndpointState m_lastKnownState;
            private IceConnectivityCheckStatus m_iceCheckStatus;
            private bool m_preferredRemoteCandidateAvailable;

            public RtpEndpoint RtpEndpoint
            {
                get { return m_rtpEndpoint; }
                set { m_rtpEndpoint = value; }
            }

            public RtpEndpointState LastKnownRtpEndpointState
            {
                get { return m_lastKnownState; }
                set { m_lastKnownState = value; }
            }

            /// <summary>
            /// Returns the cached info if present; otherwise, when an endpoint exists and
            /// allocation did not fail, reads it from the endpoint and caches it, so later reads
            /// reuse it until a setter below clears the cache.
            /// </summary>
            public MediaTransportInfo LocalTransportInfo
            {
                get
                {
                    MediaTransportInfo info = this.CachedLocalTransportInfo;

                    // With no endpoint, or with a recorded allocation failure, this yields null
                    // rather than asking the endpoint.
                    if (null == info && null != m_rtpEndpoint && null == this.AllocationFailedException)
                    {
                        // If local transport info has been purged or RTP endpoint was created late (after ICE completion)
                        // and we have no cached local transport info, get local transport info from RTP endpoint directly
                        info = MediaSessionAgent.LocalTransportInfoFromRtpEndpoint(m_rtpEndpoint, m_preferredRemoteCandidateAvailable);
                        this.CachedLocalTransportInfo = info;
                    }

                    return info;
                }
            }

            public MediaTransportInfo CachedLocalTransportInfo
            {
                get { return m_localTransportInfo; }
                set { m_localTransportInfo = value; }
            }

            public IceConnectivityCheckStatus IceConnectivityStatus
            {
                get { return m_iceCheckStatus; }
                // Clearing the cache here makes the next LocalTransportInfo read rebuild it from
                // the endpoint under the new ICE status.
                set 
                { 
                    m_iceCheckStatus = value; 

                    // purge cached local transport info; we want to ensure we get the appropriate local transport info based upon 
                    // whether ICE has completed or not
                    m_localTransportInfo = null; 
                }
            }

            public bool PreferredRemoteCandidateAvailable
            {
                // Set-only; the flag is passed to LocalTransportInfoFromRtpEndpoint on the next
                // rebuild, which clearing the cache forces.
                set 
                { 
                    m_preferredRemoteCandidateAvailable = value; 
                    
                    // purge cached local transport info; we want to ensure we get the appropriate local transport info based upon 
                    // whether ICE has completed or not
                    m_localTransportInfo = null; 
                }
            }

            // Non-null if allocation of this end point representation lead to
            // an exception, in which case it shouldn't be used as the off-hold
            // endpoint representation.
            public OfferAnswerException AllocationFailedException {get;set;}

            /// <summary>
            /// ICE status starts as NotStarted; the other fields keep their defaults, so endpoint,
            /// cache and allocation failure start null.
            /// </summary>
            public MediaChannelRtpEndpoint()
            {
                m_iceCheckStatus = IceConnectivityCheckStatus.NotStarted;
            }
        }

        /// <summary>
        /// Owns all RTP channels for one media label, keyed by tag, plus per-tag SSRC ranges and
        /// the array of candidate endpoint representations.
        /// </summary>
        private class MediaChannelRtpMediaContext
        {
            private string m_label;
            private string m_modalityName;
            private Dictionary<Object, RtpChannel> m_rtpChannels;
            private MediaChannelRtpEndpoint[] m_rtpEndpoints;
            private MediaCryptoKeySet m_cryptoKeySet;
            private MediaFlowStatus m_localFilter;
            private Dictionary<Object, SsrcRange> m_ssrcRanges;
            private Object m_rootTag;
            private Func<string, SsrcRange> m_allocateSsrcRangeFn;

            public RtpChannel RootRtpChannel
            {
                // With no root tag yet this is null; after every channel has been removed the
                // lookup also yields null, because the dictionary is dropped while the old root
                // tag is kept.
                get 
                { 
                    if(m_rootTag == null)
                    {
                        return null;
                    }

                    return this.RtpChannel(m_rootTag); 
                }
            }

            public Object RootChannelTag
            {
                get { return m_rootTag; }
            }

            public ICollection<RtpChannel> RtpChannels
            {
                // When there are no channels a new empty collection is returned; otherwise the
                // dictionary's live value view is returned, which reflects later adds and removes.
                get 
                { 
                    if (m_rtpChannels == null)
                    {
                        return new Collection<RtpChannel>();
                    }

                    return m_rtpChannels.Values; 
                }
            }

            public ICollection<MediaLabelRtpChannelPair> MediaLabelRtpChannelPairs
            {
                // Builds a fresh snapshot on each read, pairing each tag with this context's label
                // and modality name and skipping tags whose channel is null.
                get
                {
                    Collection<MediaLabelRtpChannelPair> collection = new Collection<MediaLabelRtpChannelPair>();
                    if (m_rtpChannels != null)
                    {
                        foreach (var pair in m_rtpChannels)
                        {
                            if (pair.Value != null)
                            {
                                collection.Add(
                                    new MediaLabelRtpChannelPair(pair.Key, this.Label, this.ModalityName, pair.Value)
                                );
                            }
                        }
                    }

                    return collection;
                }
            }

            public int ChannelCount
            {
                get 
                { 
                    if (m_rtpChannels == null)
                    {
                        return 0;
                    }

                    return m_rtpChannels.Count; 
                }
            }

            public MediaChannelRtpEndpoint[] Endpoints
            {
                get { return m_rtpEndpoints; }
            }

            public MediaCryptoKeySet CryptoKeySet
            {
                get { return m_cryptoKeySet; }
                set { m_cryptoKeySet = value; }
            }

            public string Label
            {
                get { return m_label; }
            }

            public string ModalityName
            {
                get { return m_modalityName; }
            }

            public MediaFlowStatus LocalFilter
            {
                get { return m_localFilter; }
                set { m_localFilter = value; }
            }

            /// <summary>
            /// Creates countOfEndpointRepresentations empty endpoint slots; for example a count of
            /// 2 gives two MediaChannelRtpEndpoint objects with NotStarted ICE status and no
            /// endpoint.
            /// </summary>
            public MediaChannelRtpMediaContext(string label, string modalityName, int countOfEndpointRepresentations, Func<string, SsrcRange> allocateSsrcRangeFn)
            {
                m_label = label;
                m_modalityName = modalityName;
                m_rtpEndpoints = new MediaChannelRtpEndpoint[countOfEndpointRepresentations];
                for (int i = 0; i < countOfEndpointRepresentations; i++)
                {
                    m_rtpEndpoints[i] = new MediaChannelRtpEndpoint();
                }

                m_allocateSsrcRangeFn = allocateSsrcRangeFn;
            }

            public RtpChannel RtpChannel(Object tag)
            {
                RtpChannel channel = null;

                if (m_rtpChannels != null)
                {
                    m_rtpChannels.TryGetValue(tag, out channel);
                }

                return channel;
            }

            /// <summary>
            /// The first tag added to an empty context becomes the root tag; Dictionary.Add throws
            /// if the same tag is added twice.
            /// </summary>
            public void SetRtpChannel(Object tag, RtpChannel rtpChannel)
            {
                if (m_rtpChannels == null)
                {
                    m_rtpChannels = new Dictionary<object, RtpChannel>(1);

                    // Set the owner of this channel.
                    m_rootTag = tag;
                }

                // Set the mapping of the specified label to the specified channel.
                m_rtpChannels.Add(tag, rtpChannel);
            }

            /// <summary>
            /// Expects at least one channel to have been set, since the dictionary only exists
            /// after SetRtpChannel.
            /// </summary>
            public void RemoveRtpChannel(Object tag)
            {
                m_rtpChannels.Remove(tag);
                // Dropping the emptied dictionary returns the context to its no-channel state, so
                // the next SetRtpChannel picks a new root tag.
                if (m_rtpChannels.Count == 0)
                {
                    m_rtpChannels.Clear();
                    m_rtpChannels = null;
                }

                // The tag's SSRC range is forgotten with its channel, so setting that tag again
                // later allocates a new range.
                if (m_ssrcRanges != null && m_ssrcRanges.ContainsKey(tag))
                {
                    m_ssrcRanges.Remove(tag);
                }
            }

            public bool IsRootChannel(Object tag)
            {
                // Compares by reference, so an equal but distinct tag object is not the root.
                if ((m_rootTag != null) && (tag == m_rootTag))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Allocates a range through the supplied function, keyed by this context's label, the
            /// first time a tag is asked for, and returns the same range on later calls for that
            /// tag.
            /// </summary>
            public SsrcRange GetSsrcRange(Object tag)
            {
                if (m_ssrcRanges == null)
                {
                    m_ssrcRanges = new Dictionary<Object, SsrcRange>(1);
                }

                SsrcRange range;
                if (!m_ssrcRanges.TryGetValue(tag, out range))
                {
                    range = m_allocateSsrcRangeFn(this.Label);

                    m_ssrcRanges.Add(tag, range);
                }

                return range;
            }

            /// <summary>
            /// Makes the representation at index the sole one: it is moved to slot 0, every channel
            /// is bound to it, and all other representations are disposed and dropped.
            /// </summary>
            public void BindToConfirmedEndpointRepresentation(int index, MediaSessionAgent mediaSessionAgent)
            {
                // Move appropriate endpoint representation to the front of the reps.
                if ((m_rtpEndpoints.Length > 1) && (index > 0))
                {
                    // Only the RtpEndpoint objects are swapped; for example with index 2 of 3,
                    // slot 0 receives endpoint 2 and slot 2 receives the old endpoint 0, which the
                    // loop below then disposes.
                    RtpEndpoint temp = m_rtpEndpoints[0].RtpEndpoint;
                    m_rtpEndpoints[0].RtpEndpoint = m_rtpEndpoints[index].RtpEndpoint;
                    m_rtpEndpoints[index].RtpEndpoint = temp;

                    m_rtpEndpoints[0].CachedLocalTransportInfo = m_rtpEndpoints[index].CachedLocalTransportInfo;

                    m_rtpEndpoints[0].IceConnectivityStatus = m_rtpEndpoints[index].IceConnectivityStatus;
                    m_rtpEndpoints[0].AllocationFailedException = m_rtpEndpoints[index].AllocationFailedException;
                    m_rtpEndpoints[0].LastKnownRtpEndpointState = m_rtpEndpoints[index].LastKnownRtpEndpointState;
                }

                // Map channel representations to the application representation.
                if (m_rtpChannels != null)
                {
                    // Channels already on the slot 0 endpoint are left alone, so only channels
                    // still bound to another representation are rebound.
                    foreach (var rtpChannel in m_rtpChannels.Values)
                    {
                        if (rtpChannel.Endpoint != this.Endpoints[0].RtpEndpoint)
                        {
                            // Setting the endpoint forces the RtpChannel to bind to the appropriate endpoint.
                            rtpChannel.Endpoint = this.Endpoints[0].RtpEndpoint;
                        }
                    }
                }

                // Dispose of the non-operational representations.
                if (m_rtpEndpoints.Length > 1)
                {
                    // Each slot's endpoint reference is cleared before disposal, so the slot no
                    // longer points at a disposed endpoint even if Dispose throws.
                    for (int i = 1; i < m_rtpEndpoints.Length; i++)
                    {
                        RtpEndpoint endpoint = m_rtpEndpoints[i].RtpEndpoint;
                        if (endpoint != null)
                        {
                            m_rtpEndpoints[i].RtpEndpoint = null;
                            try
                            {
                                // Connectivity status events are only subscribed for ICE V19
                                // endpoints, so the agent's handler is detached from those before
                                // disposal.
                                if (endpoint.IceVersionType == RtpIceVersionType.V19)
                                {
                                    endpoint.EndpointConnectivityStatus -= mediaSessionAgent.RtpEndpoint_ConnectivityStatusChanged;
                                }
                                endpoint.Dispose();
                            }
                            catch (MediaException)
                            {
                                //Ignore a failure in the dispose of RtpEndpoint
                            }
                        }
                    }

                    // After this the context holds exactly one representation, the confirmed one
                    // at index 0.
                    Array.Resize<MediaChannelRtpEndpoint>(ref m_rtpEndpoints, 1);
                }
            }
        }


        /// <summary>
        /// These are any channel-specific stuff that we are going to dispose.
        /// </summary>
        private class MediaDialogChannelRtpMediaContext
        {
            private RtpPeerID m_peerId;
            private RtpConfigurationContext m_configurationContext;

            public RtpPeerID RtpPeerID
            {
                get { return m_peerId; }
                set { m_peerId = value; }
            }

            public RtpConfigurationContext RtpConfigurationContext
            {
                get { return m_configurationContext; }
                set { m_configurationContext = value; }
            }

            public MediaDialogChannelRtpMediaContext(RtpPeerID peerId, RtpConfigurationContext configurationContext)
            {
                m_peerId = peerId;
                m_configurationContext = configurationContext;
            }
        }

        /// <summary>
        /// Per-dialog state: negotiation state, the pending async operation, which endpoint
        /// representation the dialog uses, the negotiated and pending media lists, per-channel RTP
        /// contexts and any provisional SDP answer.
        /// </summary>
        private class MediaDialogContext
        {
            private Object m_dialogId;
            private MediaDialogState m_state;
            private MediaAsyncResult m_asyncResult;
            private Int32 m_endpointRepresentationIdx;
            private List<MediaChannelContext> m_negotiatedMedia;
            private List<MediaChannelContext> m_incomingPendingNegotiationMedia;
            private Dictionary<Object, MediaDialogChannelRtpMediaContext> m_channelRtpMediaContext;
            private SdpContentDescription m_provisionalSdpAnswer;

            public Object DialogId
            {
                get { return m_dialogId; }
            }

            public MediaDialogState State
            {
                get { return m_state; }
                set { m_state = value; }
            }

            public Int32 EndpointRepresentationIdx
            {
                get { return m_endpointRepresentationIdx; }
                set { m_endpointRepresentationIdx = value; }
            }

            public List<MediaChannelContext> CurrentNegotiatedMedia
            {
                get { return m_negotiatedMedia; }
                set { m_negotiatedMedia = value; }
            }

            public List<MediaChannelContext> IncomingPendingNegotiationMedia
            {
                get { return m_incomingPendingNegotiationMedia; }
                set { m_incomingPendingNegotiationMedia = value; }
            }

            public MediaAsyncResult PendingAsyncResult
            {
                get { return m_asyncResult; }
                set { m_asyncResult = value; }
            }

            public Dictionary<Object, MediaDialogChannelRtpMediaContext> ChannelRtpMediaContext
            {
                // Created on first read, so callers can add entries without checking for null.
                get 
                {
                    if (m_channelRtpMediaContext == null)
                    {
                        m_channelRtpMediaContext = new Dictionary<object, MediaDialogChannelRtpMediaContext>();
                    }

                    return m_channelRtpMediaContext;
                }
            }

            public SdpContentDescription ProvisionalSdpAnswer
            {
                get { return m_provisionalSdpAnswer; }
                set { m_provisionalSdpAnswer = value; }
            }

            public MediaDialogContext(Object dialogId)
            {
                m_dialogId = dialogId;
                m_state = MediaDialogState.Initial;
                // -1 means no endpoint representation has been chosen for this dialog yet.
                m_endpointRepresentationIdx = -1;
            }

            /// <summary>
            /// Builds a new MediaChannelContext for every offer/answer entry that has a media
            /// channel and replaces CurrentNegotiatedMedia with the result; entries without a
            /// channel are skipped.
            /// </summary>
            public void SetNegotiatedContextFromSdp(SdpDialogNegotiationContext sdpContext, bool applicationIsB2BUA)
            {
                // Convert the SDP negotiation results from their internal representation to an application level API.
                List<MediaChannelContext> negotiatedMedia = new List<MediaChannelContext>();
                foreach (SdpMediaOfferAnswerInfo sdpMediaResult in sdpContext.CurrentOfferAnswerList)
                {
                    if (sdpMediaResult.MediaChannel != null)
                    {
                        MediaChannelContext negotiationContext = MediaSessionAgent.CreateMediaChannelContext(sdpMediaResult.MediaChannel);

                        // Update availability of media based upon the negotiation result.
                        switch (sdpMediaResult.Status)
                        {
                            // An accepted or provisional answer is Available only if the remote
                            // side enabled the media; a disabled remote media line gives
                            // NotAvailable.
                            case OfferAnswerStatus.AnswerAccepted:
                            case OfferAnswerStatus.AnswerProvisional:
                                if (sdpMediaResult.RemoteSdpMedia.Enabled)
                                {
                                    negotiationContext.Status = MediaChannelStatus.Available;
                                }
                                else
                                {
                                    negotiationContext.Status = MediaChannelStatus.NotAvailable;
                                }

                                negotiationContext.Modifications = sdpMediaResult.Modifications;

                                break;

                            // Other statuses leave the status as CreateMediaChannelContext set it
                            // and skip the transport and crypto block below unless it is Available
                            // or NotAvailable.
                            case OfferAnswerStatus.AnswerRejected:
                            case OfferAnswerStatus.AnswerBack:
                                negotiationContext.Status = MediaChannelStatus.Rejected;
                                // Don't publish local transport info for rejected channels, to ensure we don't open anything
                                negotiationContext.LocalMediaTransportInfo = null;
                                break;
                        }

                        // Transport, crypto, format and flow details are copied only for channels
                        // that were answered, not for rejected ones.
                        if ((negotiationContext.Status == MediaChannelStatus.Available) ||
                            (negotiationContext.Status == MediaChannelStatus.NotAvailable))
                        {
                            negotiationContext.RemoteMediaTransportInfo = sdpMediaResult.RemoteTransportInfo;
                            
                            // Local transport info is published unless the media stream itself was
                            // modified; for example Modifications equal to MediaStream alone gives
                            // null, while All or any set without the MediaStream bit keeps the
                            // local info.
                            negotiationContext.LocalMediaTransportInfo = (((negotiationContext.Modifications & MediaModifications.MediaStream) == 0) || (negotiationContext.Modifications == MediaModifications.All)) 
                                                                         ? sdpMediaResult.LocalTransportInfo : null;
                            
                            negotiationContext.AvailableSrtpCryptoKeys = sdpMediaResult.MediaChannel.AvailableSrtpCryptoKeys;
                            negotiationContext.LocalSrtpCryptoKey = sdpMediaResult.LocalSrtpCryptoKey;
                            negotiationContext.RemoteSrtpCryptoKey = sdpMediaResult.RemoteSrtpCryptoKey;
                            // Encrypted is true only when the remote side enabled the media and a
                            // local SRTP key was negotiated.
                            negotiationContext.Encrypted = sdpMediaResult.RemoteSdpMedia.Enabled && 
                                (sdpMediaResult.LocalSrtpCryptoKey != null);                                
                            negotiationContext.MediaFormatSet = sdpMediaResult.IntersectedMediaFormatSet;

                            // ICE V19 remote media supplies the receive SSRC range, RTCP
                            // capabilities and source stream id; VTC media supplies only RTCP
                            // capabilities; other descriptions set none of these.
                            IceV19SdpMediaDescription remoteMedia = sdpMediaResult.RemoteSdpMedia as IceV19SdpMediaDescription;
                           
                                if (remoteMedia != null)
                                {
                                    negotiationContext.RecvSsrcRange = remoteMedia.SsrcRange;
                                    negotiationContext.RemoteRtcpCapabilities = remoteMedia.RtcpCapabilityFlags;
                                    negotiationContext.MediaSourceId = remoteMedia.SourceStreamId;
                                }
                                else
                                {
                                    VtcSdpMediaDescription remoteVtcMedia = sdpMediaResult.RemoteSdpMedia as VtcSdpMediaDescription;
                                    if (remoteVtcMedia != null)
                                    {
                                        negotiationContext.RemoteRtcpCapabilities = remoteVtcMedia.RtcpCapabilityFlags;
                                    }
                                }
                            

                            negotiationContext.MediaFlowStatus = sdpMediaResult.NegotiatedLocalFlowStatus;
                        }

                        negotiatedMedia.Add(negotiationContext);
                    }
                }

                // Replaces the list wholesale, so earlier references to the old list keep the
                // previous results.
                this.CurrentNegotiatedMedia = negotiatedMedia;
            }

            /// <summary>
            /// Narrows the already negotiated media to what the available modes allow; channels
            /// without a matching tag are left unchanged.
            /// </summary>
            public void SetNegotiatedContextAfterRejection(IList<MediaChannelDescriptor> availableMedia)
            {
                // Apply the list of available modes to the negotiated media.
                foreach (MediaChannelContext negotiatedMedia in CurrentNegotiatedMedia)
                {
                    foreach (MediaChannelDescriptor availableMode in availableMedia)
                    {
                        // Only Available channels are narrowed; a matched channel in any other
                        // status is left as is, and the inner loop stops at the first matching tag
                        // either way.
                        if (availableMode.Tag == negotiatedMedia.Tag)
                        {
                            if (negotiatedMedia.Status == MediaChannelStatus.Available)
                            {
                                // Intersect the modes presented by the remote endpoint with the locally detected modes.
                                negotiatedMedia.MediaFlowStatus = MediaSessionAgent.IntersectMediaFlowStatus(negotiatedMedia.MediaFlowStatus, availableMode.MediaFlowStatus);
                                AudioMediaFormatSet audioMediaFormat = negotiatedMedia.MediaFormatSet as AudioMediaFormatSet;
                                AudioMediaFormatSet availableAudioMediaFormat = availableMode.MediaFormatSet as AudioMediaFormatSet;

                                if (audioMediaFormat != null && availableAudioMediaFormat != null)
                                {
                                    // These flags are only ever turned off here, never on, so the
                                    // result is the intersection of what both sides support.
                                    if (!availableAudioMediaFormat.CNSupported)
                                    {
                                        audioMediaFormat.CNSupported = false;
                                    }

                                    if (!availableAudioMediaFormat.DTMFSupported)
                                    {
                                        audioMediaFormat.DTMFSupported = false;
                                    }

                                    if (!availableAudioMediaFormat.FECSupported)
                                    {
                                        audioMediaFormat.FECSupported = false;
                                    }
                                }
                            }

                            break;
                        }
                    }
                }
            }
        }
    }
}
