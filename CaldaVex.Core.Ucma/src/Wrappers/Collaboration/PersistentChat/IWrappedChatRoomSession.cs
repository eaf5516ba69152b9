/*
 * Declares a session in one persistent chat room. It joins by room URI, sends formatted messages,
 * reads history by line count and leaves. It exposes room properties such as the topic and the
 * auditorium and logging flags, plus the participants. Events report messages and changes to
 * properties, attendance, privileges and session state.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedChatRoomSession : IEventWrapper
    {
        event EventHandler<WrappedChatMessageReceivedEventArgs> ChatMessageReceived;
        event EventHandler<WrappedChatRoomPropertiesChangedEventArgs> ChatRoomPropertiesChanged;
        event EventHandler<WrappedParticipantAttendanceChangedEventArgs> ParticipantAttendanceChanged;
        event EventHandler<WrappedParticipantPrivilegeChangedEventArgs> ParticipantPrivilegeChanged;
        event EventHandler<WrappedChatRoomSessionStateChangedEventArgs> ChatRoomSessionStateChanged;

        bool CanChat { get; }
        Uri ChatRoomUri { get; }
        string AddinUri { get; }
        string Topic { get; }
        string Description { get; }
        string GroupName { get; }
        bool IsAuditorium { get; }
        bool IsFilePostAllowed { get; }
        bool IsLogged { get; }
        IEnumerable<WrappedChatRoomParticipant> Participants { get; }

        Task SendMessageAsync(IWrappedFormattedOutboundChatMessage formattedMessage);
        Task JoinAsync(Uri chatRoomUri);
        Task LeaveAsync();
        Task<ReadOnlyCollection<WrappedChatMessage>> GetChatHistoryAsync(int lines);
    }

    /// <summary>
    /// Values come from 0 in declaration order, so an unset WrappedChatRoomSessionState reads Idle.
    /// Established is declared before Establishing.
    /// </summary>
    public enum WrappedChatRoomSessionState
    {
        Idle,
        Established,
        Establishing,
        Terminated,
        Terminating
    }
}
