// Stand-in for Microsoft UCMA 5.0's conferencing (namespace Microsoft.Rtc.Collaboration): ConferenceSession, the MCU
// sessions, ConferenceInvitation and ConferenceServices, over ad hoc conferences that the in-process stand-in server
// hosts (instant messaging; the audio/video MCU answers the offers of audio calls, but no audio flows).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Rtc.Collaboration.AudioVideo;
using Microsoft.Rtc.Signaling;
using Microsoft.Rtc.StandIn;
using System.Threading.Tasks;

namespace Microsoft.Rtc.Collaboration
{
    public enum ConferenceSessionState { Idle, Connecting, Connected, Disconnecting, Disconnected, Reconnecting, InLobby }

    public enum ConferenceAccessLevel { None, SameEnterprise, Locked, Invited, Everyone }

    public enum AutomaticLeaderAssignment { Disabled, SameEnterprise, Everyone }

    public enum LobbyBypass { Disabled, EnabledForGatewayParticipants }

    public enum InstantMessagingBlockAllMode { Disabled, Enabled, NotSupported }

    public enum SourceNetwork { None, SameEnterprise, Federated, PublicCloud, Everyone }

    public class PropertiesChangedEventArgs<T> : EventArgs
    {
        internal PropertiesChangedEventArgs(T properties, IEnumerable<string> changedPropertyNames)
        {
            Properties = properties;
            ChangedPropertyNames = new Collection<string>(new List<string>(changedPropertyNames));
        }

        public T Properties { get; }
        public Collection<string> ChangedPropertyNames { get; }
    }

    public class ParticipantEndpointPropertiesChangedEventArgs<T> : EventArgs
    {
        internal ParticipantEndpointPropertiesChangedEventArgs(ParticipantEndpoint participantEndpoint, T properties)
        {
            ParticipantEndpoint = participantEndpoint;
            Properties = properties;
        }

        public ParticipantEndpoint ParticipantEndpoint { get; }
        public T Properties { get; }
    }

    public class InstantMessagingMcuSessionProperties
    {
        internal InstantMessagingMcuSessionProperties(InstantMessagingBlockAllMode mode) { InstantMessagingBlockAllMode = mode; }
        public InstantMessagingBlockAllMode InstantMessagingBlockAllMode { get; }
    }

    public class InstantMessagingMcuSession
    {
        public event EventHandler<PropertiesChangedEventArgs<InstantMessagingMcuSessionProperties>> PropertiesChanged;
    }

    public class ConferenceJoinOptions
    {
        public ConferenceAccessLevel AdHocConferenceAccessLevel { get; set; } = ConferenceAccessLevel.SameEnterprise;
        public AutomaticLeaderAssignment AdHocConferenceAutomaticLeaderAssignment { get; set; }
    }

    public class ConferencingCapabilities
    {
        internal ConferencingCapabilities()
        {
        }

        public IEnumerable<ConferenceAccessLevel> AllowedAccessLevels { get; } = (ConferenceAccessLevel[])Enum.GetValues(typeof(ConferenceAccessLevel));
        public IEnumerable<AutomaticLeaderAssignment> AllowedAutomaticLeaderAssignments { get; } = (AutomaticLeaderAssignment[])Enum.GetValues(typeof(AutomaticLeaderAssignment));
        public IEnumerable<LobbyBypass> AllowedLobbyBypassSettings { get; } = (LobbyBypass[])Enum.GetValues(typeof(LobbyBypass));
    }

    public class ConferenceServices
    {
        private readonly LocalEndpoint endpoint;

        internal ConferenceServices(LocalEndpoint endpoint)
        {
            this.endpoint = endpoint;
        }

        /// <summary>What an ad hoc conference may be set to; the stand-in server allows every setting.</summary>
        public IAsyncResult BeginGetConferencingCapabilities(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                endpoint.AssertEstablished();
                return new ConferencingCapabilities();
            }, userCallback, state);
        }

        public ConferencingCapabilities EndGetConferencingCapabilities(IAsyncResult result) => Apm.End<ConferencingCapabilities>(result);
    }

    /// <summary>
    /// The conference of a conversation. Joining creates an ad hoc conference on the stand-in server, or enters the
    /// one an invitation or an escalation pointed the conversation to; instant messages of calls established with
    /// the MCU are relayed to every other member.
    /// </summary>
    public class ConferenceSession
    {
        private readonly object syncRoot = new object();
        private readonly Conversation conversation;
        private ConferenceSessionState state = ConferenceSessionState.Idle;

        internal ConferenceSession(Conversation conversation)
        {
            this.conversation = conversation;
        }

        public event EventHandler<StateChangedEventArgs<ConferenceSessionState>> StateChanged;

        public ConferenceSessionState State
        {
            get { lock (syncRoot) { return state; } }
        }

        public string ConferenceUri => Conference?.Uri;
        public string Subject => Conference?.Subject ?? conversation.Subject;
        public InstantMessagingMcuSession InstantMessagingMcuSession { get; } = new InstantMessagingMcuSession();
        public AudioVideoMcuSession AudioVideoMcuSession { get; } = new AudioVideoMcuSession();

        internal bool IsJoined => State == ConferenceSessionState.Connected;
        internal StandInServer.ConferenceRecord Conference { get; private set; }

        /// <summary>The conference an accepted invitation or an escalation request points this session to.</summary>
        internal StandInServer.ConferenceRecord PendingConference { get; set; }

        internal ConversationParticipant Participant => conversation.LocalParticipant;
        internal Conversation Conversation => conversation;

        public IAsyncResult BeginJoin(ConferenceJoinOptions options, AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                conversation.Endpoint.AssertEstablished();
                lock (syncRoot)
                {
                    if (this.state != ConferenceSessionState.Idle && this.state != ConferenceSessionState.Disconnected)
                    {
                        throw new InvalidOperationException("The conference session is " + this.state + ".");
                    }
                }
                SetState(ConferenceSessionState.Connecting);
                StandInServer.ConferenceRecord conference = PendingConference ?? conversation.Server.CreateConference(conversation);
                conversation.Server.JoinConference(conference, this);
                Conference = conference;
                SetState(ConferenceSessionState.Connected);
                conversation.OnConferenced();
            }, userCallback, state);
        }

        public void EndJoin(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginModifyConferenceConfiguration(ConferenceAccessLevel accessLevel, LobbyBypass lobbyBypass, AutomaticLeaderAssignment automaticLeaderAssignment, AsyncCallback userCallback, object state)
        {
            // The stand-in's conferences admit whoever is invited, whatever their configuration.
            return Apm.Run(() => AssertJoined(), userCallback, state);
        }

        public void EndModifyConferenceConfiguration(IAsyncResult result) => Apm.End(result);

        public IAsyncResult BeginTerminateConference(AsyncCallback userCallback, object state)
            => Apm.Run(() => conversation.Server.EndConference(AssertJoined()), userCallback, state);

        public void EndTerminateConference(IAsyncResult result) => Apm.End(result);

        /// <summary>
        /// Moves the conversation's instant messaging calls, with their flows, into the conference this session joined.
        /// An established call leaves its peer, whose call waits idle, its flow idle too, while the peer's conversation is
        /// asked to follow; a call left so waiting is established with the MCU.
        /// </summary>
        internal void Escalate()
        {
            StandInServer.ConferenceRecord conference = AssertJoined();
            foreach (InstantMessagingCall call in conversation.InstantMessagingCalls.Where(c => c.Flow != null && !RelaysInstantMessaging(c)))
            {
                if (call.State == CallState.Idle)
                {
                    JoinInstantMessaging(call);
                }
                else if (call.State == CallState.Established)
                {
                    var peerCall = call.LeavePeer() as InstantMessagingCall;
                    conversation.Server.JoinConferenceInstantMessaging(conference, call);
                    Conversation peer = peerCall?.Conversation;
                    if (peer != null && peer.ConferenceSession.Conference != conference)
                    {
                        peerCall.AwaitEscalation();
                        peerCall.Flow?.UpdateState(MediaFlowState.Idle);
                        peer.ConferenceSession.PendingConference = conference;
                        peer.RaiseEscalateToConferenceRequested();
                    }
                }
            }
        }

        internal void JoinInstantMessaging(InstantMessagingCall call)
        {
            StandInServer.ConferenceRecord conference = AssertJoined();
            call.ConnectToMcu();
            conversation.Server.JoinConferenceInstantMessaging(conference, call);
        }

        /// <summary>
        /// Joins the call to the conference's audio: the audio/video MCU answers the call's offer, the call is established,
        /// and the conference's other members see the participant's audio.
        /// </summary>
        internal void JoinAudio(AudioVideoCall call)
        {
            StandInServer.ConferenceRecord conference = AssertJoined();
            call.ConnectToMcu(() => call.NegotiateMediaWithMcu(false));
            conversation.Server.JoinConferenceAudio(conference, call);
        }

        internal void LeaveAudio(AudioVideoCall call) => Conference?.Server.LeaveConferenceAudio(Conference, call);

        internal void LeaveInstantMessaging(InstantMessagingCall call) => Conference?.Server.LeaveConferenceInstantMessaging(Conference, call);

        internal bool RelaysInstantMessaging(Call call) => Conference != null && Conference.RelaysFor(call);

        internal void RelayInstantMessage(InstantMessagingFlow flow, System.Net.Mime.ContentType contentType, byte[] body)
        {
            foreach (InstantMessagingFlow member in Conference.OtherFlows(flow))
            {
                member.Receive(new ConversationParticipant(Participant.Uri, Participant.DisplayName), contentType, body);
            }
        }

        internal void RelayComposingState(InstantMessagingFlow flow, ComposingState composingState)
        {
            foreach (InstantMessagingFlow member in Conference.OtherFlows(flow))
            {
                member.ReceiveComposingState(new ConversationParticipant(Participant.Uri, Participant.DisplayName), composingState);
            }
        }

        /// <summary>The conversation ended: the session leaves its conference.</summary>
        internal void Leave()
        {
            StandInServer.ConferenceRecord conference = Conference;
            if (conference != null && IsJoined)
            {
                conference.Server.LeaveConference(conference, this);
                OnDisconnected();
            }
        }

        internal void OnDisconnected()
        {
            if (State == ConferenceSessionState.Connected)
            {
                SetState(ConferenceSessionState.Disconnecting);
                SetState(ConferenceSessionState.Disconnected);
            }
        }

        private StandInServer.ConferenceRecord AssertJoined()
        {
            StandInServer.ConferenceRecord conference = Conference;
            if (!IsJoined || conference == null)
            {
                throw new InvalidOperationException("The conference session has not joined a conference.");
            }
            return conference;
        }

        private void SetState(ConferenceSessionState next)
        {
            ConferenceSessionState previous;
            lock (syncRoot)
            {
                previous = state;
                state = next;
            }
            conversation.Server.Events.Raise(this, StateChanged, new StateChangedEventArgs<ConferenceSessionState>(previous, next));
        }
    }

    public class ConferenceInvitationDeliverOptions
    {
        public ToastMessage ToastMessage { get; set; }
    }

    public class ConferenceInvitationDeclineOptions
    {
        public ConferenceInvitationDeclineOptions(int responseCode) { ResponseCode = responseCode; }
        public int ResponseCode { get; }
    }

    public class ConferenceInvitationReceivedEventArgs : EventArgs
    {
        internal ConferenceInvitationReceivedEventArgs(ConferenceInvitation invitation, ToastMessage toastMessage)
        {
            Invitation = invitation;
            ToastMessage = toastMessage;
        }

        public ConferenceInvitation Invitation { get; }
        public ToastMessage ToastMessage { get; }
    }

    /// <summary>
    /// An invitation to the conference of a conversation: delivered by the inviter, it rings at every registered
    /// endpoint of the invitee in a new conversation of theirs; accepting points that conversation to the conference.
    /// </summary>
    public class ConferenceInvitation
    {
        private readonly TaskCompletionSource<object> delivered = new TaskCompletionSource<object>();
        private ConferenceInvitation inviterSide;
        private StandInServer.ConferenceRecord conference;
        private int pendingInvitees;

        public ConferenceInvitation(Conversation conversation)
        {
            Conversation = conversation ?? throw new ArgumentNullException(nameof(conversation));
        }

        public event EventHandler<AutoAcceptNeededEventArgs> AutoAcceptNeeded;

        public Conversation Conversation { get; }
        public IEnumerable<string> AvailableMediaTypes { get; } = new List<string> { "message" };
        public bool IsImmediateAutoAcceptNeeded => false;

        public IAsyncResult BeginDeliver(string destinationUri, ConferenceInvitationDeliverOptions options, AsyncCallback userCallback, object state)
        {
            StandInServer.ConferenceRecord joined = Conversation.ConferenceSession.Conference;
            if (!Conversation.ConferenceSession.IsJoined || joined == null)
            {
                throw new InvalidOperationException("An invitation can only be delivered once the conversation has joined its conference.");
            }
            conference = joined;
            List<LocalEndpoint> invitees = Conversation.Server.GetEndpoints(destinationUri);
            if (invitees.Count == 0)
            {
                delivered.TrySetException(FailureResponseException.For(480, "Temporarily Unavailable", destinationUri));
            }
            pendingInvitees = invitees.Count;
            foreach (LocalEndpoint invitee in invitees)
            {
                var inviteeConversation = new Conversation(invitee, new ConversationSettings { Subject = Conversation.Subject, Priority = Conversation.Priority });
                var invitation = new ConferenceInvitation(inviteeConversation) { inviterSide = this, conference = joined };
                invitee.OnConferenceInvitationReceived(new ConferenceInvitationReceivedEventArgs(invitation, options?.ToastMessage));
            }
            return Apm.From(delivered.Task, userCallback, state);
        }

        public void EndDeliver(IAsyncResult result) => Apm.End<object>(result);

        public IAsyncResult BeginAccept(AsyncCallback userCallback, object state)
        {
            return Apm.Run(() =>
            {
                if (inviterSide == null)
                {
                    throw new InvalidOperationException("Only a received invitation can be accepted.");
                }
                Conversation.ConferenceSession.PendingConference = conference;
                inviterSide.delivered.TrySetResult(null);
            }, userCallback, state);
        }

        public void EndAccept(IAsyncResult result) => Apm.End(result);

        public void Decline(ConferenceInvitationDeclineOptions options)
        {
            ConferenceInvitation inviter = inviterSide ?? throw new InvalidOperationException("Only a received invitation can be declined.");
            if (System.Threading.Interlocked.Decrement(ref inviter.pendingInvitees) <= 0)
            {
                inviter.delivered.TrySetException(FailureResponseException.For(options?.ResponseCode ?? 603, "Decline"));
            }
        }
    }
}
