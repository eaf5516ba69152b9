/*
 * Exposes a chat room summary's name and URI through IWrappedChatRoomSummary by reading them from
 * the wrapped ChatRoomSummary on each access. It keeps that instance in an internal property so
 * code in this assembly can pass the underlying object back to the platform.
 */
using System;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// Wrapper around <see cref="ChatRoomSummary"/>.
    /// </summary>
    internal sealed class WrappedChatRoomSummary : IWrappedChatRoomSummary
    {
        public WrappedChatRoomSummary(ChatRoomSummary chatRoomSummary)
        {
            ChatRoomSummary = chatRoomSummary;
        }
        public string Name
        {
            get 
            { 
                return ChatRoomSummary.Name; 
            }
        }

        public Uri ChatRoomUri
        {
            get 
            { 
                return ChatRoomSummary.ChatRoomUri; 
            }
        }

        internal ChatRoomSummary ChatRoomSummary { get; }
    }
}
