using System;
using System.Linq;
using Microsoft.Rtc.Collaboration.PersistentChat;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

namespace CaldaVex.Core.Infrastructure.Ucma50.Collaboration.PersistentChat
{
    /// <summary>
    /// This class handles resolving a chat room summary from a chat room ID.
    /// </summary>
    internal sealed class ChatRoomSummaryResolver : IWrappedChatRoomSummaryResolver
    {
        private readonly PersistentChatEndpoint persistentChatEndpoint;

        internal ChatRoomSummaryResolver(PersistentChatEndpoint persistentChatEndpoint)
        {
            AssertionHelper.NotNull(persistentChatEndpoint, "persistentChatEndpoint");

            this.persistentChatEndpoint = persistentChatEndpoint;
        }

        /// <summary>
        /// Returns a value indicating whether a chat room summary with the given chat room Identifier already exists.
        /// </summary>
        /// <param name="chatRoomId">
        /// The chat room identifier.
        /// </param>
        /// <returns>
        /// A value indicating whether a chat room summary exists.
        /// </returns>
        public bool HasChatRoomSummaryById(Uri chatRoomId)
        {
            // Only rooms with an active session on this endpoint are considered, so a room not
            // joined yet reports false.
            AssertionHelper.NotNull(chatRoomId, "chatRoomId");

            // Rooms are matched by exact, case-sensitive comparison of the absolute URI, so two
            // URIs differing only in letter case count as different rooms.
            return persistentChatEndpoint.ActiveChatRoomSessions.Any(chatRoomSession => chatRoomSession.ChatRoomUri.AbsoluteUri.Equals(chatRoomId.AbsoluteUri, StringComparison.Ordinal));
        }

        /// <summary>
        /// Resolves a chat room summary with the given chat room identifier.
        /// </summary>
        /// <param name="chatRoomId">
        /// The chat room identifier.
        /// </param>
        /// <returns>
        /// Gets a chat room summary with been resolved for the given identifier.
        /// </returns>
        public IWrappedChatRoomSummary GetChatRoomSummaryById(Uri chatRoomId)
        {
            AssertionHelper.NotNull(chatRoomId, "chatRoomId");

            // Uses the same ordinal absolute URI match as HasChatRoomSummaryById, so a true result
            // there guarantees this lookup succeeds for the same state.
            var chatRoomSummary = persistentChatEndpoint.ActiveChatRoomSessions.FirstOrDefault(chatRoomSession => chatRoomSession.ChatRoomUri.AbsoluteUri.Equals(chatRoomId.AbsoluteUri, StringComparison.Ordinal));
            // A missing room is an error here rather than a null result; callers that may not have
            // joined should check HasChatRoomSummaryById first.
            if (chatRoomSummary == null)
            {
                throw new ArgumentException(string.Format("Could not find a current chat room summary with for chat room with ID '{0}'.", chatRoomId), "chatRoomId");
            }

            return new WrappedChatRoomSummary(chatRoomSummary);
        }
    }
}
