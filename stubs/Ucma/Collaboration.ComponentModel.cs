// Stand-in for Microsoft UCMA 5.0's extension points for calls and media (namespaces
// Microsoft.Rtc.Collaboration.ComponentModel and Microsoft.Rtc.Collaboration.AudioVideo): call and media provider
// factories, media providers, offer/answer contexts, SDP containers and the audio/video call. Calls whose kind comes
// from a registered CallFactory are routed like any other; the media providers of a registered MediaProviderFactory
// negotiate through the stand-in server (Collaboration.Calls.Media.cs), as does an audio call's bound provider; a
// conference's audio/video MCU answers the offers of the audio calls that join it (signalling only: no audio flows).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Internal.Media;

using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration
{
    public class SdpContentDescription
    {
        private readonly byte[] body;

        public SdpContentDescription(byte[] body)
        {
            this.body = body ?? throw new ArgumentNullException(nameof(body));
        }

        public byte[] GetBody() => (byte[])body.Clone();
    }

    public class SdpOffer
    {
        public SdpOffer(SdpContentDescription offer) : this(new[] { offer }, null)
        {
        }

        public SdpOffer(IEnumerable<SdpContentDescription> offers, IEnumerable<SignalingHeader> signalingHeaders)
        {
            Offers = new Collection<SdpContentDescription>(new List<SdpContentDescription>(offers));
            SignalingHeaders = new List<SignalingHeader>(signalingHeaders ?? new SignalingHeader[0]);
        }

        public Collection<SdpContentDescription> Offers { get; }
        public IEnumerable<SignalingHeader> SignalingHeaders { get; }
    }

    public class SdpAnswer
    {
        public SdpAnswer(SdpContentDescription answer) : this(answer, SdpAnswerStatus.Ok)
        {
        }

        public SdpAnswer(SdpContentDescription answer, SdpAnswerStatus status)
        {
            Answer = answer;
            Status = status;
        }

        public SdpContentDescription Answer { get; }
        public SdpAnswerStatus Status { get; }
    }
}

namespace Microsoft.Rtc.Collaboration.ComponentModel
{
    public enum SdpAnswerStatus { Ok, Accepted }

    public enum SdpOfferAnswerReason { Outgoing, IncomingOffer, OutgoingRefer, IncomingRefer }

    public class FactoryContext
    {
        internal FactoryContext(Conversation conversation)
        {
            Conversation = conversation;
        }

        public Conversation Conversation { get; }
    }

    /// <summary>Makes calls of the media types it names; registered with the platform.</summary>
    public abstract class CallFactory
    {
        public abstract Collection<string> MediaTypes { get; }

        public abstract object Create(IEnumerable<string> mediaTypes, FactoryContext context);
    }

    /// <summary>Makes the media providers of the media types it names; registered with the platform.</summary>
    public abstract class MediaProviderFactory
    {
        public abstract Collection<string> MediaTypes { get; }

        public abstract object Create(IEnumerable<string> mediaTypes, FactoryContext context);
    }

    /// <summary>The signaling session of a call dialog.</summary>
    public class SignalingSession
    {
        internal SignalingSession(bool isIncoming)
        {
            IsIncoming = isIncoming;
        }

        public bool IsIncoming { get; }
    }

    /// <summary>The dialog of a call.</summary>
    public class CallDialogContext
    {
        internal CallDialogContext(Call call)
        {
            Call = call;
            DialogContext = new DialogContext(call?.CallId ?? Guid.NewGuid().ToString());
        }

        internal Call Call { get; }
        public DialogContext DialogContext { get; }

        public SignalingSession GetSignalingSession() => new SignalingSession(Call?.State == CallState.Incoming);
    }

    public class FlowConfigurationRequestedEventArgs : EventArgs
    {
        public FlowConfigurationRequestedEventArgs(MediaFlow flow)
        {
            Flow = flow;
        }

        public MediaFlow Flow { get; }
    }

    /// <summary>One round of SDP offer and answer of a dialog.</summary>
    public class OfferAnswerContext
    {
        internal OfferAnswerContext(CallDialogContext callDialogContext, SdpOfferAnswerReason reason, bool isEarlyDialog, bool isPrimarySession)
        {
            CallDialogContext = callDialogContext;
            Reason = reason;
            IsEarlyDialog = isEarlyDialog;
            IsPrimarySession = isPrimarySession;
        }

        public CallDialogContext CallDialogContext { get; }
        public bool IsEarlyDialog { get; }
        public bool IsPrimarySession { get; }
        public SdpOfferAnswerReason Reason { get; }

        public RealTimeConnection GetConnection() => new RealTimeConnection { LocalEndpoint = new IPEndPoint(IPAddress.Loopback, 0), RemoteEndpoint = new IPEndPoint(IPAddress.Loopback, 0), ProtocolName = "TLS" };

        public RtpEndpointLocation GetLocalEndpointLocation() => RtpEndpointLocation.None;

        public MediaRelayToken GetMediaRelayToken() => new MediaRelayToken(new List<MediaRelay>(), "standin", "standin", 480);
    }

    /// <summary>A provider of media for calls: produces SDP offers and answers, which the stand-in server exchanges between the two calls.</summary>
    public abstract class MediaProvider
    {
        public abstract IEnumerable<string> SupportedMediaTypes { get; }

        public bool IsEarlyMediaPreferred { get; set; }
        public bool IsEscalationSupported { get; set; }
        public bool IsMcuSupported { get; set; }

        protected abstract IAsyncResult BeginGetOffer(OfferAnswerContext offerAnswerContext, Collection<SdpContentDescription> lastLocalOutgoingSdps, AsyncCallback userCallback, object state);

        protected abstract SdpOffer EndGetOffer(IAsyncResult result);

        protected abstract IAsyncResult BeginGetAnswer(OfferAnswerContext offerAnswerContext, SdpOffer offer, AsyncCallback userCallback, object state);

        protected abstract SdpAnswer EndGetAnswer(IAsyncResult result);

        protected abstract void SetAnswer(OfferAnswerContext context, SdpOffer originalOffer, SdpAnswer answer);

        protected abstract IAsyncResult BeginTerminateMedia(CallDialogContext callDialogContext, bool isTerminatingSignalingSession, AsyncCallback userCallback, object state);

        protected abstract void EndTerminateMedia(IAsyncResult result);

        /// <summary>
        /// Runs a new offer/answer round on the dialog: this side offers, the peer call's provider answers (the
        /// conference's audio/video MCU, for an audio call joined to it).
        /// </summary>
        protected IAsyncResult BeginSdpRenegotiation(CallDialogContext callDialogContext, AsyncCallback userCallback, object state)
        {
            if (callDialogContext == null)
            {
                throw new ArgumentNullException(nameof(callDialogContext));
            }
            Call call = callDialogContext.Call;
            return Apm.Run(() =>
            {
                if (call.Peer == null && call is AudioVideo.AudioVideoCall)
                {
                    call.NegotiateMediaWithMcu(true);
                    return;
                }
                call.NegotiateMedia(call.Peer, true);
            }, userCallback, state);
        }

        protected void EndSdpRenegotiation(IAsyncResult result) => Apm.End(result);

        internal SdpOffer GetOffer(OfferAnswerContext context) => EndGetOffer(BeginGetOffer(context, new Collection<SdpContentDescription>(), null, null));

        internal SdpAnswer GetAnswer(OfferAnswerContext context, SdpOffer offer) => EndGetAnswer(BeginGetAnswer(context, offer, null, null));

        internal void TakeAnswer(OfferAnswerContext context, SdpOffer offer, SdpAnswer answer) => SetAnswer(context, offer, answer);

        internal void TerminateMedia(CallDialogContext callDialogContext) => EndTerminateMedia(BeginTerminateMedia(callDialogContext, true, null, null));

        /// <summary>Hands a new flow to the call of the dialog.</summary>
        protected void RaiseFlowConfigurationRequestedHandler(OfferAnswerContext context, FlowConfigurationRequestedEventArgs args)
        {
            context?.CallDialogContext?.Call?.OfferFlow(args.Flow);
        }
    }
}

namespace Microsoft.Rtc.Signaling
{
    /// <summary>The SIP dialog of a call.</summary>
    public class DialogContext
    {
        internal DialogContext(string callId)
        {
            CallID = callId;
        }

        public string CallID { get; }
    }
}

namespace Microsoft.Rtc.Collaboration.AudioVideo
{
    public class AudioVideoMcuSessionProperties
    {
        public bool SupportsAudio { get; internal set; }
    }

    public class AudioVideoMcuParticipantEndpointProperties
    {
        public bool IsAudioMuted { get; internal set; }
    }

    /// <summary>
    /// The conference's audio/video MCU as a conference session sees it. A media server is not rebuilt: the stand-in only
    /// answers the SDP offers of the calls that join it, and no audio flows.
    /// </summary>
    public class AudioVideoMcuSession
    {
        private int answerVersion;

        public event EventHandler<ParticipantEndpointPropertiesChangedEventArgs<AudioVideoMcuParticipantEndpointProperties>> ParticipantEndpointPropertiesChanged;
        public event EventHandler<PropertiesChangedEventArgs<AudioVideoMcuSessionProperties>> PropertiesChanged;

        public bool TryGetParticipantEndpointProperties(ParticipantEndpoint participantEndpoint, out AudioVideoMcuParticipantEndpointProperties properties)
        {
            properties = null;
            return false;
        }

        /// <summary>
        /// The MCU's answer to a joining call's offer, made from it: each audio line accepted with the first of its codecs
        /// at the loopback address, any other media line refused (port 0).
        /// </summary>
        internal SdpAnswer Answer(SdpOffer offer)
        {
            var answer = new StringBuilder("v=0\r\no=- " + GetHashCode() + " " + Interlocked.Increment(ref answerVersion) + " IN IP4 127.0.0.1\r\ns=-\r\nt=0 0\r\n");
            string[] lines = Encoding.UTF8.GetString(offer.Offers[0].GetBody()).Split('\n').Select(line => line.TrimEnd('\r')).ToArray();
            for (int index = 0; index < lines.Length; index++)
            {
                if (!lines[index].StartsWith("m=", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] media = lines[index].Substring(2).Split(' ');
                string[] attributes = lines.Skip(index + 1).TakeWhile(line => !line.StartsWith("m=", StringComparison.Ordinal)).ToArray();
                if (media[0] != "audio" || media.Length < 4)
                {
                    answer.Append("m=" + media[0] + " 0 " + string.Join(" ", media.Skip(2)) + "\r\n");
                    continue;
                }
                answer.Append("m=audio 9 " + media[2] + " " + media[3] + "\r\nc=IN IP4 127.0.0.1\r\n");
                foreach (string attribute in attributes.Where(line => line.StartsWith("a=rtpmap:" + media[3] + " ", StringComparison.Ordinal) || line.StartsWith("a=mid:", StringComparison.Ordinal)))
                {
                    answer.Append(attribute + "\r\n");
                }
                answer.Append("a=sendrecv\r\n");
            }
            return new SdpAnswer(new SdpContentDescription(Encoding.UTF8.GetBytes(answer.ToString())));
        }
    }

    /// <summary>An audio/video call; routed like any call, its SDP offer and answer run through the bound provider.</summary>
    public class AudioVideoCall : Call
    {
        public AudioVideoCall(Conversation conversation) : base(conversation)
        {
        }

        public override string DefaultMediaType { get => "audio"; set { } }
        public override ReadOnlyCollection<string> SupportedMediaTypes => new ReadOnlyCollection<string>(new[] { "audio" });

        public MediaProvider MediaProvider { get; private set; }

        internal override MediaProvider BoundMediaProvider => MediaProvider;

        public IAsyncResult BeginEstablish(string destinationUri, AsyncCallback userCallback, object state) => BeginEstablish(destinationUri, null, userCallback, state);

        /// <summary>Joins the audio of the conversation's conference: its audio/video MCU answers the call's offer.</summary>
        public IAsyncResult BeginEstablish(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                Conversation.ConferenceSession.JoinAudio(this);
                return new CallMessageData();
            }, userCallback, state);
        }

        public void BindMediaProvider(MediaProvider mediaProvider)
        {
            MediaProvider = mediaProvider ?? throw new ArgumentNullException(nameof(mediaProvider));
        }

        internal override Call CreateIncomingCall(Conversation calleeConversation) => new AudioVideoCall(calleeConversation);

        internal override void OnTerminated() => Conversation.ConferenceSession.LeaveAudio(this);
    }
}

namespace Microsoft.Rtc.Collaboration.AudioVideo
{
    using Microsoft.Rtc.Internal.Media;

    /// <summary>
    /// The process-wide media stack of the platform; file transfer reaches it by reflection (Initialize, CreateConference).
    /// </summary>
    internal static class MediaStackManager
    {
        private static string applicationName;

        internal static void Initialize(string name)
        {
            applicationName = applicationName ?? name;
        }

        internal static ConferenceHolder CreateConference()
        {
            if (applicationName == null)
            {
                throw new InvalidOperationException("The media stack has not been initialized.");
            }
            return new ConferenceHolder(new RtpConference(Call.NegotiatingCall));
        }

        /// <summary>Holds the RTP conference made for a media session.</summary>
        internal sealed class ConferenceHolder
        {
            internal ConferenceHolder(RtpConference conference)
            {
                Conference = conference;
            }

            internal RtpConference Conference { get; }
        }
    }
}
