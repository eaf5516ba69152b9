/*
 * Turns one ArchivedMessage into an IMessage, with a DateTimeOffset upper bound passed alongside
 * it.
 */
using System;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma.Conversations.Archiving
{
    internal interface IArchivedMessageConverter
    {
        IMessage Convert(ArchivedMessage archivedMessage, DateTimeOffset maximumTimestamp);
    }
}
