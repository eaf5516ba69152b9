// Stand-in, in process, for the conferencing (focus and instant messaging MCU) of the Skype for Business server that
// Microsoft UCMA 5.0 conversations escalate to: ad hoc conferences with their members and the MCU instant
// messaging calls whose messages are relayed to every other member, and the audio calls joined to its audio/video MCU,
// whose participants' audio every other member sees.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;

namespace Microsoft.Rtc.StandIn
{
    public sealed partial class StandInServer
    {
        private int lastConferenceId;

        internal ConferenceRecord CreateConference(Conversation organizer)
        {
            int id;
            lock (syncRoot)
            {
                id = ++lastConferenceId;
            }
            return new ConferenceRecord(this)
            {
                Uri = Normalize(organizer.Endpoint.OwnerUri) + ";gruu;opaque=app:conf:focus:id:" + id.ToString("X8"),
                Subject = organizer.Subject
            };
        }

        internal void JoinConference(ConferenceRecord conference, ConferenceSession session)
        {
            lock (syncRoot)
            {
                if (conference.Ended)
                {
                    throw new Signaling.FailureResponseException("The conference has ended.", new Signaling.SipResponseData(404, "Not Found", conference.Uri));
                }
                if (!conference.Sessions.Contains(session))
                {
                    conference.Sessions.Add(session);
                }
            }
        }

        internal void LeaveConference(ConferenceRecord conference, ConferenceSession session)
        {
            lock (syncRoot)
            {
                conference.Sessions.Remove(session);
            }
        }

        /// <summary>Ends the conference: every member's MCU calls end and every session disconnects.</summary>
        internal void EndConference(ConferenceRecord conference)
        {
            List<ConferenceSession> sessions;
            List<Call> calls;
            lock (syncRoot)
            {
                conference.Ended = true;
                sessions = conference.Sessions.ToList();
                calls = conference.ImCalls.Concat<Call>(conference.AvCalls).ToList();
            }
            foreach (Call call in calls)
            {
                call.TerminateCore(CallStateTransitionReason.TerminatedRemotely, false);
            }
            foreach (ConferenceSession session in sessions)
            {
                LeaveConference(conference, session);
                session.OnDisconnected();
            }
        }

        internal void JoinConferenceInstantMessaging(ConferenceRecord conference, InstantMessagingCall call)
        {
            List<InstantMessagingCall> others;
            lock (syncRoot)
            {
                others = conference.ImCalls.Where(c => c.Conversation != call.Conversation).ToList();
                conference.ImCalls.Add(call);
            }
            ConversationParticipant joined = call.Conversation.LocalParticipant;
            foreach (InstantMessagingCall other in others)
            {
                other.Conversation.RaiseParticipantAttendance(new[] { new ConversationParticipant(joined.Uri, joined.DisplayName) }, new ConversationParticipant[0]);
            }
            List<ConversationParticipant> present = others.Select(o => o.Conversation.LocalParticipant).GroupBy(p => Normalize(p.Uri)).Select(g => new ConversationParticipant(g.First().Uri, g.First().DisplayName)).ToList();
            if (present.Count > 0)
            {
                call.Conversation.RaiseParticipantAttendance(present, new ConversationParticipant[0]);
            }
        }

        internal void LeaveConferenceInstantMessaging(ConferenceRecord conference, InstantMessagingCall call)
        {
            List<InstantMessagingCall> others;
            lock (syncRoot)
            {
                if (!conference.ImCalls.Remove(call))
                {
                    return;
                }
                others = conference.ImCalls.ToList();
            }
            ConversationParticipant left = call.Conversation.LocalParticipant;
            foreach (InstantMessagingCall other in others)
            {
                other.Conversation.RaiseParticipantAttendance(new ConversationParticipant[0], new[] { new ConversationParticipant(left.Uri, left.DisplayName) });
            }
        }

        /// <summary>A call joined the conference's audio: every other member sees its participant's audio.</summary>
        internal void JoinConferenceAudio(ConferenceRecord conference, AudioVideoCall call) => ChangeConferenceAudio(conference, call, true);

        /// <summary>A call left the conference's audio: every other member sees its participant without audio.</summary>
        internal void LeaveConferenceAudio(ConferenceRecord conference, AudioVideoCall call) => ChangeConferenceAudio(conference, call, false);

        private void ChangeConferenceAudio(ConferenceRecord conference, AudioVideoCall call, bool joined)
        {
            List<ConferenceSession> others;
            lock (syncRoot)
            {
                if (joined ? conference.AvCalls.Contains(call) : !conference.AvCalls.Remove(call))
                {
                    return;
                }
                if (joined)
                {
                    conference.AvCalls.Add(call);
                }
                others = conference.Sessions.Where(s => s.Conversation != call.Conversation).ToList();
            }
            foreach (ConferenceSession other in others)
            {
                other.Conversation.OnParticipantMediaChanged(call.Conversation.LocalParticipant.Uri, call.DefaultMediaType, joined);
            }
        }

        /// <summary>An ad hoc conference.</summary>
        internal sealed class ConferenceRecord
        {
            internal ConferenceRecord(StandInServer server)
            {
                Server = server;
            }

            public StandInServer Server { get; }
            public string Uri;
            public string Subject;
            public bool Ended;
            public readonly List<ConferenceSession> Sessions = new List<ConferenceSession>();
            public readonly List<InstantMessagingCall> ImCalls = new List<InstantMessagingCall>();
            public readonly List<AudioVideoCall> AvCalls = new List<AudioVideoCall>();

            public bool RelaysFor(Call call)
            {
                lock (Server.syncRoot) { return ImCalls.Contains(call); }
            }

            public List<InstantMessagingFlow> OtherFlows(InstantMessagingFlow flow)
            {
                lock (Server.syncRoot)
                {
                    return ImCalls.Where(c => c.Flow != null && c.Flow != flow && c.Flow.State == MediaFlowState.Active).Select(c => c.Flow).ToList();
                }
            }
        }
    }
}
