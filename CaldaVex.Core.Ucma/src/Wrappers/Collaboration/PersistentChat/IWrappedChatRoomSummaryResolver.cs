/*
 * Declares a lookup of chat room summaries by room URI, with an existence check.
 */
using System;

namespace CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat
{
    public interface IWrappedChatRoomSummaryResolver
    {
        IWrappedChatRoomSummary GetChatRoomSummaryById(Uri chatRoomId);
        bool HasChatRoomSummaryById(Uri chatRoomId);
    }
}
