/*
 * Builds the async operation that invites one user id, with a message, into a wrapped conversation
 * and yields a MultipartyChatInvitationResult. Participant attendance changes arrive through an
 * event receival provider, and an ICounter is passed in for sent invitations.
 */
using CaldaVex.Core.Common.Concurrency.Tap;
using CaldaVex.Core.Common.Monitoring;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyInvitationAsyncOperationFactory
    {
        IAsyncOperation<MultipartyChatInvitationResult> 
            CreateMultipartyInvitationAsyncOperation(
                string userId,
                string message,
                IWrappedConversation conversation,
                IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider,
                ICounter multipartyInvitationsSentCounter);
     }
}
