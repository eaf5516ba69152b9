/*
 * Defines the state behind a conversation archiver: its ids, a settable last archived item id,
 * messages added one at a time, and FlushMessages returning them as ArchivableMessages. Revert
 * takes regular and missed message sets.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IConversationArchiverStateProvider
    {
        string ConversationId { get; }

        string LocalUserId { get; }

        string LastArchivedItemId { get; set; }

        void SetNewMessagesAsMissed();

        void SetAllMessagesAsNotMissed();

        void AddMessage(IMessage message);

        void Revert(IEnumerable<IMessage> messagesToRevert, IEnumerable<IMessage> missedMessagesToRevert);

        ArchivableMessages FlushMessages();
    }
}
