/*
 * Adapts a UCMA Conversation to IWrappedConversation. Property reads pass through to the inner
 * conversation and convert each value to a wrapped type, factory methods build UCMA calls or
 * invitations on this same conversation and wrap them, and Begin/End operations become Tasks
 * through ExceptionWrappingHelper. The constructor subscribes to five conversation events, and
 * each handler re-raises a converted event through the execution context. UnregisterEventHandlers
 * undoes those subscriptions, disposes the call list and detaches the conference session wrapper.
 * The Calls getter and SafeRemoveCall catch ObjectDisposedException, so after disposal the call
 * list reads as empty and removals do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Concurrency;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.Audio;
using CaldaVex.Core.Infrastructure.Ucma50.Collaboration.FileTransfer;
using CaldaVex.Core.Infrastructure.Ucma50.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Utilities;
using Microsoft.Rtc.Collaboration;
using Microsoft.Rtc.Collaboration.AudioVideo;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration
{
    internal sealed class WrappedConversation : IWrappedConversation, IEventWrapper
    {
        private readonly Conversation conversation;
        private readonly IExecutionContext executionContext;

        /// <summary>
        /// Instant messaging calls registered from outside through AddCall and SafeRemoveCall. The
        /// list is disposed in UnregisterEventHandlers.
        /// </summary>
        private readonly ConcurrentList<IWrappedInstantMessagingCall> calls;

        #region Delegation/Synthesized APIs and Events

        #region Delegation Support

        /// <summary>
        /// Both arguments are asserted non-null. The events are hooked at once, so the wrapper
        /// stays attached to the conversation until UnregisterEventHandlers is called.
        /// </summary>
        public WrappedConversation(Conversation conversation, IExecutionContext executionContext)
        {
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNull(executionContext, "executionContext");
            this.conversation = conversation;
            this.executionContext = executionContext;

            this.calls = new ConcurrentList<IWrappedInstantMessagingCall>();

            this.conversation.StateChanged += OnStateChanged;
            this.conversation.ParticipantPropertiesChanged += OnParticipantPropertiesChanged;
            this.conversation.RemoteParticipantAttendanceChanged += OnRemoteParticipantAttendanceChanged;
            this.conversation.EscalateToConferenceRequested += OnEscalateToConferenceRequested;
            this.conversation.LobbyParticipantAttendanceChanged += OnLobbyParticipantAttendanceChanged;

            // Created once here around the conversation's own conference session and sharing the
            // same execution context. UnregisterEventHandlers casts it back to IEventWrapper to
            // detach it as well.
            this.ConferenceSession = new WrappedConferenceSession(this.conversation.ConferenceSession,
                this.executionContext);
        }

        #endregion

        public event EventHandler<CaldaVex.Core.Ucma.Wrappers.Signaling.WrappedStateChangedEventArgs<WrappedConversationState>> StateChanged;

        /// <summary>
        /// Both accessors discard the handler and no field backs the event, so subscribing compiles
        /// but no handler is ever stored or invoked.
        /// </summary>
        public event EventHandler<WrappedInviteParticipantUpdateEventArgs> InviteRemoteParticipantUpdate
        {
            add { }
            remove { }
        }

        public event EventHandler<WrappedParticipantPropertiesChangedEventArgs> ParticipantPropertiesChanged;

        public event EventHandler<WrappedParticipantAttendanceChangedEventArgs> RemoteParticipantAttendanceChanged;

        public event EventHandler<WrappedEscalateToConferenceRequestedEventArgs> EscalateToConferenceRequested;

        public event EventHandler<WrappedLobbyParticipantAttendanceChangedEventArgs> LobbyParticipantAttendanceChanged;

        public IEnumerable<IWrappedInstantMessagingCall> Calls
        {
            get
            {
                try
                {
                    // Returns the result of ShallowCopy rather than the list field itself. If
                    // UnregisterEventHandlers has already disposed the list, the
                    // ObjectDisposedException is caught and an empty sequence is returned.
                    return calls.ShallowCopy();
                }
                catch (ObjectDisposedException)
                {
                    return Enumerable.Empty<IWrappedInstantMessagingCall>();
                }
            }
        }

        public IWrappedConferenceSession ConferenceSession { get; }

        #endregion

        public string Id => conversation.Id;

        public string Subject => conversation.Subject;

        public string Priority => conversation.Priority;

        /// <summary>
        /// Read and converted from the inner conversation on every access; nothing is cached.
        /// </summary>
        public WrappedConversationState State => conversation.State.ToWrapped();

        public IWrappedConversationParticipant LocalParticipant => conversation.LocalParticipant.ToWrapped();

        /// <summary>
        /// ToList materializes the converted participants, so each read is a snapshot taken at the
        /// time of the call rather than a lazy view of the inner collection.
        /// </summary>
        public IEnumerable<IWrappedConversationParticipant> RemoteParticipants =>
            conversation.RemoteParticipants.Select(p => p.ToWrapped()).ToList();

        internal Conversation InnerConversation => this.conversation;

        /// <summary>
        /// Detaches the five inner events first, so later conversation events no longer reach the
        /// handlers below. Then the call list is disposed, and then the conference session wrapper
        /// is detached.
        /// </summary>
        public void UnregisterEventHandlers()
        {
            this.conversation.StateChanged -= OnStateChanged;
            this.conversation.ParticipantPropertiesChanged -= OnParticipantPropertiesChanged;
            this.conversation.RemoteParticipantAttendanceChanged -= OnRemoteParticipantAttendanceChanged;
            this.conversation.EscalateToConferenceRequested -= OnEscalateToConferenceRequested;
            this.conversation.LobbyParticipantAttendanceChanged -= OnLobbyParticipantAttendanceChanged;

            calls.Dispose();

            ((IEventWrapper)this.ConferenceSession).UnregisterEventHandlers();
        }

        public IWrappedInstantMessagingCall CreateInstantMessagingCall()
        {
            // The new wrapper receives this conversation. The calls list changes only through
            // AddCall and SafeRemoveCall, not here.
            var inner = new InstantMessagingCall(conversation);
            return new WrappedInstantMessagingCall(this, inner, executionContext);
        }

        public IWrappedFileTransferCall CreateFileTransferCall()
        {
            var inner = new FileTransferCall(conversation);
            return new WrappedFileTransferCall(this, inner, executionContext);
        }

        public IWrappedAudioCall CreateAudioCall()
        {
            // The relaying provider is bound to the AudioVideoCall before wrapping, and the same
            // instance is passed to WrappedAudioCall, so the call and its wrapper share one
            // provider.
            var mediaProvider = new RelayingMediaProvider();
            var inner = new AudioVideoCall(conversation);
            inner.BindMediaProvider(mediaProvider);
            return new WrappedAudioCall(this, inner, mediaProvider, executionContext);
        }

        public IWrappedConferenceInvitation CreateConferenceInvitation()
        {
            // Unlike the call factories, the invitation wrapper is given no execution context.
            return new WrappedConferenceInvitation(new ConferenceInvitation(conversation), this);
        }

        public Task EscalateToConferenceAsync()
        {
            // FromAsync turns the Begin/End pair into a Task with null async state. The whole
            // lambda runs inside ExceptionWrappingHelper, so a failure thrown synchronously by
            // Begin goes through the helper, as does the resulting task.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                this.conversation.BeginEscalateToConference,
                this.conversation.EndEscalateToConference,
                null));
        }

        public Task TerminateAsync()
        {
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                this.conversation.BeginTerminate,
                this.conversation.EndTerminate,
                null));
        }

        /// <summary>
        /// With error set to true, any direct call site fails to compile. A call made through the
        /// interface still compiles, and it reaches the throw below.
        /// </summary>
        [Obsolete("This method is not supported. Use the conference invitation API instead.", true)]
        public Task InviteRemoteParticipantsAsync(IEnumerable<string> destinationUris, string message)
        {
            throw new NotSupportedException("UCMA 5 does not support this method. Use the conference invitation API instead.");
        }

        public Task UpdatePropertiesAsync(WrappedConversationProperties wrappedConversationProperties)
        {
            // Here BeginUpdateProperties is called inside the lambda with the converted properties
            // and null callback and state. FromAsync then completes the returned IAsyncResult with
            // EndUpdateProperties.
            return ExceptionWrappingHelper.ExecuteAndWrapExceptionsAsync(() => Task.Factory.FromAsync(
                this.conversation.BeginUpdateProperties(wrappedConversationProperties.ToUcma(), null, null),
                this.conversation.EndUpdateProperties));
        }

        /// <summary>
        /// The argument is asserted non-null. It is then appended with no membership check in this
        /// method.
        /// </summary>
        internal void AddCall(IWrappedInstantMessagingCall instantMessagingCall)
        {
            AssertionHelper.NotNull(instantMessagingCall, "instantMessagingCall");

            calls.Add(instantMessagingCall);
        }

        /// <summary>
        /// An ObjectDisposedException from a list already disposed by UnregisterEventHandlers is
        /// swallowed, so removing a call after teardown has no effect.
        /// </summary>
        internal void SafeRemoveCall(IWrappedInstantMessagingCall instantMessagingCall)
        {
            try
            {
                calls.RemoveIfExist(instantMessagingCall);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// The raw event args are passed to executionContext.Run as state, and conversion happens
        /// inside the delegate. SafeRaise takes the event's backing field by ref. The four handlers
        /// below follow the same pattern.
        /// </summary>
        private void OnStateChanged(object sender, Microsoft.Rtc.Signaling.StateChangedEventArgs<ConversationState> stateChangedEventArgs)
        {
            executionContext.Run(scea =>
                EventUtilities.SafeRaise(this, ref this.StateChanged, scea.ToWrappedEventArgs()), stateChangedEventArgs);
        }

        private void OnParticipantPropertiesChanged(object sender,
            ParticipantPropertiesChangedEventArgs participantPropertiesChangedEventArgs)
        {
            executionContext.Run(ppcea =>
                EventUtilities.SafeRaise(this, ref this.ParticipantPropertiesChanged, ppcea.ToWrapped()), participantPropertiesChangedEventArgs);
        }

        private void OnRemoteParticipantAttendanceChanged(object sender, ParticipantAttendanceChangedEventArgs participantAttendanceChangedEventArgs)
        {
            executionContext.Run(pace =>
                EventUtilities.SafeRaise(this, ref this.RemoteParticipantAttendanceChanged, pace.ToWrappedEventArgs()), participantAttendanceChangedEventArgs);
        }

        void OnEscalateToConferenceRequested(object sender, EscalateToConferenceRequestedEventArgs escalateToConferenceRequestedEventArgs)
        {
            executionContext.Run(etcrea =>
                EventUtilities.SafeRaise(this, ref this.EscalateToConferenceRequested, etcrea.ToWrappedEventArgs()), escalateToConferenceRequestedEventArgs);
        }

        void OnLobbyParticipantAttendanceChanged(object sender, LobbyParticipantAttendanceChangedEventArgs lobbyParticipantAttendanceChangedEventArgs)
        {
            executionContext.Run(lpace =>
                EventUtilities.SafeRaise(this, ref this.LobbyParticipantAttendanceChanged, lpace.ToWrappedEventArgs()), lobbyParticipantAttendanceChangedEventArgs);
        }
    }
}
