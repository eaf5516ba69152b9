// Stand-in for Microsoft UCMA 5.0's conversations and calls (namespace Microsoft.Rtc.Collaboration): Conversation,
// participants, Call, InstantMessagingCall and InstantMessagingFlow. Calls are routed between registered endpoints by
// the in-process stand-in server; a call and its peer on the other side raise each other's events.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Mime;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration.ComponentModel;
using Microsoft.Rtc.Internal.Collaboration;
using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;

namespace Microsoft.Rtc.Collaboration
{
    public enum ConversationState { Idle, Establishing, Established, Conferencing, Conferenced, InLobby, Incoming, Terminating, Terminated }

    public enum CallState { Established, Establishing, Idle, Incoming, Terminated, Terminating, Transferring }

    public enum CallStateTransitionReason { Accepted, CallDelayed, CallParked, CallReplaced, CallTransferred, Canceled, Deflected, DeflectedByAutomaticCallDistributor, DeflectedToAnotherDestination, DeflectedToDelegate, DeflectedToTeam, DeflectedWithUnknownReason, EstablishFailed, Established, Establishing, None, ParkFailed, Ringing, Terminated, TerminatedLocally, TerminatedRemotely, TransferAccepted, TransferFailed, TransferSent, TransferredLocally, TransferredRemotely }

    public enum MediaFlowState { Active, Terminated, Idle }

    public enum ComposingState { Composing, Idle }

    public class ConversationSettings
    {
        public string Id { get; set; }
        public string Subject { get; set; }
        public string Priority { get; set; }
    }

    public class ConversationProperties
    {
        public ConversationProperties(object reserved, string subject, string priority)
        {
            Subject = subject;
            Priority = priority;
        }

        public string Subject { get; }
        public string Priority { get; }
    }

    public class ToastMessage
    {
        public ToastMessage(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class ProvisionalResponseOptions
    {
    }

    public class CallEstablishOptions
    {
        /// <summary>The MIME parts the invitation carries besides the offer.</summary>
        internal Collection<MimePartContentDescription> CustomMimeParts { get; set; }
    }

    public class CallDeclineOptions
    {
        public CallDeclineOptions() : this(603)
        {
        }

        public CallDeclineOptions(int responseCode)
        {
            ResponseCode = responseCode;
        }

        public int ResponseCode { get; }
    }

    /// <summary>What the peer sent back when a call was established or accepted.</summary>
    public class CallMessageData
    {
        internal CallMessageData()
        {
        }
    }

    /// <summary>A MIME body, possibly multipart: then its body is made of the parts added to it.</summary>
    public class MimePartContentDescription : ContentDescription
    {
        private readonly List<MimePartContentDescription> parts = new List<MimePartContentDescription>();

        public MimePartContentDescription(ContentType contentType, byte[] body) : base(contentType, body)
        {
        }

        public string ContentTransferEncoding { get; set; }

        public void Add(MimePartContentDescription part)
        {
            if (part == null)
            {
                throw new ArgumentNullException(nameof(part));
            }
            if (ContentType.Boundary == null)
            {
                ContentType.Boundary = "----=_standin_" + Guid.NewGuid().ToString("N");
            }
            parts.Add(part);
        }

        /// <summary>The body; for a multipart description each part in turn between boundary lines.</summary>
        public override byte[] GetBody()
        {
            if (parts.Count == 0)
            {
                return base.GetBody();
            }
            var body = new System.IO.MemoryStream();
            foreach (MimePartContentDescription part in parts)
            {
                string header = "--" + ContentType.Boundary + "\r\nContent-Type: " + part.ContentType + "\r\n"
                    + (part.ContentTransferEncoding == null ? string.Empty : "Content-Transfer-Encoding: " + part.ContentTransferEncoding + "\r\n") + "\r\n";
                Write(body, header);
                byte[] partBody = part.GetBody() ?? new byte[0];
                body.Write(partBody, 0, partBody.Length);
                Write(body, "\r\n");
            }
            Write(body, "--" + ContentType.Boundary + "--\r\n");
            return body.ToArray();
        }

        private static void Write(System.IO.Stream stream, string text)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>A participant of a conversation, local or remote.</summary>
    public class ConversationParticipant
    {
        private readonly List<ParticipantEndpoint> endpoints = new List<ParticipantEndpoint>();
        private readonly HashSet<string> activeMediaTypes = new HashSet<string>();

        internal ConversationParticipant(string uri, string displayName)
        {
            Uri = uri;
            DisplayName = displayName;
            endpoints.Add(new ParticipantEndpoint(this));
        }

        public string Uri { get; }
        public string DisplayName { get; }

        public Collection<ParticipantEndpoint> GetEndpoints()
        {
            lock (endpoints) { return new Collection<ParticipantEndpoint>(endpoints.ToList()); }
        }

        public IEnumerable<string> GetActiveMediaTypes()
        {
            lock (activeMediaTypes) { return activeMediaTypes.ToList(); }
        }

        internal void SetMediaActive(string mediaType, bool active)
        {
            lock (activeMediaTypes)
            {
                if (active) { activeMediaTypes.Add(mediaType); } else { activeMediaTypes.Remove(mediaType); }
            }
        }
    }

    public class ParticipantEndpoint
    {
        internal ParticipantEndpoint(ConversationParticipant participant)
        {
            Participant = participant;
        }

        public ConversationParticipant Participant { get; }

        public IEnumerable<string> GetActiveMediaTypes() => Participant.GetActiveMediaTypes();
    }

    public class ParticipantAttendanceChangedEventArgs : EventArgs
    {
        internal ParticipantAttendanceChangedEventArgs(IEnumerable<ConversationParticipant> added, IEnumerable<ConversationParticipant> removed, int participantCount)
        {
            Added = new Collection<ConversationParticipant>(added.ToList());
            Removed = new Collection<ConversationParticipant>(removed.ToList());
            ParticipantCount = participantCount;
        }

        public Collection<ConversationParticipant> Added { get; }
        public Collection<ConversationParticipant> Removed { get; }
        public int ParticipantCount { get; }
    }

    public class ParticipantPropertiesChangedEventArgs : EventArgs
    {
        internal ParticipantPropertiesChangedEventArgs(ConversationParticipant participant) { Participant = participant; }
        public ConversationParticipant Participant { get; }
    }

    public class EscalateToConferenceRequestedEventArgs : EventArgs
    {
    }

    public enum LobbyRemovalReason { None, Admitted, LeftLobby }

    public class LobbyParticipantAttendanceChangedEventArgs : EventArgs
    {
        internal LobbyParticipantAttendanceChangedEventArgs()
        {
        }

        public Collection<ConversationParticipant> Added { get; } = new Collection<ConversationParticipant>();
        public IEnumerable<KeyValuePair<ConversationParticipant, LobbyRemovalReason>> Removed { get; } = new List<KeyValuePair<ConversationParticipant, LobbyRemovalReason>>();
    }

    /// <summary>A conversation of a local endpoint with remote participants, over one or more calls.</summary>
    public class Conversation
    {
        private readonly object syncRoot = new object();
        private readonly List<ConversationParticipant> remoteParticipants = new List<ConversationParticipant>();
        private readonly List<Call> calls = new List<Call>();
        private ConversationState state = ConversationState.Idle;

        public Conversation(LocalEndpoint endpoint, ConversationSettings settings)
        {
            Endpoint = endpoint ?? throw new ArgumentNullException(nameof(endpoint));
            settings = settings ?? new ConversationSettings();
            Id = string.IsNullOrEmpty(settings.Id) ? Guid.NewGuid().ToString("N") : settings.Id;
            Subject = settings.Subject;
            Priority = settings.Priority ?? "Normal";
            LocalParticipant = new ConversationParticipant(endpoint.OwnerUri, endpoint.OwnerDisplayName);
            ConferenceSession = new ConferenceSession(this);
            endpoint.AddConversation(this);
        }

        public Conversation(LocalEndpoint endpoint) : this(endpoint, null)
        {
        }

        public event EventHandler<StateChangedEventArgs<ConversationState>> StateChanged;
        public event EventHandler<ParticipantAttendanceChangedEventArgs> RemoteParticipantAttendanceChanged;
        public event EventHandler<ParticipantPropertiesChangedEventArgs> ParticipantPropertiesChanged;
        public event EventHandler<EscalateToConferenceRequestedEventArgs> EscalateToConferenceRequested;
        public event EventHandler<LobbyParticipantAttendanceChangedEventArgs> LobbyParticipantAttendanceChanged;

        public LocalEndpoint Endpoint { get; }
        public string Id { get; }
        public string Subject { get; private set; }
        public string Priority { get; private set; }
        public ConversationParticipant LocalParticipant { get; }
        public ConferenceSession ConferenceSession { get; }

        public ConversationState State
        {
            get { lock (syncRoot) { return state; } }
        }

        public ReadOnlyCollection<ConversationParticipant> RemoteParticipants
        {
            get { lock (syncRoot) { return new ReadOnlyCollection<ConversationParticipant>(remoteParticipants.ToList()); } }
        }

        internal StandInServer Server => Endpoint.Server;

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state) => Apm.Run(TerminateCore, userCallback, state);

        public void EndTerminate(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginUpdateProperties(ConversationProperties properties, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (properties == null)
                {
                    throw new ArgumentNullException(nameof(properties));
                }
                lock (syncRoot)
                {
                    Subject = properties.Subject ?? Subject;
                    Priority = properties.Priority ?? Priority;
                }
            }, userCallback, state);
        }

        public void EndUpdateProperties(IAsyncResult result) => Apm.End(result);

        /// <summary>Moves the conversation to a conference: served by the stand-in server's conference store.</summary>
        public IAsyncResult BeginEscalateToConference(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() => ConferenceSession.Escalate(), userCallback, state);
        }

        public void EndEscalateToConference(IAsyncResult result) => Apm.End(result);

        internal void RaiseEscalateToConferenceRequested()
            => Server.Events.Raise(this, EscalateToConferenceRequested, new EscalateToConferenceRequestedEventArgs());

        internal IEnumerable<InstantMessagingCall> InstantMessagingCalls
        {
            get { lock (syncRoot) { return calls.OfType<InstantMessagingCall>().ToList(); } }
        }

        internal void AddCall(Call call)
        {
            lock (syncRoot) { calls.Add(call); }
        }

        /// <summary>A call is established: its remote participant (if it has one) takes part, with the call's media active.</summary>
        internal void OnCallEstablished(Call call, ConversationParticipant remote)
        {
            bool added = false;
            ConversationState previous;
            lock (syncRoot)
            {
                ConversationParticipant present = remote == null ? null : remoteParticipants.FirstOrDefault(p => string.Equals(p.Uri, remote.Uri, StringComparison.OrdinalIgnoreCase));
                if (remote != null && present == null)
                {
                    remoteParticipants.Add(remote);
                    added = true;
                }
                (present ?? remote)?.SetMediaActive(call.DefaultMediaType, true);
                LocalParticipant.SetMediaActive(call.DefaultMediaType, true);
                previous = state;
                state = previous == ConversationState.Conferenced ? previous : ConversationState.Established;
            }
            if (previous != state)
            {
                Server.Events.Raise(this, StateChanged, new StateChangedEventArgs<ConversationState>(previous, ConversationState.Established));
            }
            if (added)
            {
                Server.Events.Raise(this, RemoteParticipantAttendanceChanged, new ParticipantAttendanceChangedEventArgs(new[] { remote }, new ConversationParticipant[0], RemoteParticipants.Count));
            }
        }

        /// <summary>The conference session joined: the conversation is conferenced, as UCMA reports it.</summary>
        internal void OnConferenced()
        {
            ConversationState previous;
            lock (syncRoot) { previous = state; state = ConversationState.Conferenced; }
            Server.Events.Raise(this, StateChanged, new StateChangedEventArgs<ConversationState>(previous, ConversationState.Conferenced));
        }

        /// <summary>A call ended: when no call is left, the remote participants leave and the conversation ends.</summary>
        internal void OnCallTerminated(Call call)
        {
            bool anyLeft;
            lock (syncRoot)
            {
                calls.Remove(call);
                anyLeft = calls.Any(c => c.State != CallState.Terminated);
                if (!calls.Any(c => c.DefaultMediaType == call.DefaultMediaType))
                {
                    // In a conference the others' media is the MCU's to tell.
                    foreach (ConversationParticipant participant in (ConferenceSession.IsJoined ? new List<ConversationParticipant>() : remoteParticipants).Concat(new[] { LocalParticipant }))
                    {
                        participant.SetMediaActive(call.DefaultMediaType, false);
                    }
                }
            }
            if (!anyLeft && !ConferenceSession.IsJoined)
            {
                TerminateCore();
            }
        }

        internal void TerminateCore()
        {
            List<Call> toTerminate;
            List<ConversationParticipant> removed;
            ConversationState previous;
            lock (syncRoot)
            {
                previous = state;
                if (previous == ConversationState.Terminated || previous == ConversationState.Terminating)
                {
                    return;
                }
                state = ConversationState.Terminating;
                toTerminate = calls.ToList();
                removed = remoteParticipants.ToList();
                remoteParticipants.Clear();
            }
            Server.Events.Raise(this, StateChanged, new StateChangedEventArgs<ConversationState>(previous, ConversationState.Terminating));
            foreach (Call call in toTerminate)
            {
                call.TerminateCore(CallStateTransitionReason.TerminatedLocally, true);
            }
            ConferenceSession.Leave();
            if (removed.Count > 0)
            {
                Server.Events.Raise(this, RemoteParticipantAttendanceChanged, new ParticipantAttendanceChangedEventArgs(new ConversationParticipant[0], removed, 0));
            }
            lock (syncRoot) { state = ConversationState.Terminated; }
            Endpoint.RemoveConversation(this);
            Server.Events.Raise(this, StateChanged, new StateChangedEventArgs<ConversationState>(ConversationState.Terminating, ConversationState.Terminated));
        }

        /// <summary>A remote participant's media changed, as the conference's MCU tells: its properties changed.</summary>
        internal void OnParticipantMediaChanged(string uri, string mediaType, bool active)
        {
            ConversationParticipant participant;
            lock (syncRoot)
            {
                participant = remoteParticipants.FirstOrDefault(p => string.Equals(p.Uri, uri, StringComparison.OrdinalIgnoreCase));
            }
            if (participant != null)
            {
                participant.SetMediaActive(mediaType, active);
                Server.Events.Raise(this, ParticipantPropertiesChanged, new ParticipantPropertiesChangedEventArgs(participant));
            }
        }

        internal void RaiseParticipantAttendance(IEnumerable<ConversationParticipant> added, IEnumerable<ConversationParticipant> removed)
        {
            lock (syncRoot)
            {
                foreach (ConversationParticipant participant in added)
                {
                    if (!remoteParticipants.Any(p => string.Equals(p.Uri, participant.Uri, StringComparison.OrdinalIgnoreCase)))
                    {
                        remoteParticipants.Add(participant);
                    }
                }
                foreach (ConversationParticipant participant in removed)
                {
                    remoteParticipants.RemoveAll(p => string.Equals(p.Uri, participant.Uri, StringComparison.OrdinalIgnoreCase));
                }
            }
            Server.Events.Raise(this, RemoteParticipantAttendanceChanged, new ParticipantAttendanceChangedEventArgs(added, removed, RemoteParticipants.Count));
        }
    }

    public class CallStateChangedEventArgs : EventArgs
    {
        internal CallStateChangedEventArgs(CallState previousState, CallState state, CallStateTransitionReason transitionReason)
        {
            PreviousState = previousState;
            State = state;
            TransitionReason = transitionReason;
        }

        public CallState PreviousState { get; }
        public CallState State { get; }
        public CallStateTransitionReason TransitionReason { get; }
    }

    public class CallReceivedEventArgs<TCall> : EventArgs where TCall : Call
    {
        internal CallReceivedEventArgs(TCall call, ConversationParticipant remoteParticipant, ToastMessage toastMessage, Collection<MimePartContentDescription> customMimeParts)
        {
            Call = call;
            RemoteParticipant = remoteParticipant;
            ToastMessage = toastMessage;
            CustomMimeParts = customMimeParts ?? new Collection<MimePartContentDescription>();
        }

        public TCall Call { get; }
        public ConversationParticipant RemoteParticipant { get; }
        public ToastMessage ToastMessage { get; }
        public Collection<MimePartContentDescription> CustomMimeParts { get; }
    }

    public class AutoAcceptNeededEventArgs : EventArgs
    {
    }

    public class CallMessageReceivedEventArgs : EventArgs
    {
        private readonly Call call;

        internal CallMessageReceivedEventArgs(Call call, MessageType messageType, ContentDescription contentDescription)
        {
            this.call = call;
            MessageType = messageType;
            ContentDescription = contentDescription;
            RequestData = new SipRequestData(contentDescription?.ContentType, contentDescription?.GetBody(), null);
        }

        public ContentDescription ContentDescription { get; }
        public MessageType MessageType { get; }
        public SipRequestData RequestData { get; }

        internal int? Response { get; private set; }

        public void SendResponse(int responseCode) => Response = responseCode;
    }

    public class CallTransferReceivedEventArgs : EventArgs
    {
    }

    public class TransferStateChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A call of a conversation. The side that establishes it is routed by the server to every registered endpoint of
    /// the destination; the first that accepts becomes its peer.
    /// </summary>
    public abstract partial class Call
    {
        private readonly object syncRoot = new object();
        private readonly TaskCompletionSource<CallMessageData> establishCompletion = new TaskCompletionSource<CallMessageData>();
        private CallState state = CallState.Idle;
        private Call peer;
        private List<Call> pendingPeers;
        private int pendingDeclines;

        protected Call(Conversation conversation)
        {
            Conversation = conversation ?? throw new ArgumentNullException(nameof(conversation));
            CallId = Guid.NewGuid().ToString();
            conversation.AddCall(this);
        }

        public event EventHandler<CallStateChangedEventArgs> StateChanged;

        public Conversation Conversation { get; }
        public string CallId { get; private set; }
        public ParticipantEndpoint RemoteEndpoint { get; private set; }

        public CallState State
        {
            get { lock (syncRoot) { return state; } }
        }

        public abstract string DefaultMediaType { get; set; }
        public abstract ReadOnlyCollection<string> SupportedMediaTypes { get; }

        internal StandInServer Server => Conversation.Server;
        internal Call Peer { get { lock (syncRoot) { return peer; } } }

        public IAsyncResult BeginEstablish(string destinationUri, CallEstablishOptions options, AsyncCallback userCallback, object state)
        {
            return Apm.From(StartEstablish(destinationUri, null, options?.CustomMimeParts), userCallback, state);
        }

        public CallMessageData EndEstablish(IAsyncResult result) => Apm.End<CallMessageData>(result);

        public IAsyncResult BeginAccept(AsyncCallback userCallback, object state) => Apm.From(Accept(), userCallback, state);

        public CallMessageData EndAccept(IAsyncResult result) => Apm.End<CallMessageData>(result);

        public IAsyncResult BeginTerminate(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() => TerminateCore(CallStateTransitionReason.TerminatedLocally, true), userCallback, state);
        }

        public void EndTerminate(IAsyncResult result) => Apm.End(result);

        public void Decline() => Decline(new CallDeclineOptions());

        public void Decline(CallDeclineOptions options)
        {
            Call caller;
            lock (syncRoot)
            {
                if (state != CallState.Incoming)
                {
                    throw new InvalidOperationException("Only an incoming call can be declined; the call is " + state + ".");
                }
                caller = peer;
            }
            SetState(CallState.Terminated, CallStateTransitionReason.TerminatedLocally);
            Conversation.OnCallTerminated(this);
            caller?.OnDeclined(this, (options ?? new CallDeclineOptions()).ResponseCode);
        }

        /// <summary>Sends an INFO or MESSAGE inside the call; the peer handles it (HandleCallMessageReceived).</summary>
        public IAsyncResult BeginSendMessage(MessageType messageType, ContentType contentType, byte[] body, object options, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                Call remote = Peer;
                if (remote == null || State != CallState.Established)
                {
                    throw new InvalidOperationException("The call is not established.");
                }
                var args = new CallMessageReceivedEventArgs(remote, messageType, new ContentDescription(contentType, body));
                bool handled = remote.HandleCallMessageReceived(args);
                int code = args.Response ?? (handled ? 200 : 488);
                if (code >= 300)
                {
                    throw FailureResponseException.For(code, "Not acceptable here");
                }
                return new SipResponseData(code, "OK");
            }, userCallback, state);
        }

        public SipResponseData EndSendMessage(IAsyncResult result) => Apm.End<SipResponseData>(result);

        protected virtual void HandleTransferReceived(CallTransferReceivedEventArgs e)
        {
        }

        protected virtual void HandleTransferNotificationReceived(TransferStateChangedEventArgs e)
        {
        }

        protected virtual bool HandleCallMessageReceived(CallMessageReceivedEventArgs e) => false;

        /// <summary>Hands the media flow of the call to the derived call; false declines the flow.</summary>
        protected virtual bool HandleFlowConfigurationRequested(MediaFlow mediaFlow) => true;

        /// <summary>Makes the flow of this call once it is connected; null for calls without a flow of their own.</summary>
        internal virtual MediaFlow CreateFlow() => null;

        /// <summary>A media provider made a flow for this call: the call takes it (or not).</summary>
        internal void OfferFlow(MediaFlow flow) => HandleFlowConfigurationRequested(flow);

        internal virtual void OnEstablished(Call remote)
        {
        }

        internal virtual void OnTerminated()
        {
        }

        /// <summary>Makes the call that rings at <paramref name="endpoint"/> for this call.</summary>
        internal virtual Call CreateIncomingCall(Conversation calleeConversation)
        {
            CallFactory factory = calleeConversation.Endpoint.Platform.FindCallFactory(DefaultMediaType);
            return factory?.Create(new[] { DefaultMediaType }, new FactoryContext(calleeConversation)) as Call;
        }

        protected Task<CallMessageData> StartEstablish(string destinationUri, ToastMessage toastMessage, Collection<MimePartContentDescription> customMimeParts)
        {
            lock (syncRoot)
            {
                if (state != CallState.Idle)
                {
                    throw new InvalidOperationException("The call is " + state + "; only an idle call can be established.");
                }
                state = CallState.Establishing;
            }
            RaiseState(CallState.Idle, CallState.Establishing, CallStateTransitionReason.Establishing);
            Server.RouteCall(this, destinationUri, toastMessage, customMimeParts, callees =>
            {
                if (callees.Count == 0)
                {
                    FailEstablish(FailureResponseException.For(480, "Temporarily Unavailable", destinationUri));
                    return;
                }
                lock (syncRoot)
                {
                    pendingPeers = callees;
                    pendingDeclines = callees.Count;
                }
            });
            return establishCompletion.Task;
        }

        internal void MakeIncoming(Call caller, ConversationParticipant callerParticipant)
        {
            lock (syncRoot)
            {
                peer = caller;
                state = CallState.Incoming;
                CallId = caller.CallId;
                RemoteEndpoint = callerParticipant.GetEndpoints()[0];
            }
        }

        private Task<CallMessageData> Accept()
        {
            Call caller;
            lock (syncRoot)
            {
                if (state != CallState.Incoming)
                {
                    throw new InvalidOperationException("Only an incoming call can be accepted; the call is " + state + ".");
                }
                caller = peer;
                state = CallState.Establishing;
            }
            RaiseState(CallState.Incoming, CallState.Establishing, CallStateTransitionReason.Accepted);
            return ConnectAcceptedAsync(caller);
        }

        /// <summary>
        /// Connects the accepted call and its caller once their media is negotiated, away from the accepting thread: an
        /// answer may wait for the application (an audio call's comes from its client).
        /// </summary>
        private async Task<CallMessageData> ConnectAcceptedAsync(Call caller)
        {
            Exception refusal = !caller.TryConnect(this) ? FailureResponseException.For(481, "Call Leg Does Not Exist")
                : !await Task.Run(() => caller.TryNegotiateMedia(this)) ? FailureResponseException.For(488, "Not Acceptable Here")
                : State != CallState.Establishing ? new OperationFailureException("The call was terminated before it was established.", OperationFailureReason.Aborted) : null;
            if (refusal != null)
            {
                if (caller.Peer == this)
                {
                    caller.FailEstablish(refusal);
                }
                if (State == CallState.Establishing)
                {
                    SetState(CallState.Terminated, CallStateTransitionReason.Canceled);
                    Conversation.OnCallTerminated(this);
                }
                throw refusal;
            }
            Connect(caller, CallStateTransitionReason.Established);
            caller.Connect(this, CallStateTransitionReason.Established);
            // Both sides complete once the events above were raised, so the flows are known before the caller goes on.
            var accepted = new TaskCompletionSource<CallMessageData>();
            Server.Events.Post(() => Task.Run(() =>
            {
                accepted.SetResult(new CallMessageData());
                caller.establishCompletion.TrySetResult(new CallMessageData());
            }));
            return await accepted.Task;
        }

        private bool TryConnect(Call callee)
        {
            List<Call> others;
            lock (syncRoot)
            {
                if (peer != null || state != CallState.Establishing)
                {
                    return false;
                }
                peer = callee;
                others = pendingPeers?.Where(c => c != callee).ToList() ?? new List<Call>();
                pendingPeers = null;
            }
            foreach (Call other in others)
            {
                other.TerminateCore(CallStateTransitionReason.Canceled, false);
            }
            return true;
        }

        /// <summary>The call's dialog moves to a conference: the call leaves its peer, which it returns.</summary>
        internal Call LeavePeer()
        {
            lock (syncRoot)
            {
                Call left = peer;
                peer = null;
                return left;
            }
        }

        /// <summary>The peer moved the dialog to a conference: the call, left by it, is idle until escalated there too.</summary>
        internal void AwaitEscalation()
        {
            LeavePeer();
            SetState(CallState.Idle, CallStateTransitionReason.CallReplaced);
        }

        /// <summary>Establishes the call with the conference's MCU instead of a peer, once the media is negotiated with it.</summary>
        internal void ConnectToMcu(Action negotiateMedia = null)
        {
            lock (syncRoot)
            {
                if (state != CallState.Idle)
                {
                    throw new InvalidOperationException("The call is " + state + "; only an idle call can be established.");
                }
                state = CallState.Establishing;
            }
            RaiseState(CallState.Idle, CallState.Establishing, CallStateTransitionReason.Establishing);
            try
            {
                negotiateMedia?.Invoke();
            }
            catch (Exception exception)
            {
                SetState(CallState.Terminated, CallStateTransitionReason.EstablishFailed);
                Conversation.OnCallTerminated(this);
                throw new OperationFailureException("The media could not be negotiated with the conference.", OperationFailureReason.MediaFailure, exception);
            }
            MediaFlow flow = CreateFlow();
            if (flow != null)
            {
                HandleFlowConfigurationRequested(flow);
            }
            SetState(CallState.Established, CallStateTransitionReason.Established);
            OnEstablished(null);
            Conversation.OnCallEstablished(this, null);
        }

        private void Connect(Call remote, CallStateTransitionReason reason)
        {
            ConversationParticipant remoteParticipant = remote.Conversation.LocalParticipant;
            lock (syncRoot)
            {
                RemoteEndpoint = remoteParticipant.GetEndpoints()[0];
            }
            MediaFlow flow = CreateFlow();
            if (flow != null)
            {
                HandleFlowConfigurationRequested(flow);
            }
            SetState(CallState.Established, reason);
            OnEstablished(remote);
            Conversation.OnCallEstablished(this, new ConversationParticipant(remoteParticipant.Uri, remoteParticipant.DisplayName));
        }

        private void OnDeclined(Call callee, int responseCode)
        {
            bool allDeclined;
            lock (syncRoot)
            {
                pendingDeclines--;
                pendingPeers?.Remove(callee);
                allDeclined = peer == null && pendingDeclines <= 0;
            }
            if (allDeclined)
            {
                FailEstablish(FailureResponseException.For(responseCode, "Declined", callee.Conversation.Endpoint.OwnerUri));
            }
        }

        private void FailEstablish(Exception exception)
        {
            if (State == CallState.Establishing)
            {
                SetState(CallState.Terminated, CallStateTransitionReason.EstablishFailed);
                Conversation.OnCallTerminated(this);
            }
            Server.Events.Post(() => Task.Run(() => establishCompletion.TrySetException(exception)));
        }

        internal void TerminateCore(CallStateTransitionReason reason, bool terminatePeer)
        {
            Call remote;
            List<Call> pending;
            CallState previous;
            lock (syncRoot)
            {
                previous = state;
                if (previous == CallState.Terminated || previous == CallState.Terminating)
                {
                    return;
                }
                state = CallState.Terminating;
                remote = peer;
                pending = pendingPeers;
                pendingPeers = null;
            }
            RaiseState(previous, CallState.Terminating, reason);
            OnTerminated();
            TerminateMedia();
            SetState(CallState.Terminated, reason);
            if (previous == CallState.Establishing)
            {
                Server.Events.Post(() => Task.Run(() => establishCompletion.TrySetException(new OperationFailureException("The call was terminated before it was established.", OperationFailureReason.Aborted))));
            }
            Conversation.OnCallTerminated(this);
            if (terminatePeer)
            {
                remote?.TerminateCore(CallStateTransitionReason.TerminatedRemotely, false);
                foreach (Call other in pending ?? new List<Call>())
                {
                    other.TerminateCore(CallStateTransitionReason.EstablishFailed, false);
                }
            }
        }

        private void SetState(CallState next, CallStateTransitionReason reason)
        {
            CallState previous;
            lock (syncRoot)
            {
                previous = state;
                state = next;
            }
            RaiseState(previous, next, reason);
        }

        private void RaiseState(CallState previous, CallState next, CallStateTransitionReason reason)
        {
            Server.Events.Raise(this, StateChanged, new CallStateChangedEventArgs(previous, next, reason));
        }
    }

    /// <summary>A flow of media of a call.</summary>
    public abstract class MediaFlow
    {
        private MediaFlowState state = MediaFlowState.Idle;

        protected MediaFlow(CallDialogContext signalingContext)
        {
            SignalingContext = signalingContext;
            Call = signalingContext?.Call;
        }

        internal MediaFlow(Call call)
        {
            Call = call;
            SignalingContext = new CallDialogContext(call);
        }

        public Call Call { get; }
        public CallDialogContext SignalingContext { get; }

        public MediaFlowState State
        {
            get { lock (this) { return state; } }
        }

        /// <summary>Moves the flow to <paramref name="newState"/>; false when it already ended.</summary>
        protected bool TryUpdateFlowState(MediaFlowState newState, out object previousState)
        {
            lock (this)
            {
                previousState = state;
                if (state == MediaFlowState.Terminated || state == newState)
                {
                    return false;
                }
                state = newState;
            }
            OnFlowStateChanged((MediaFlowState)previousState, newState);
            return true;
        }

        internal void UpdateState(MediaFlowState newState) => TryUpdateFlowState(newState, out _);

        internal virtual void OnFlowStateChanged(MediaFlowState previous, MediaFlowState next)
        {
        }
    }

    public class MediaFlowStateChangedEventArgs : EventArgs
    {
        internal MediaFlowStateChangedEventArgs(MediaFlowState previousState, MediaFlowState state)
        {
            PreviousState = previousState;
            State = state;
        }

        public MediaFlowState PreviousState { get; }
        public MediaFlowState State { get; }
    }

    public class InstantMessagingMediaCapabilities
    {
        internal InstantMessagingMediaCapabilities(InstantMessagingFormat supportedFormats)
        {
            SupportedFormats = supportedFormats;
        }

        public InstantMessagingFormat SupportedFormats { get; }
    }

    public class InstantMessageReceivedEventArgs : EventArgs
    {
        internal InstantMessageReceivedEventArgs(ConversationParticipant sender, ContentType contentType, byte[] body)
        {
            Sender = sender;
            ContentType = contentType;
            MessageData = new SipRequestData(contentType, body, new[] { new SignalingHeader("Content-Type", contentType.ToString()) });
            TextBody = MessageData.GetMessageBodyString();
        }

        public ConversationParticipant Sender { get; }
        public ContentType ContentType { get; }
        public SipRequestData MessageData { get; }
        public string TextBody { get; }
    }

    public class ComposingStateChangedEventArgs : EventArgs
    {
        internal ComposingStateChangedEventArgs(ConversationParticipant participant, ComposingState composingState)
        {
            Participant = participant;
            ComposingState = composingState;
        }

        public ConversationParticipant Participant { get; }
        public ComposingState ComposingState { get; }
    }

    public class SendInstantMessageResult
    {
        internal SendInstantMessageResult(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
    }

    /// <summary>The instant messaging flow of an established call: what is sent here arrives at the peer call's flow.</summary>
    public class InstantMessagingFlow : MediaFlow
    {
        private ComposingState localComposingState = ComposingState.Idle;

        internal InstantMessagingFlow(InstantMessagingCall call) : base(call)
        {
        }

        public event EventHandler<MediaFlowStateChangedEventArgs> StateChanged;
        public event EventHandler<InstantMessageReceivedEventArgs> MessageReceived;
        public event EventHandler<ComposingStateChangedEventArgs> RemoteComposingStateChanged;

        public InstantMessagingMediaCapabilities SupportedRemoteMediaCapabilities
            => new InstantMessagingMediaCapabilities(RemoteFlow?.Call.Conversation.Endpoint.Platform.InstantMessagingSettings.SupportedFormats ?? InstantMessagingFormat.Plain);

        public ComposingState LocalComposingState
        {
            get { lock (this) { return localComposingState; } }
            set
            {
                lock (this)
                {
                    if (localComposingState == value)
                    {
                        return;
                    }
                    localComposingState = value;
                }
                if (State == MediaFlowState.Active && Call.Conversation.ConferenceSession.RelaysInstantMessaging(Call))
                {
                    Call.Conversation.ConferenceSession.RelayComposingState(this, value);
                    return;
                }
                InstantMessagingFlow remote = RemoteFlow;
                if (remote != null && State == MediaFlowState.Active)
                {
                    remote.ReceiveComposingState(remote.Call.Conversation.RemoteParticipants.FirstOrDefault(), value);
                }
            }
        }

        internal StandInServer Server => Call.Server;
        private InstantMessagingFlow RemoteFlow => (Call.Peer as InstantMessagingCall)?.Flow;

        internal void Receive(ConversationParticipant sender, ContentType contentType, byte[] body)
            => Server.Events.Raise(this, MessageReceived, new InstantMessageReceivedEventArgs(sender, contentType, body));

        internal void ReceiveComposingState(ConversationParticipant participant, ComposingState composingState)
            => Server.Events.Raise(this, RemoteComposingStateChanged, new ComposingStateChangedEventArgs(participant, composingState));

        public IAsyncResult BeginSendInstantMessage(ContentType contentType, byte[] body, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (contentType == null || body == null)
                {
                    throw new ArgumentNullException(contentType == null ? nameof(contentType) : nameof(body));
                }
                if (State == MediaFlowState.Active && Call.Conversation.ConferenceSession.RelaysInstantMessaging(Call))
                {
                    Call.Conversation.ConferenceSession.RelayInstantMessage(this, contentType, body);
                    return new SendInstantMessageResult(Guid.NewGuid().ToString("N"));
                }
                InstantMessagingFlow remote = RemoteFlow;
                if (State != MediaFlowState.Active || remote == null)
                {
                    throw new InvalidOperationException("The instant messaging flow is not active.");
                }
                ConversationParticipant sender = remote.Call.Conversation.RemoteParticipants.FirstOrDefault()
                    ?? new ConversationParticipant(Call.Conversation.Endpoint.OwnerUri, Call.Conversation.Endpoint.OwnerDisplayName);
                remote.Receive(sender, contentType, body);
                lock (this)
                {
                    localComposingState = ComposingState.Idle;
                }
                return new SendInstantMessageResult(Guid.NewGuid().ToString("N"));
            }, userCallback, state);
        }

        public SendInstantMessageResult EndSendInstantMessage(IAsyncResult result) => Apm.End<SendInstantMessageResult>(result);

        internal override void OnFlowStateChanged(MediaFlowState previous, MediaFlowState next)
        {
            // Handlers are read on delivery: those added by the flow configuration request, posted before, are called.
            Server.Events.Post(() => StateChanged?.Invoke(this, new MediaFlowStateChangedEventArgs(previous, next)));
        }
    }

    public class InstantMessagingFlowConfigurationRequestedEventArgs : EventArgs
    {
        internal InstantMessagingFlowConfigurationRequestedEventArgs(InstantMessagingFlow flow) { Flow = flow; }
        public InstantMessagingFlow Flow { get; }
    }

    /// <summary>An instant messaging call.</summary>
    public class InstantMessagingCall : Call
    {
        public InstantMessagingCall(Conversation conversation) : base(conversation)
        {
            if (conversation.Endpoint.Platform.IsBuiltInExtensionRemoved("CallFactory", "message"))
            {
                throw new InvalidOperationException("Instant messaging calls were removed from the platform (UnregisterPlatformExtension).");
            }
        }

        public event EventHandler<AutoAcceptNeededEventArgs> AutoAcceptNeeded;
        public event EventHandler<InstantMessagingFlowConfigurationRequestedEventArgs> InstantMessagingFlowConfigurationRequested;

        public override string DefaultMediaType { get => "message"; set { } }
        public override ReadOnlyCollection<string> SupportedMediaTypes => new ReadOnlyCollection<string>(new[] { "message" });

        /// <summary>True for an incoming call that the stand-in server wants accepted at once (never: calls ring).</summary>
        public bool IsImmediateAutoAcceptNeeded => false;

        public InstantMessagingFlow Flow { get; private set; }

        /// <summary>Joins the instant messaging of the conversation's conference.</summary>
        public IAsyncResult BeginEstablish(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                Conversation.ConferenceSession.JoinInstantMessaging(this);
                return new CallMessageData();
            }, userCallback, state);
        }

        public IAsyncResult BeginEstablish(string destinationUri, CallEstablishOptions options, ProvisionalResponseOptions provisionalResponseOptions, ToastMessage toastMessage, AsyncCallback userCallback, object state)
        {
            return Apm.From(StartEstablish(destinationUri, toastMessage, null), userCallback, state);
        }

        /// <summary>A call escalated to a conference keeps the flow it had with its peer: no new flow is made then.</summary>
        internal override MediaFlow CreateFlow() => Flow == null ? Flow = new InstantMessagingFlow(this) : null;

        internal override Call CreateIncomingCall(Conversation calleeConversation)
            => calleeConversation.Endpoint.Platform.IsBuiltInExtensionRemoved("CallFactory", "message") ? null : new InstantMessagingCall(calleeConversation);

        internal override void OnEstablished(Call remote)
        {
            Flow?.UpdateState(MediaFlowState.Active);
        }

        internal override void OnTerminated()
        {
            Flow?.UpdateState(MediaFlowState.Terminated);
            Conversation.ConferenceSession.LeaveInstantMessaging(this);
        }

        protected override bool HandleFlowConfigurationRequested(MediaFlow mediaFlow)
        {
            Server.Events.Raise(this, InstantMessagingFlowConfigurationRequested, new InstantMessagingFlowConfigurationRequestedEventArgs((InstantMessagingFlow)mediaFlow));
            return true;
        }
    }
}
