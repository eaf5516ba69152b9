/*
 * Translates between the RTP media stack's endpoint, codec and stream objects and the
 * collaboration layer's SDP-side transport, format and flow-status objects for one media session
 * agent. Local ICE candidates go outward as transport info, and remote candidates and addresses
 * come back as RTP endpoint info through mirror-image mapping helpers. Negotiated media formats,
 * SSRC ranges, RTCP capabilities and DTMF state are pushed onto an RTP configuration context and
 * channel. A local pause/resume filter is queued as a work item, stored per media context, and
 * later intersected with the negotiated flow status to start or stop the send and receive streams.
 * Relay allocation results are folded into the agent's MediaRelayCandidatesAllocationStatus
 * property.
 */
using System;
using System.Collections.Generic;
using Microsoft.Rtc.Internal.Collaboration.ApplicationSharing.Parsing;
using Microsoft.Rtc.Internal.Collaboration.Media;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer
{
    /// <summary>
    /// Provides the capability of managing of media sessions
    /// </summary>
    internal sealed partial class MediaSessionAgent
    {
        /// <summary>
        /// Creates the SDP negotiators
        /// </summary>
        /// <param name="mediaSessionSettings"></param>
        /// <param name="negotiatorSettings"></param>
        /// <param name="supportedIceVersions"></param>
        /// <returns></returns>
        private static ISdpMediaNegotiator[] CreateSdpNegotiators(MediaSessionSettings mediaSessionSettings, SdpNegotiatorSettings negotiatorSettings, SupportedIceVersions supportedIceVersions)
        {
            // The array is sized from the supported ICE versions, but the branches below fill at
            // most one slot, always index 0; any slots left over stay null, as does slot 0 when
            // ICE versions are set but V19 is not among them.
            var numOfEptRepresentations = MediaSessionAgent.CountOfEndpointRepresentations(supportedIceVersions);
            var negotiatorIndex = 0;

            var sdpNegotiators = new ISdpMediaNegotiator[numOfEptRepresentations];

            // The checks are exclusive and ordered: VTC gateway interop wins over RDP application
            // sharing interop, which wins over the ICE version choice, so a settings value with
            // both interop flags gets only the VTC negotiator.
            if ((mediaSessionSettings.Flags & MediaSessionSettingFlags.EnableVtcGatewayInterop) == MediaSessionSettingFlags.EnableVtcGatewayInterop)
            {
                sdpNegotiators[negotiatorIndex++] = new SdpMediaSession<SdpSessionDescription, VtcSdpMediaDescription>(negotiatorSettings);
            }
            else
            if ((mediaSessionSettings.Flags & MediaSessionSettingFlags.EnableRdpApplicationSharingInterop) == MediaSessionSettingFlags.EnableRdpApplicationSharingInterop)
            {
                sdpNegotiators[negotiatorIndex++] = new SdpMediaSession<IceV19SdpSessionDescription, ApplicationSharingSdpMediaDescription>(negotiatorSettings);
            }
            else
            if (supportedIceVersions == SupportedIceVersions.None)
            {
                sdpNegotiators[negotiatorIndex++] = new NonIceSdpMediaSession(negotiatorSettings);
            }
            else
            {
                if ((supportedIceVersions & SupportedIceVersions.V19) != 0)
                {
                    sdpNegotiators[negotiatorIndex++] = new IceV19SdpMediaSession<IceV19SdpSessionDescription, ExtendedIceV19SdpMediaDescription>(negotiatorSettings);
                }
            }

            return sdpNegotiators;
        }

        /// <summary>
        /// Determines transport type
        /// </summary>
        /// <param name="rtpEndpointInfo"></param>
        /// <returns></returns>
        private static MediaTransportType MediaTransportTypeOfRtpAddress(Microsoft.Rtc.Internal.Media.RtpEndpointInfo rtpEndpointInfo)
        {
            // Any transport type not listed falls back to UDP, so this mapping never fails on an
            // unknown value.
            switch (rtpEndpointInfo.TransportType)
            {
                case Microsoft.Rtc.Internal.Media.RtpTransportType.UDP:
                    return MediaTransportType.Udp;
                case Microsoft.Rtc.Internal.Media.RtpTransportType.TCP:
                    // Plain TCP is reported as the active TCP role; RtpTransportTypeOfMediaAddress
                    // maps TcpActive back to TCP, so the pair round-trips for UDP, TCP and TLS.
                    return MediaTransportType.TcpActive;
                case Microsoft.Rtc.Internal.Media.RtpTransportType.TLS:
                    return MediaTransportType.Tls;
                default:
                    return MediaTransportType.Udp;
            }
        }

        /// <summary>
        /// Determines RTP transport type
        /// </summary>
        /// <param name="mediaAddress"></param>
        /// <returns></returns>
        private static Microsoft.Rtc.Internal.Media.RtpTransportType RtpTransportTypeOfMediaAddress(MediaTransportAddress mediaAddress)
        {
            // Mirror of MediaTransportTypeOfRtpAddress; any media transport type other than UDP,
            // TLS and TcpActive becomes UDP.
            switch (mediaAddress.TransportType)
            {
                case MediaTransportType.Udp:
                    return Microsoft.Rtc.Internal.Media.RtpTransportType.UDP;
                case MediaTransportType.Tls:
                    return Microsoft.Rtc.Internal.Media.RtpTransportType.TLS;
                case MediaTransportType.TcpActive:
                    return Microsoft.Rtc.Internal.Media.RtpTransportType.TCP;
                default:
                    return Microsoft.Rtc.Internal.Media.RtpTransportType.UDP;
            }
        }

        /// <summary>
        /// Retrieves transport candidates from RTP endpoint
        /// </summary>
        /// <param name="rtpEndpoint"></param>
        /// <param name="preferredRemoteCandidateAvailable"></param>
        /// <returns></returns>
        private static MediaTransportInfo LocalTransportInfoFromRtpEndpoint(Microsoft.Rtc.Internal.Media.RtpEndpoint rtpEndpoint, bool preferredRemoteCandidateAvailable)
        {
            // Local candidates 
            var defaultEndpoint = rtpEndpoint.DefaultLocalEndpointInfo;
            // The default local endpoint always becomes the default address of the result; the
            // candidate list is built separately and may end up null or empty.
            var localCandidates = rtpEndpoint.LocalEndpointInfo;
            var defaultLocalTransportAddress = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress(defaultEndpoint.Address, defaultEndpoint.RtpPort, defaultEndpoint.RtcpPort, MediaSessionAgent.MediaTransportTypeOfRtpAddress(defaultEndpoint));
            
            // Stays null when the endpoint reports no local candidates; when it reports some but
            // is not using V19 RFC ICE, the list is created yet stays empty, so callers see an
            // empty candidate list rather than null.
            List<Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportCandidate> localTransportCandidates = null;
            if (localCandidates != null && localCandidates.Count > 0)
            {
                localTransportCandidates = new List<Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportCandidate>(localCandidates.Count);

                if (rtpEndpoint.IceVersionType == Microsoft.Rtc.Internal.Media.RtpIceVersionType.V19Rfc)
                {
                    // Null entries in the endpoint's candidate list are skipped, so the result can
                    // hold fewer candidates than the capacity reserved above.
                    foreach (var candidate in localCandidates)
                    {
                        if (candidate != null)
                        {
                            var candidateAddress = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress(candidate.Address, candidate.RtpPort, candidate.RtcpPort, MediaSessionAgent.MediaTransportTypeOfRtpAddress(candidate));
                            Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress relatedAddress = null;
                            if (candidate.RelatedAddress != null)
                            {
                                // The related address reuses the candidate's own transport type
                                // and is only built when the endpoint supplies one; otherwise the
                                // candidate carries a null related address.
                                relatedAddress = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress(candidate.RelatedAddress, candidate.RelatedRtpPort, candidate.RelatedRtcpPort, MediaSessionAgent.MediaTransportTypeOfRtpAddress(candidate));
                            }

                            // The endpoint's CandidateId is passed in the slot that
                            // RtpEndpointInfoFromMediaTransportCandidate later reads back as
                            // Username, and the connection and network types go through the same
                            // mapping helpers used in the reverse direction.
                            var transportCandidate = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportCandidate(candidateAddress, candidate.Foundation, candidate.CandidateId, candidate.Password, MediaSessionAgent.MediaCandidateTypeOfRtpConnectionType(candidate), candidate.RtpPriority, candidate.RtcpPriority, relatedAddress, MediaSessionAgent.CandidateNetworkTypeOfRtpNetworkType(candidate.NetworkType));
                            localTransportCandidates.Add(transportCandidate);
                        }
                    }
                }
            }

            var localTransportInfo = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportInfo(defaultLocalTransportAddress, localTransportCandidates);

            // Any non-UDP default transport (TCP or TLS as mapped above) marks the local side as
            // the passive TCP party.
            if (defaultLocalTransportAddress.TransportType != Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportType.Udp)
            {
                localTransportInfo.TcpConnectionStatus = Microsoft.Rtc.Internal.Collaboration.Media.TcpConnectionStatus.Passive;
            }

            // Preferred remote candidates need to be included.
            if (preferredRemoteCandidateAvailable && rtpEndpoint.IceVersionType == Microsoft.Rtc.Internal.Media.RtpIceVersionType.V19Rfc)
            {
                var remoteEndpointInfo = rtpEndpoint.PreferredRemoteEndpointInfo;
                localTransportInfo.RemoteCandidate = new Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress(remoteEndpointInfo.Address, remoteEndpointInfo.RtpPort, remoteEndpointInfo.RtcpPort, MediaSessionAgent.MediaTransportTypeOfRtpAddress(remoteEndpointInfo));
            }


            // populate ice ufrag and ice password from local transport candidates to local transport info
            if (localTransportCandidates != null && localTransportCandidates.Count > 0)
            {
                // The ICE username and password for the whole transport info come from the first
                // candidate only, so every candidate is assumed to share the same credentials;
                // with no candidates these fields are left unset.
                localTransportInfo.IceV19Username = localTransportCandidates[0].Username;
                localTransportInfo.IceV19Password = localTransportCandidates[0].Password;
            }

            return localTransportInfo;
        }

        /// <summary>
        /// Checks if any dialog or media contains ICE candidates
        /// </summary>
        /// <param name="sdpDialog"></param>
        /// <returns></returns>
        private static bool NoIceSupportingMediaInSdpDialog(Microsoft.Rtc.Internal.Collaboration.Media.SdpDialogNegotiationContext sdpDialog)
        {
            // The pending offer/answer list takes precedence over the current one whenever it
            // exists; when there is no pending list the current list must be non-null, because a
            // foreach over null throws.
            foreach (var offerAnswerInfo in sdpDialog.PendingOfferAnswerList != null ? (IEnumerable<Microsoft.Rtc.Internal.Collaboration.Media.SdpMediaOfferAnswerInfo>)sdpDialog.PendingOfferAnswerList : (IEnumerable<Microsoft.Rtc.Internal.Collaboration.Media.SdpMediaOfferAnswerInfo>)sdpDialog.CurrentOfferAnswerList)
            {
                // The traversal is done over the negotiated medias only.
                // Medias without a media channel do not count.
                if (offerAnswerInfo.MediaChannel != null)
                {
                    // Only entries waiting for an answer or whose answer was generated are
                    // inspected; other statuses never make the result false.
                    switch (offerAnswerInfo.Status)
                    {
                        case Microsoft.Rtc.Internal.Collaboration.Media.OfferAnswerStatus.PendingAnswer:
                        case Microsoft.Rtc.Internal.Collaboration.Media.OfferAnswerStatus.AnswerGenerated:
                            // It is sufficient to check the remote transport info since an ICE based client would send atleast 1 remote candidate
                            // even in its initial offer (the first offer in an incoming call).
                            if (offerAnswerInfo.RemoteTransportInfo != null && offerAnswerInfo.RemoteTransportInfo.TransportCandidates != null && offerAnswerInfo.RemoteTransportInfo.TransportCandidates.Count > 0)
                            {
                                // A single negotiated media whose remote side offered at least one
                                // transport candidate is enough to report that ICE is in use.
                                return false;
                            }

                            break;
                    }
                }
            }

            // Reached when no qualifying media carried remote candidates, including the case of an
            // empty list, so an empty dialog counts as having no ICE-supporting media.
            return true;
        }

        /// <summary>
        /// function to swap media flow status
        /// </summary>
        /// <param name="flowStatus"></param>
        /// <returns></returns>
        public static Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus ReverseMediaFlowStatus(Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus flowStatus)
        {
            // Swaps direction to view a flow status from the other party's side; for example Send
            // becomes Receive, while NoFlow, SendReceive and unknown values come back unchanged.
            switch (flowStatus)
            {
                case Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.NoFlow:
                case Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.SendReceive:
                    return flowStatus;
                case Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.Send:
                    return MediaFlowStatus.Receive;
                case Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.Receive:
                    return MediaFlowStatus.Send;
                default:
                    return flowStatus;
            }
        }

        /// <summary>
        /// Function helps determine the media flow status 
        /// based on what's locally negotiated and what's
        /// remotely negotiated 
        /// </summary>
        /// <param name="flowStatusA"></param>
        /// <param name="flowStatusB"></param>
        /// <returns></returns>
        public static Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus IntersectMediaFlowStatus(Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus flowStatusA, Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus flowStatusB)
        {
            // SendReceive acts as the identity: SendReceive with Send gives Send, and SendReceive
            // with NoFlow gives NoFlow.
            if (flowStatusA == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.SendReceive)
            {
                return flowStatusB;
            }

            if (flowStatusB == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.SendReceive)
            {
                return flowStatusA;
            }

            // Matching one-way statuses keep their direction, e.g. Receive with Receive gives
            // Receive.
            if (flowStatusB == flowStatusA)
            {
                return flowStatusB;
            }

            // Any other pair, such as Send with Receive or NoFlow with Send, has no common
            // direction and yields NoFlow.
            return Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.NoFlow;
        }

        /// <summary>
        /// Asynchronously sets the media flow status based on pause / resume state
        /// </summary>
        /// <param name="label"></param>
        /// <param name="localFilter"></param>
        /// <param name="userCallback"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public IAsyncResult BeginApplyLocalMediaFlowStatusFilter(string label, Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus localFilter, AsyncCallback userCallback, object state)
        {
            // The request is not applied here; it is queued on the agent's media work item queue
            // so that it runs in order with the agent's other media work items, and the returned
            // object is what the caller hands to EndApplyLocalMediaFlowStatusFilter.
            ApplyLocalMediaFlowStatusFilterAsyncResult applyMediaFlowAsyncResult = new ApplyLocalMediaFlowStatusFilterAsyncResult(this, label, localFilter, userCallback, state);
            this.m_mediaWorkitemQueue.EnqueueAndProcess(applyMediaFlowAsyncResult);

            return applyMediaFlowAsyncResult;
        }

        /// <summary>
        /// Ends the asynchronous call for setting the media flow status based on pause / resume state
        /// </summary>
        /// <param name="asyncResult"></param>
        public void EndApplyLocalMediaFlowStatusFilter(IAsyncResult asyncResult)
        {
            MediaSessionAgent.ApplyLocalMediaFlowStatusFilterAsyncResult applyMediaFlowAsyncResult = asyncResult as MediaSessionAgent.ApplyLocalMediaFlowStatusFilterAsyncResult;

            // If the ar is null or not of the right type, throw here
            if (applyMediaFlowAsyncResult == null)
            {
                // The message is a resource key literal, not formatted text.
                throw new ArgumentException("AVMediaResources.InvalidAsyncResultObject");
            }

            // Ownership is checked against this agent before waiting, so a result from another
            // agent is rejected; waiting then blocks until the queued work item finishes, and
            // ThrowIfFailed rethrows whatever failure the processing recorded.
            applyMediaFlowAsyncResult.CheckAndResetOwner(this, "asyncResult");
            applyMediaFlowAsyncResult.WaitForCompletion();

            applyMediaFlowAsyncResult.ThrowIfFailed();
        }

        /// <summary>
        /// Processes the ApplyMediaFlowStatusFilter
        /// </summary>
        /// <param name="workitem"></param>
        private void ProcessApplyLocalMediaFlowStatusFilterWorkitem(ApplyLocalMediaFlowStatusFilterAsyncResult workitem)
        {
            MediaChannelContext mediaChannelFound = null;
            // The filter can only be applied once a default dialog context exists; the exception
            // propagates to the work item and surfaces through EndApplyLocalMediaFlowStatusFilter.
            if (this.m_defaultDialogContext == null)
            {
                throw new InvalidOperationException();
            }

            // Takes the first currently negotiated media whose Label matches; later media with the
            // same label are ignored.
            foreach (var mediaChannel in this.m_defaultDialogContext.CurrentNegotiatedMedia)
            {
                if (mediaChannel.Label == workitem.Label)
                {
                    mediaChannelFound = mediaChannel;
                    break;
                }
            }

            if (mediaChannelFound == null)
            {
                throw new InvalidOperationException();
            }

            // The filter is recorded before the status check, so it is remembered even when it
            // cannot be applied yet and is picked up the next time ApplyMediaFlowStatus runs for
            // this channel.
            this.m_mediaChannelRtpMediaContexts[workitem.Label].LocalFilter = workitem.LocalFilter;
            // Streams are only started or stopped right away when the channel status is None; for
            // any other status the method returns with just the stored filter changed.
            if (mediaChannelFound.Status != MediaChannelStatus.None)
            {
                return;
            }

            // The RTP channel is looked up through the media context for this label using the
            // channel's Tag.
            ApplyMediaFlowStatus(mediaChannelFound, this.m_mediaChannelRtpMediaContexts[workitem.Label].RtpChannel(mediaChannelFound.Tag));
        }

        /// <summary>
        /// Applies the media flow status to the RTP channel streams
        /// </summary>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpChannel"></param>
        private void ApplyMediaFlowStatus(MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel)
        {
            // Reads the local filter under the channel's ModalityName, not its Label; e.g.
            // negotiated SendReceive with a local filter of Receive gives Receive, turning receive
            // on and send off.
            var flowStatus = IntersectMediaFlowStatus(mediaChannel.MediaFlowStatus, this.m_mediaChannelRtpMediaContexts[mediaChannel.ModalityName].LocalFilter);

            // Each direction is active when the combined status names it alone or as part of
            // SendReceive; NoFlow turns both off.
            bool receiveActive = flowStatus == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.Receive || flowStatus == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.SendReceive;
            bool sendActive = flowStatus == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.Send || flowStatus == Microsoft.Rtc.Internal.Collaboration.Media.MediaFlowStatus.SendReceive;

            // Start is only called on a stopped stream and Stop only on a stream not already
            // stopped, so repeated calls with the same status leave the streams as they are.
            if (receiveActive && rtpChannel.ReceiveStream.State == Microsoft.Rtc.Internal.Media.RtpStreamState.Stopped)
            {
                rtpChannel.ReceiveStream.Start();
            }
            else if (!receiveActive && rtpChannel.ReceiveStream.State != Microsoft.Rtc.Internal.Media.RtpStreamState.Stopped)
            {
                rtpChannel.ReceiveStream.Stop();
            }

            if (sendActive && rtpChannel.SendStream.State == Microsoft.Rtc.Internal.Media.RtpStreamState.Stopped)
            {
                rtpChannel.SendStream.Start();
            }
            else if (!sendActive && rtpChannel.SendStream.State != Microsoft.Rtc.Internal.Media.RtpStreamState.Stopped)
            {
                rtpChannel.SendStream.Stop();
            }
        }

        /// <summary>
        /// Maps the RtpEndpoint's media relay candidate allocation status and client policies
        /// to the account manager's media relay candidate allocation status.
        /// </summary>
        /// <param name="rtpEndpoint"></param>
        private void RecordMediaRelayCandidateAllocationStatus(Microsoft.Rtc.Internal.Media.RtpEndpoint rtpEndpoint)
        {
            MediaRelayCandidatesAllocationStatus statusThisTime;
            // Checks run in priority order and the first match wins; a relay attempt that was
            // never made overrides every other signal.
            if ((rtpEndpoint.EndpointStatistics.IceWarningFlags & Microsoft.Rtc.Internal.Media.RtpIceWarningFlags.NoMediaRelayAttempted) != 0)
            {
                statusThisTime = MediaRelayCandidatesAllocationStatus.NoAllocationAttempted;
            }
            else
            if (rtpEndpoint.ConnectivityServers == null || (rtpEndpoint.EndpointStatistics.IceWarningFlags & Microsoft.Rtc.Internal.Media.RtpIceWarningFlags.InvalidMediaRelayCandidateUrl) != 0 || rtpEndpoint.EndpointStatistics.LocalIceStatistics == null)
            {
                // Missing connectivity servers, an invalid relay URL flag or absent local ICE
                // statistics leave the previously recorded status as it is instead of inventing a
                // new one.
                statusThisTime = this.MediaRelayCandidatesAllocationStatus;
            }
            else
            if ((rtpEndpoint.EndpointStatistics.LocalIceStatistics.ConnectionTypesAvailable & (Microsoft.Rtc.Internal.Media.RtpConnectionType.UdpMediaRelayConnection | Microsoft.Rtc.Internal.Media.RtpConnectionType.TcpMediaRelayConnection)) != 0)
            {
                statusThisTime = MediaRelayCandidatesAllocationStatus.AllocationSucceeded;
            }
            else
            {
                // With no relay connection available, the most specific warning decides the
                // failure reason: no ping response, then no allocation response, then connection
                // reset; with none of these flags the result is UnableToConnect.
                Microsoft.Rtc.Internal.Media.RtpIceWarningFlags iceWarningFlags = rtpEndpoint.EndpointStatistics.IceWarningFlags;

                if ((iceWarningFlags & Microsoft.Rtc.Internal.Media.RtpIceWarningFlags.NoMediaRelayPingResponseReceived) != 0)
                {
                    statusThisTime = MediaRelayCandidatesAllocationStatus.NoMediaRelayPingMessageResponse;
                }
                else
                if ((iceWarningFlags & Microsoft.Rtc.Internal.Media.RtpIceWarningFlags.NoMediaRelayResponseReceived) != 0)
                {
                    statusThisTime = MediaRelayCandidatesAllocationStatus.NoAllocationResponse;
                }
                else
                if ((iceWarningFlags & Microsoft.Rtc.Internal.Media.RtpIceWarningFlags.ReceivedSOConnectionReset) != 0)
                {
                    statusThisTime = MediaRelayCandidatesAllocationStatus.ConnectionReset;
                }
                else
                {
                    statusThisTime = MediaRelayCandidatesAllocationStatus.UnableToConnect;
                }
            }

            // The computed status overwrites the property on every call.
            this.MediaRelayCandidatesAllocationStatus = statusThisTime;
        }

        /// <summary>
        /// Applies the rtp media formats to RTP channel
        /// </summary>
        /// <param name="rtpChannel"></param>
        /// <param name="supportedCodecs"></param>
        /// <param name="streamDirection"></param>
        /// <param name="rtpCodecList"></param>
        private static void ApplyMediaFormatsToRtpStreamCodecs(Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel, IList<CodecInfo> supportedCodecs, CodecAllowedStreamDirections streamDirection, Microsoft.Rtc.Internal.Media.MediaCollection<Microsoft.Rtc.Internal.Media.RtpCodec> rtpCodecList)
        {
            // Only the send pass assigns payload types and order; the receive pass just enables
            // the matching codecs.
            bool sendDirection = (streamDirection & CodecAllowedStreamDirections.Send) != 0;

            // Disable all the codecs from the list at first.
            foreach (var rtpCodec in rtpCodecList)
            {
                rtpCodec.Enabled = false;
            }

            int codecOrder = 0;
            bool codecChanged = false;
            // The order of supportedCodecs sets the send priority; e.g. supported codecs A (both
            // directions), B (receive only) and C (both) give A order 0 and C order 1 on the send
            // pass, while B is skipped there.
            foreach (CodecInfo codec in supportedCodecs)
            {
                // Check if the codec is enabled and allow for the stream direction
                if (!codec.Enabled || (codec.AllowedStreamDirections & streamDirection) == 0)
                {
                    continue;
                }

                // Loop through all the rtp codec until we find a match with the codec
                foreach (Microsoft.Rtc.Internal.Media.RtpCodec rtpCodec in rtpCodecList)
                {
                    // Codec IDs are compared as integers because the two codec enums are different
                    // types; only the first RTP codec with a matching ID is used, thanks to the
                    // break further down.
                    if ((int)codec.CodecId != (int)rtpCodec.CodecId)
                    {
                        continue;
                    }

                    foreach (Microsoft.Rtc.Internal.Media.RtpCodecFormat codecFormat in rtpCodec.CodecFormats)
                    {
                        // Enable every format of a matching codec; the format data itself is left unchanged.
                        codecFormat.Enabled = true;
                    }

                    rtpCodec.Enabled = true;

                    if (sendDirection)
                    {
                        // The remote codec might have changed. We need to check it
                        // and update it
                        if (rtpCodec.PayloadType != codec.RemotePayloadType)
                        {
                            // The send payload type follows the remote party's value; any change
                            // is noted so the send stream can be stopped after the loop.
                            rtpCodec.PayloadType = codec.RemotePayloadType;
                            codecChanged = true;
                        }

                        // The order counter only advances on matched codecs, so unmatched
                        // supported codecs leave no gaps.
                        rtpCodec.Order = codecOrder;
                        codecOrder++;
                    }

                    break;
                }
            }

            // If we are in send direction and the codec has changed, we need to stop the stream.
            if (sendDirection && codecChanged)
            {
                rtpChannel.SendStream.Stop();
            }
        }

        /// <summary>
        /// Applies the sdp attributes into RTP channel
        /// </summary>
        /// <param name="rtpChannel"></param>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpConfigContext"></param>
        /// <param name="settings"></param>
        private static void ApplyMediaFormats(Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel, MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpConfigurationContext rtpConfigContext, MediaSessionSettings settings)
        {
            // Audio is tested first, then H264 video; a format set of any other type leaves the
            // configuration context untouched.
            AudioMediaFormatSet audioMediaFormat = mediaChannel.MediaFormatSet as AudioMediaFormatSet;
            if (audioMediaFormat != null)
            {
                // The configuration context must be the audio subtype whenever the format set is
                // audio, because the cast result is used without a null check.
                Microsoft.Rtc.Internal.Media.RtpAudioConfigurationContext rtpAudioConfigContext = rtpConfigContext as Microsoft.Rtc.Internal.Media.RtpAudioConfigurationContext;
                if ((settings.Flags & MediaSessionSettingFlags.EnableVtcGatewayInterop) != 0)
                {
                    // Set AGC for interop calls
                    rtpAudioConfigContext.EnableReceiveAGC = true;
                }

                ApplyAudioMediaFormats(rtpChannel, audioMediaFormat, rtpAudioConfigContext);
                return;
            }

            H264VideoMediaFormatSet videoMediaFormat = mediaChannel.MediaFormatSet as H264VideoMediaFormatSet;
            if (videoMediaFormat != null)
            {
                // As with audio, the configuration context must be the video subtype here, because
                // the cast result is not checked for null.
                Microsoft.Rtc.Internal.Media.RtpVideoConfigurationContext rtpVideoConfigContext = rtpConfigContext as Microsoft.Rtc.Internal.Media.RtpVideoConfigurationContext;
                ApplyVideoMediaFormats(rtpChannel, videoMediaFormat, rtpVideoConfigContext, settings);

                return;
            }
        }

        /// <summary>
        /// Applies the rtp media formats to RTP channel
        /// </summary>
        /// <param name="rtpChannel"></param>
        /// <param name="audioMediaFormat"></param>
        /// <param name="rtpConfigurationContext"></param>
        private static void ApplyAudioMediaFormats(Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel, AudioMediaFormatSet audioMediaFormat, Microsoft.Rtc.Internal.Media.RtpAudioConfigurationContext rtpConfigurationContext)
        {
            // Both passes read the same supported codec list, with the direction bits deciding
            // which codecs each stream keeps.
            ApplyMediaFormatsToRtpStreamCodecs(rtpChannel, audioMediaFormat.SupportedCodecs, CodecAllowedStreamDirections.Send, rtpConfigurationContext.SendCodecs);
            ApplyMediaFormatsToRtpStreamCodecs(rtpChannel, audioMediaFormat.SupportedCodecs, CodecAllowedStreamDirections.Receive, rtpConfigurationContext.ReceiveCodecs);

            // Each flag is written only when it differs from the current value, and each payload
            // type is updated only while its feature is enabled, so a disabled feature keeps its
            // old payload type.
            if (audioMediaFormat.NarrowbandCNEnabled != rtpConfigurationContext.EnableNarrowBandCNP)
            {
                rtpConfigurationContext.EnableNarrowBandCNP = audioMediaFormat.NarrowbandCNEnabled;
            }

            if (rtpConfigurationContext.EnableNarrowBandCNP && rtpConfigurationContext.SendNarrowBandCNPPayloadType != audioMediaFormat.RemoteNarrowbandCNPayloadType)
            {
                rtpConfigurationContext.SendNarrowBandCNPPayloadType = audioMediaFormat.RemoteNarrowbandCNPayloadType;
            }

            if (audioMediaFormat.WidebandCNEnabled != rtpConfigurationContext.EnableWideBandCNP)
            {
                rtpConfigurationContext.EnableWideBandCNP = audioMediaFormat.WidebandCNEnabled;
            }

            if (rtpConfigurationContext.EnableWideBandCNP && rtpConfigurationContext.SendWideBandCNPPayloadType != audioMediaFormat.RemoteWidebandCNPayloadType)
            {
                rtpConfigurationContext.SendWideBandCNPPayloadType = audioMediaFormat.RemoteWidebandCNPayloadType;
            }

            if (audioMediaFormat.FECEnabled != rtpConfigurationContext.EnableFEC)
            {
                rtpConfigurationContext.EnableFEC = audioMediaFormat.FECEnabled;
            }

            if (rtpConfigurationContext.EnableFEC && rtpConfigurationContext.SendFECPayloadType != audioMediaFormat.RemoteFECPayloadType)
            {
                rtpConfigurationContext.SendFECPayloadType = audioMediaFormat.RemoteFECPayloadType;
            }

            // DTMF has no enable switch in the configuration context; only the send payload type
            // is synced here, and receive-side DTMF is handled by ApplyDtmfControlStatus.
            if (audioMediaFormat.DTMFEnabled)
            {
                if (rtpConfigurationContext.SendDTMFPayloadType != audioMediaFormat.RemoteDTMFPayloadType)
                {
                    rtpConfigurationContext.SendDTMFPayloadType = audioMediaFormat.RemoteDTMFPayloadType;
                }
            }
        }

        /// <summary>
        /// Applies the rtp media formats to RTP channel
        /// </summary>
        /// <param name="rtpChannel"></param>
        /// <param name="videoMediaFormat"></param>
        /// <param name="rtpConfigurationContext"></param>
        /// <param name="settings"></param>
        private static void ApplyVideoMediaFormats(Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel, H264VideoMediaFormatSet videoMediaFormat, Microsoft.Rtc.Internal.Media.RtpVideoConfigurationContext rtpConfigurationContext, MediaSessionSettings settings)
        {
            ApplyMediaFormatsToRtpStreamCodecs(rtpChannel, videoMediaFormat.SupportedCodecs, CodecAllowedStreamDirections.Send, rtpConfigurationContext.SendCodecs);
            ApplyMediaFormatsToRtpStreamCodecs(rtpChannel, videoMediaFormat.SupportedCodecs, CodecAllowedStreamDirections.Receive, rtpConfigurationContext.ReceiveCodecs);

            // Unlike audio, the video FEC flag is assigned unconditionally, while the FEC payload
            // type is only updated when FEC is on.
            rtpConfigurationContext.EnableFEC = videoMediaFormat.VideoFECEnabled;
            if (videoMediaFormat.VideoFECEnabled)
            {
                rtpConfigurationContext.SendFECPayloadType = videoMediaFormat.RemoteFECPayloadType;
            }

            // Peer H264 limits are only copied when a standard H264 codec is available; the
            // parameter set may still be null, in which case the earlier peer values stay.
            if (videoMediaFormat.FindAvailableCodec(Microsoft.Rtc.Internal.Collaboration.Media.CodecId.H264Std) != null)
            {
                var h264Parameters = videoMediaFormat.H264StdFormatParameters;

                if (h264Parameters != null)
                {
                    rtpConfigurationContext.PeerProfileLevelId = (uint)h264Parameters.ProfileLevelId;
                    rtpConfigurationContext.PeerMaxFrameSizeinMacroblocks = (uint)h264Parameters.MaxFS;
                    rtpConfigurationContext.PeerMaxMacroblockProcessingRate = (uint)h264Parameters.MaxMbps;
                    rtpConfigurationContext.PeerMaxBR = (uint)h264Parameters.MaxBitrate;
                    // MaxFPS is stored scaled by 100, so a value of 3000 becomes a peer maximum
                    // frame rate of 30.0.
                    rtpConfigurationContext.PeerMaxFrameRate = (float)h264Parameters.MaxFPS / 100;
                }

                rtpConfigurationContext.PeerSupportsPortraitMode = settings.PeerSupportsPortraitMode;

                // A non-positive minimum send resolution means not set and leaves the existing
                // context value in place.
                if (settings.PeerMinimumSendResolution > 0)
                {
                    rtpConfigurationContext.PeerMinimumSendResolution = settings.PeerMinimumSendResolution;
                }
            }
        }

        /// <summary>
        /// Applies SSRC
        /// </summary>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpConfigContext"></param>
        private static void ApplySsrcRange(MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpConfigurationContext rtpConfigContext)
        {
            // Apply send ssrc range
            if (mediaChannel.SendSsrcRange != null)
            {
                // Range bounds are cast to uint before being passed; a channel without a send
                // range leaves the context's send range untouched.
                rtpConfigContext.SetSendSSRCRange((uint)mediaChannel.SendSsrcRange.Start, (uint)mediaChannel.SendSsrcRange.End);
            }

            // Apply receive ssrc range
            if (mediaChannel.SendSsrcRange != null && mediaChannel.RecvSsrcRange != null)
            {
                // The receive range is only applied when the channel also has a send range.
                rtpConfigContext.SetReceiveSSRCRange((uint)mediaChannel.RecvSsrcRange.Start, (uint)mediaChannel.RecvSsrcRange.End);
            }
        }

        /// <summary>
        /// Applies RTC peer capabilities
        /// </summary>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpConfigContext"></param>
        private static void ApplyRtcpCapabilities(MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpConfigurationContext rtpConfigContext)
        {
            // With no remote capabilities the peer flags keep whatever values the context already
            // holds rather than being cleared.
            if (mediaChannel.RemoteRtcpCapabilities == RtpCapabilities.None)
            {
                return;
            }

            // Both peer flag sets are derived from the same remote RTCP capabilities value, one
            // for receiving and one for sending.
            rtpConfigContext.PeerReceiveCapabilitySupportFlags = MediaSessionAgent.PeerRecvRtpCapabilitySupportFlags(mediaChannel.RemoteRtcpCapabilities);
            rtpConfigContext.PeerSendCapabilitySupportFlags = MediaSessionAgent.PeerSendRtpCapabilitySupportFlags(mediaChannel.RemoteRtcpCapabilities);
        }

        /// <summary>
        /// Applies DTMF control status
        /// </summary>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpChannel"></param>
        private static void ApplyDtmfControlStatus(MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel)
        {
            AudioMediaFormatSet audioMediaFormat = mediaChannel.MediaFormatSet as AudioMediaFormatSet;
            Microsoft.Rtc.Internal.Media.RtpAudioChannel rtpAudioChannel = rtpChannel as Microsoft.Rtc.Internal.Media.RtpAudioChannel;

            // Only audio format sets on audio channels that expose a DTMF control are touched;
            // anything else is silently skipped.
            if (audioMediaFormat != null && rtpAudioChannel != null && rtpAudioChannel.DtmfControl != null)
            {
                // Receive-side DTMF follows the negotiated DTMF flag, and the property is only
                // written when it changes.
                if (rtpAudioChannel.DtmfControl.ReceiveActive != audioMediaFormat.DTMFEnabled)
                {
                    rtpAudioChannel.DtmfControl.ReceiveActive = audioMediaFormat.DTMFEnabled;
                }
            }
        }

        /// <summary>
        /// Applies TTY control status
        /// </summary>
        /// <param name="mediaChannel"></param>
        /// <param name="rtpChannel"></param>
        private static void ApplyTtyControlStatus(MediaChannelContext mediaChannel, Microsoft.Rtc.Internal.Media.RtpChannel rtpChannel)
        {
        }

        /// <summary>
        /// Converts a collaboration transport address into an RTP endpoint info with the same RTP
        /// address and ports, mapping the transport type through RtpTransportTypeOfMediaAddress so
        /// that unknown types become UDP.
        /// </summary>
        private static Microsoft.Rtc.Internal.Media.RtpEndpointInfo RtpEndpointInfoFromMediaTransportAddress(Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportAddress mediaAddress)
        {
            return new Microsoft.Rtc.Internal.Media.RtpEndpointInfo(mediaAddress.RtpAddress, mediaAddress.RtpPort, mediaAddress.RtcpPort)
            {
                TransportType = RtpTransportTypeOfMediaAddress(mediaAddress),
            };
        }

        /// <summary>
        /// Reverse of the candidate building in LocalTransportInfoFromRtpEndpoint: starts from the
        /// candidate's transport address, then copies foundation, credentials, priorities,
        /// connection type, related address and network type onto the RTP endpoint info.
        /// </summary>
        private static Microsoft.Rtc.Internal.Media.RtpEndpointInfo RtpEndpointInfoFromMediaTransportCandidate(Microsoft.Rtc.Internal.Collaboration.Media.MediaTransportCandidate transportCandidate)
        {
            Microsoft.Rtc.Internal.Media.RtpEndpointInfo candidate = RtpEndpointInfoFromMediaTransportAddress(transportCandidate.TransportAddress);

            candidate.Foundation = transportCandidate.Foundation;
            // The candidate's Username goes into CandidateId, matching the forward mapping where
            // CandidateId fills the username slot.
            candidate.CandidateId = transportCandidate.Username;
            candidate.Password = transportCandidate.Password;

            candidate.ConnectionType = MediaSessionAgent.RtpConnectionTypeOfMediaCandidate(transportCandidate);
            candidate.RtpPriority = transportCandidate.RtpPriority;
            candidate.RtcpPriority = transportCandidate.RtcpPriority;

            // Related address and ports are only set when the candidate has a related address;
            // otherwise they keep the values the RTP endpoint info was constructed with.
            if (transportCandidate.RelatedAddress != null)
            {
                candidate.RelatedAddress = transportCandidate.RelatedAddress.RtpAddress;
                candidate.RelatedRtpPort = transportCandidate.RelatedAddress.RtpPort;
                candidate.RelatedRtcpPort = transportCandidate.RelatedAddress.RtcpPort;
            }

            candidate.NetworkType = MediaSessionAgent.RtpNetworkTypeOfCandidateNetworkType(transportCandidate.NetworkType);

            return candidate;
        }

        /// <summary>
        /// Returns the CandidateType
        /// </summary>
        /// <param name="rtpEndpointInfo"></param>
        /// <returns></returns>
        private static Microsoft.Rtc.Internal.Collaboration.Media.CandidateType MediaCandidateTypeOfRtpConnectionType(Microsoft.Rtc.Internal.Media.RtpEndpointInfo rtpEndpointInfo)
        {
            // Several RTP connection types fold into each candidate type: host and VPN become
            // Host, every reflexive variant becomes ServerReflexive, relay and TURN become
            // Relayed, and the UDP, TCP and TLS media relay types become MediaRelay.
            switch (rtpEndpointInfo.ConnectionType)
            {
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.HostConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.VpnConnection:
                    return CandidateType.Host;
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.ReflexiveConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.PeerReflexiveConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.TcpReflexiveConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.UdpReflexiveConnection:
                    return CandidateType.ServerReflexive;
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.RelayConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.TurnConnection:
                    return CandidateType.Relayed;
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.UdpMediaRelayConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.TcpMediaRelayConnection:
                case Microsoft.Rtc.Internal.Media.RtpConnectionType.TlsMediaRelayConnection:
                    return CandidateType.MediaRelay;
                default:
                    // Any connection type not listed, including ones added later to the RTP enum,
                    // is reported as Host rather than failing.
                    return CandidateType.Host; // default to host type
            }
        }
    }
}
