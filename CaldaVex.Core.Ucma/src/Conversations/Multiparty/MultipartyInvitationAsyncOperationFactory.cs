using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    /// <summary>
    /// Provides an asynchronous operation factory that facilitates the creation of asynchronous 
    /// operations encapsulating the sending of multiparty chat invitations via the underlying UCMA platform.
    /// </summary>
    internal sealed class MultipartyInvitationAsyncOperationFactory :
        IMultipartyInvitationAsyncOperationFactory
    {
        /// <summary>
        /// Creates a multiparty chat invitation asynchronous operation for the provided conversation and invitee user.
        /// </summary>
        /// <param name="userId">The sip uri of the user that will be invited to the multiparty chat.</param>
        /// <param name="message">
        /// A diagnostic string describing the purpose of the invitation, 
        /// which may or may not be part of the actual invite depending on the underlying platform.
        /// </param>
        /// <param name="conversation">The UCMA conversation from which the invitation chat request should be sent.</param>
        /// <param name="participantAttendanceChangedEventReceivalProvider">
        /// An <see cref="IEventReceivalProvider{TEventData}" /> that can provide 
        /// <see cref="MultipartyChatParticipantAttendanceChangedData" /> event data.
        /// </param>
        /// <param name="multipartyInvitationsSentCounter">
        /// A counter that will be incremented every time a group invitation is sent via 
        /// an asynchronous operation created by this factory.
        /// </param>
        /// <returns>
        /// An asynchronous operation that encapsulates the work of sending a multiparty chat invitation to the user.
        /// </returns>
        public IAsyncOperation<MultipartyChatInvitationResult> CreateMultipartyInvitationAsyncOperation(
            string userId,
            string message,
            IWrappedConversation conversation,
            IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider,
            ICounter multipartyInvitationsSentCounter)
        {
            // The user ID is only checked for null here, so an empty string passes this check,
            // unlike the chat ID checks used elsewhere.
            AssertionHelper.NotNull(userId, "userId");
            // The message may be empty, since it only describes the invitation and may never reach
            // the invitee.
            AssertionHelper.NotNull(message, "message");
            AssertionHelper.NotNull(conversation, "conversation");
            AssertionHelper.NotNull(participantAttendanceChangedEventReceivalProvider, "participantAttendanceChangedEventReceivalProvider");
            AssertionHelper.NotNull(multipartyInvitationsSentCounter, "multipartyInvitationsSentCounter");

            // The factory holds no state, and every dependency of the operation comes from the
            // arguments.
            return new SendMultipartyInvitationAsyncOperation(
                userId,
                message,
                conversation,
                participantAttendanceChangedEventReceivalProvider,
                multipartyInvitationsSentCounter);
        }
    }
}
