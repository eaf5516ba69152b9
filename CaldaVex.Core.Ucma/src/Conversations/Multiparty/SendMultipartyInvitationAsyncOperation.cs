/*
 * Runs one invitation of a user into a multiparty conversation and completes with that
 * invitation's outcome. DoProcess normalizes the user ID, subscribes to participant attendance
 * events and the conversation's lobby attendance changes, then delivers a conference invitation; a
 * successful delivery does not complete the operation. Completion comes later from either handler:
 * the invitee joining gives Accepted, and the invitee leaving the lobby gives Declined. Delivery
 * failures complete at once, mapping some failure codes to result statuses and other errors to
 * exceptions. OnComplete detaches both handlers.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Multiparty;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Logging;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;
using CaldaVex.Core.Ucma.Wrappers.Signaling;
using CaldaVex.Core.Common.Runtime;
using System.Linq;
using MultipartyChatInvitationException = CaldaVex.Core.Collaboration.Connectors.MultipartyChatInvitationException;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal sealed class SendMultipartyInvitationAsyncOperation : AbstractAsyncOperation<MultipartyChatInvitationResult>
    {
        /// <summary>
        /// Incremented once per successful delivery, before the invitee has answered.
        /// </summary>
        private readonly ICounter multipartyInvitationsSentCounter;
        private readonly IWrappedConversation conversation;
        private readonly string message;
        private readonly string userId;
        private readonly IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData>
            participantAttendanceChangedEventReceivalProvider;

        public SendMultipartyInvitationAsyncOperation( string userId,
                                                       string message,
                                                       IWrappedConversation conversation,
                                                       IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData>
                                                           participantAttendanceChangedEventReceivalProvider,
                                                       ICounter multipartyInvitationsSentCounter )
        {
            AssertionHelper.NotNull( userId, nameof( userId ) );
            AssertionHelper.NotNull( message, nameof( message ) );
            AssertionHelper.NotNull( conversation, nameof( conversation ) );
            AssertionHelper.NotNull( participantAttendanceChangedEventReceivalProvider, nameof( participantAttendanceChangedEventReceivalProvider ) );
            AssertionHelper.NotNull( multipartyInvitationsSentCounter, nameof( multipartyInvitationsSentCounter ) );

            this.userId = userId;
            this.message = message;
            this.conversation = conversation;
            this.participantAttendanceChangedEventReceivalProvider = participantAttendanceChangedEventReceivalProvider;
            this.multipartyInvitationsSentCounter = multipartyInvitationsSentCounter;
        }

        /// <summary>
        /// Because the method is async void, its outcome leaves only through CompleteWithResult or
        /// CompleteWithException, not through a returned task.
        /// </summary>
        protected override async void DoProcess()
        {
            Logger.Verbose( "Beginning processing operation to invite remote participant '{0}' to multiparty conversation '{1}' by delivering conference invitation.",
                            this.userId, this.conversation.Id );

            string normalizedUserId;
            try
            {
                // Normalization rejects IDs that are invalid for a private chat with
                // ArgumentException, which becomes a MultipartyChatInvitationException; the early
                // return happens before any handler is attached, so nothing is left subscribed.
                normalizedUserId = ChatIdHelper.NormalizeAndValidate( this.userId, ChatType.Private );
            }
            catch ( System.ArgumentException anException )
            {
                this.CompleteWithException( new MultipartyChatInvitationException(
                                                "Failed to send multiparty invitation as the user ID '" + this.userId +
                                                "' is not valid. See the inner exception for details.", anException ) );
                return;
            }

            // Handlers are attached before delivery so that a join or lobby exit arriving while
            // DeliverAsync is still pending is not missed.
            this.participantAttendanceChangedEventReceivalProvider.EventReceived += this.OnParticipantAttendanceChangedEventReceived;
            this.conversation.LobbyParticipantAttendanceChanged += this.OnLobbyParticipantAttendanceChanged;

            try
            {
                // Delivery uses the normalized ID, while both event handlers compare against the
                // raw userId; an event matches only when its ID equals the raw ID ignoring case.
                await this.conversation.CreateConferenceInvitation()
                    .DeliverAsync( normalizedUserId, this.message );
                // Counting happens only after DeliverAsync returns without throwing; every catch
                // block below skips it.
                this.multipartyInvitationsSentCounter.Increment();
                Logger.Verbose(
                    "Handling successful delivery of multiparty invitation for user '{0}' to join conversation '{1}' by taking no action. The participant change notification will be awaited.",
                    normalizedUserId, this.conversation );
            }
            catch ( System.InvalidOperationException anException )
            {
                // An InvalidOperationException from the conversation is rewrapped with the user
                // and conversation IDs added, keeping the original as inner exception.
                this.CompleteWithException( new System.InvalidOperationException( "Failed to send multiparty invitation to user '" +
                                                                                   normalizedUserId + "' in conversation '" + this.conversation.Id +
                                                                                   "' as the conversation is not in a valid state. See the inner exception for details.",
                                                                                   anException ) );
            }
            catch ( WrappedFailureResponseException anException )
            {
                // The diagnostic error code of the failure response decides the outcome: each
                // recognised code maps to a specific status and any other code counts as a
                // decline. These failures complete with a result, not an exception.
                const int SipScheduleNotFound = 13016;
                const int ProcessAbortedByUser = 1003;
                const int WssofflineObjectNotFound = 52090;

                Logger.Verbose( "Treating failure response exception for inviting user '{0}' to conversation '{1}' as a failed invitation.", anException,
                                normalizedUserId, this.conversation.Id );

                // Example: code 13016 gives UserNotFound, 1003 gives Failed, 52090 gives
                // Disconnected, and an unlisted code such as 1 gives Declined.
                int errorCode = anException.DiagnosticInformation.ErrorCode;
                switch ( errorCode )
                {
                    case SipScheduleNotFound:
                    {
                        // the user is not in the possible invitees list (either blocked or the sip schedule could not be found).
                        this.CompleteWithResult( new MultipartyChatInvitationResult( normalizedUserId,
                                                                                     MultipartyChatInvitationResultStatus.UserNotFound ) );
                        break;
                    }
                    case ProcessAbortedByUser:
                    {
                        // the owner of the conversation cancelled the processing of their pending invitation (through Conversation.TerminateConference or closing the conversation).
                        this.CompleteWithResult( new MultipartyChatInvitationResult( normalizedUserId,
                                                                                     MultipartyChatInvitationResultStatus.Failed ) );

                        break;
                    }
                    // WssofflineObjectNotFound is reported as Disconnected rather than Declined.
                    case WssofflineObjectNotFound:
                    {
                        this.CompleteWithResult( new MultipartyChatInvitationResult( normalizedUserId,
                                                                                     MultipartyChatInvitationResultStatus.Disconnected ) );
                        break;
                    }
                    default:
                    {
                        this.CompleteWithResult( new MultipartyChatInvitationResult( normalizedUserId,
                                                                                     MultipartyChatInvitationResultStatus.Declined ) );
                        break;
                    }
                }
            }
            catch ( WrappedOperationTimeoutException anException )
            {
                // Timeouts become System.TimeoutException so callers can tell them apart from
                // other invitation failures.
                this.CompleteWithException( new System.TimeoutException( "Failed to send multiparty invitation as the operation timed out. See the inner exception for details.",
                                                                         anException ) );
            }
            catch ( WrappedOperationFailureException anException )
            {
                // C# requires a derived exception type to be caught before its base, so if these
                // wrapped types are related the listed catch order must be kept.
                this.CompleteWithException( new MultipartyChatInvitationException(
                                                "Failed to send multiparty invitation. See the inner exception for details.",
                                                anException ) );
            }
            catch ( WrappedRealTimeException anException )
            {
                // Operation failures and real-time errors both become
                // MultipartyChatInvitationException with the original kept as inner exception.
                this.CompleteWithException( new MultipartyChatInvitationException(
                                                "Failed to send multiparty invitation. See the inner exception for details.",
                                                anException ) );
            }
        }

        /// <summary>
        /// Detaches both handlers before the base completion logic, so later join or lobby events
        /// no longer call into this instance.
        /// </summary>
        protected override void OnComplete()
        {
            this.participantAttendanceChangedEventReceivalProvider.EventReceived -= this.OnParticipantAttendanceChangedEventReceived;
            this.conversation.LobbyParticipantAttendanceChanged -= this.OnLobbyParticipantAttendanceChanged;

            base.OnComplete();
        }

        private void OnParticipantAttendanceChangedEventReceived( object sender,
                                                                  ConsumableEventArgs<MultipartyChatParticipantAttendanceChangedData>
                                                                      consumableEventArgs )
        {
            // Only a change for this invitee to the Joined state completes the invitation; other
            // participants' changes and other states are ignored and left unconsumed.
            string participantId = consumableEventArgs.EventData.ParticipantId;
            MultipartyChatParticipantState newState = consumableEventArgs.EventData.NewParticipantState;

            // Compares against the raw userId ignoring case; for example event ID 'sip:Bob@x'
            // matches userId 'sip:bob@x'.
            if ( !participantId.Equals( this.userId, System.StringComparison.OrdinalIgnoreCase ) )
            {
                Logger.Verbose(
                    "Ignoring multiparty participant state change for participant '{0}' in conversation '{1}' as the change does not represent an operation for pending invitee '{2}'.",
                    participantId, this.conversation.Id, this.userId );
                return;
            }

            if ( newState != MultipartyChatParticipantState.Joined )
            {
                Logger.Verbose(
                    "Ignoring multiparty participant state change for participant '{0}' in multiparty conversation '{1}' to state '{2}' as the change does not represent the completion of an invitation.",
                    participantId, this.conversation.Id, newState );
                return;
            }

            Logger.Verbose(
                "Handling multiparty participant state change for participant '{0}' in multiparty conversation '{1}' to state '{2}' by marking participant change as consumed and completing pending invitation.",
                participantId, this.conversation.Id, newState );
            // Consumed is set before completing, and only on the event that ends this invitation.
            consumableEventArgs.Consumed = true;
            // The result ID is normalized again so it matches the ID used for delivery and failure
            // results; the same call already succeeded on the same input in DoProcess before this
            // handler was attached.
            this.CompleteWithResult( new MultipartyChatInvitationResult( ChatIdHelper.NormalizeAndValidate( this.userId, ChatType.Private ),
                                                                         MultipartyChatInvitationResultStatus.Accepted ) );
        }

        private void OnLobbyParticipantAttendanceChanged( object sender, WrappedLobbyParticipantAttendanceChangedEventArgs eventArgs )
        {
            // Looks for this invitee among the participants removed from the lobby, matching each
            // participant's Uri against the raw userId ignoring case.
            IWrappedConversationParticipant removedParticipant = eventArgs.Removed.Keys.FirstOrDefault( wcp =>
                                                                                                            this.userId.Equals( wcp.Uri,
                                                                                                                StringComparison
                                                                                                                    .OrdinalIgnoreCase ) );
            if ( removedParticipant == null )
            {
                Logger.Verbose(
                    "Ignoring lobby participant state change in conversation '{0}' as the change does not represent removal of user '{1}'.",
                    this.conversation.Id, this.userId );
                return;
            }

            // Only a removal with reason LeftLobby counts as a decline; removals for any other
            // reason are ignored and the invitation stays pending.
            if ( eventArgs.Removed[removedParticipant] != WrappedLobbyRemovalReason.LeftLobby )
            {
                Logger.Verbose( "Ignoring lobby participant state change in conversation '{0}' as the user '{1}' did not leave the lobby.",
                                this.conversation.Id, this.userId );
                return;
            }

            Logger.Verbose( "Handling lobby participant removal in conversation '{0}' for user '{1}' by completing with the denied reason.",
                            this.conversation.Id, this.userId );
            // Unlike the join path, this result carries the raw userId rather than the normalized
            // one.
            this.CompleteWithResult( new MultipartyChatInvitationResult( this.userId, MultipartyChatInvitationResultStatus.Declined ) );
        }
    }
}
