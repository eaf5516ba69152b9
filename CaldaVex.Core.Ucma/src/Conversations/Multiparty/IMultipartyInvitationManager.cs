/*
 * Invites several user ids into a wrapped conversation with one message and returns a string-keyed
 * dictionary of result tasks, watching attendance through an event receival provider.
 * CancelAllInvitations takes no arguments, and the manager is IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldaVex.Core.Common.Utilities;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Ucma.Wrappers.Collaboration;

namespace CaldaVex.Core.Ucma.Conversations.Multiparty
{
    internal interface IMultipartyInvitationManager : IDisposable
    {
        void CancelAllInvitations();
        IReadOnlyDictionary<string, Task<MultipartyChatInvitationResult>> InviteUsersAsync(
            IWrappedConversation conversation,
            IEnumerable<string> userIds,
            string message,
            IEventReceivalProvider<MultipartyChatParticipantAttendanceChangedData> participantAttendanceChangedEventReceivalProvider);
    }
}
