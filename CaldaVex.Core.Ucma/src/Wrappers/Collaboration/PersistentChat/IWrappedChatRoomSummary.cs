/*
 * Declares a chat room summary: a name and the room URI.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedChatRoomSummary
    {
        string Name { get; }
        Uri ChatRoomUri { get; }
    }
}
