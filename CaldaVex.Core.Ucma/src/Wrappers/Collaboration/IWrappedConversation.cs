/*
 * Declares a conversation that holds the local and remote participants. It creates instant
 * messaging, file transfer and audio calls and conference invitations. It can escalate to a
 * conference, invite remote participants by URI, update its properties and terminate. Six events
 * report state changes, invitation progress, participant property changes, escalation requests,
 * and the attendance of remote and lobby participants.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedConversation : IEventWrapper
    {
        event EventHandler<WrappedStateChangedEventArgs<WrappedConversationState>> StateChanged;
        event EventHandler<WrappedInviteParticipantUpdateEventArgs> InviteRemoteParticipantUpdate;
        event EventHandler<WrappedParticipantPropertiesChangedEventArgs> ParticipantPropertiesChanged;
        event EventHandler<WrappedEscalateToConferenceRequestedEventArgs> EscalateToConferenceRequested;
        event EventHandler<WrappedParticipantAttendanceChangedEventArgs> RemoteParticipantAttendanceChanged;
        event EventHandler<WrappedLobbyParticipantAttendanceChangedEventArgs> LobbyParticipantAttendanceChanged;

        IWrappedConferenceSession ConferenceSession { get; }
        /// <summary>
        /// Calls is typed as instant messaging calls only, although the factory methods below also
        /// create file transfer and audio calls.
        /// </summary>
        IEnumerable<IWrappedInstantMessagingCall> Calls { get; }

        string Id { get; }
        string Subject { get; }
        /// <summary>
        /// Priority is a plain string; WrappedConversationPriorities names the values "normal" and
        /// "urgent".
        /// </summary>
        string Priority { get; }
        WrappedConversationState State { get; }

        IWrappedConversationParticipant LocalParticipant { get; }
        IEnumerable<IWrappedConversationParticipant> RemoteParticipants { get; }

        IWrappedInstantMessagingCall CreateInstantMessagingCall();
        IWrappedFileTransferCall CreateFileTransferCall();
        IWrappedAudioCall CreateAudioCall();
        IWrappedConferenceInvitation CreateConferenceInvitation();

        Task EscalateToConferenceAsync();
        Task TerminateAsync();
        Task InviteRemoteParticipantsAsync(IEnumerable<string> destinationUris, string message);
        Task UpdatePropertiesAsync(WrappedConversationProperties wrappedConversationProperties);
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, so an unset
    /// WrappedConversationState reads Idle. Moving a member changes the values that follow it.
    /// </summary>
    public enum WrappedConversationState
    {
        Idle,
        Establishing,
        Established,
        Conferencing,
        Conferenced,
        InLobby,
        Incoming,
        Terminating,
        Terminated
    }

    /// <summary>
    /// Predefined priorities for instant messaging conversations.
    /// </summary>
    public static class WrappedConversationPriorities
    {
        public const string Normal = "normal";
        public const string Urgent = "urgent";
    }

    public enum WrappedLobbyRemovalReason
    {
        None,
        Admitted,
        LeftLobby
    }
}
