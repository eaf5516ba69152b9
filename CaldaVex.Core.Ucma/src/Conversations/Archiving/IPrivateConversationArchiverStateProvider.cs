/*
 * Extends the archiver state with the remote user id of a private conversation and a way to read
 * its messages.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IPrivateConversationArchiverStateProvider : IConversationArchiverStateProvider
    {
        string RemoteUserId { get; }

        IEnumerable<IMessage> GetMessages();
    }
}
