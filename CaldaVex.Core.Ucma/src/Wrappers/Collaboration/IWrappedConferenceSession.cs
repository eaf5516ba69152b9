/*
 * Declares a conference session that can be joined with options, reconfigured and terminated. It
 * reports changes through StateChanged, carrying a WrappedConferenceSessionState, and exposes its
 * instant messaging and audio-video Mcu sessions.
 */
using System;
using System.Threading.Tasks;

using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration
{
    public interface IWrappedConferenceSession : IEventWrapper
    {
        event EventHandler<WrappedStateChangedEventArgs<WrappedConferenceSessionState>> StateChanged;

        string ConferenceUri { get; }
        string Subject { get; }

        IWrappedInstantMessagingMcuSession InstantMessagingMcuSession { get; }
        IWrappedAudioVideoMcuSession AudioVideoMcuSession { get; }

        WrappedConferenceSessionState State { get; }

        Task JoinAsync(WrappedConferenceJoinOptions options);
        /// <summary>
        /// All three settings are required parameters of each call; none can be left out.
        /// </summary>
        Task ModifyConferenceConfigurationAsync(WrappedConferenceAccessLevel accessLevel, WrappedLobbyBypass lobbyBypass,
            WrappedAutomaticLeaderAssignment automaticLeaderAssignment);

        Task TerminateConferenceAsync();
    }

    public enum WrappedConferenceSessionState
    {
        Idle,
        Connecting,
        Connected,
        Disconnecting,
        Disconnected,
        Reconnecting,
        InLobby
    }
}
