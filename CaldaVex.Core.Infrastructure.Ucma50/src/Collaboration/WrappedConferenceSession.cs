using System;
using System.Threading.Tasks;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Signaling;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Ucma.Wrappers.Utilities;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    /// <summary>
    /// Wraps a UCMA conference session; state changes are re-raised through the execution context,
    /// not on the UCMA thread that fires them.
    /// </summary>
    internal sealed class WrappedConferenceSession : IWrappedConferenceSession
    {
        private readonly ConferenceSession conferenceSession;
        private readonly IExecutionContext executionContext;

        public WrappedConferenceSession(
            ConferenceSession conferenceSession,
            IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conferenceSession, "conferenceSession");
            AssertionHelper.NotNull(executionContext, "executionContext");

            this.conferenceSession = conferenceSession;

            // The instant messaging MCU session is always wrapped, while the audio/video one may
            // be absent and then stays null.
            InstantMessagingMcuSession = new WrappedInstantMessagingMcuSession(this.conferenceSession.InstantMessagingMcuSession);
            AudioVideoMcuSession = this.conferenceSession.AudioVideoMcuSession != null ? new WrappedAudioVideoMcuSession(this.conferenceSession.AudioVideoMcuSession) : null;

            // The execution context is stored before subscribing, so OnStateChanged never sees it
            // unset.
            this.executionContext = executionContext;
            this.conferenceSession.StateChanged += OnStateChanged;
        }

        public event EventHandler<WrappedStateChangedEventArgs<WrappedConferenceSessionState>> StateChanged;

        public string ConferenceUri
        {
            get { return conferenceSession.ConferenceUri; }
        }

        public string Subject
        {
            get { return conferenceSession.Subject; }
        }

        public IWrappedInstantMessagingMcuSession InstantMessagingMcuSession { get; private set; }

        public IWrappedAudioVideoMcuSession AudioVideoMcuSession { get; private set; }

        public WrappedConferenceSessionState State
        {
            // Read on each access, so it reflects the current UCMA state rather than a snapshot.
            get { return conferenceSession.State.ToWrapped(); }
        }

        public void UnregisterEventHandlers()
        {
            // Detaches this wrapper first, then the child MCU wrappers; the null-conditional call
            // covers sessions without audio/video.
            conferenceSession.StateChanged -= OnStateChanged;

            InstantMessagingMcuSession.UnregisterEventHandlers();
            AudioVideoMcuSession?.UnregisterEventHandlers();
        }

        public Task JoinAsync(WrappedConferenceJoinOptions options)
        {
            // Null options are passed through as null, leaving UCMA to use its default join
            // behaviour.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() =>
                Task.Factory.FromAsync(
                conferenceSession.BeginJoin,
                conferenceSession.EndJoin,
                options?.ToUcma(),
                null));
        }

        public Task ModifyConferenceConfigurationAsync(
            WrappedConferenceAccessLevel accessLevel,
            WrappedLobbyBypass lobbyBypass,
            WrappedAutomaticLeaderAssignment automaticLeaderAssignment)
        {
            // The three settings are applied in one UCMA request, so all of them must be supplied
            // even when only one changes.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                conferenceSession.BeginModifyConferenceConfiguration,
                conferenceSession.EndModifyConferenceConfiguration,
                accessLevel.ToUcma(),
                lobbyBypass.ToUcma(),
                automaticLeaderAssignment.ToUcma(),
                null));
        }

        public Task TerminateConferenceAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                    conferenceSession.BeginTerminateConference,
                    conferenceSession.EndTerminateConference,
                    null));
        }

        private void OnStateChanged(object sender, StateChangedEventArgs<ConferenceSessionState> stateChangedEventArgs)
        {
            // The original event arguments are handed to the execution context and converted
            // there, so subscribers run in that context and a throwing subscriber is handled by
            // SafeRaise.
            executionContext.Run((scea) => this.SafeRaise(ref StateChanged, scea.ToWrappedEventArgs()), stateChangedEventArgs);
        }
    }
}
