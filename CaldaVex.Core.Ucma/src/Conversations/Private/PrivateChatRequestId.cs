/*
 * Identifies a request within a private chat by chat ID, request ID and an ordering number.
 * Equality requires an instance of this same type with all three values matching, with strings
 * compared ordinally. The hash uses only the two strings, which stays consistent because equal
 * instances share them. Sorting uses only the ordering number.
 */
using System;
using CaldaVex.Core.Collaboration.Model.Messages;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Common.Utilities;

namespace CaldaVex.Core.Ucma.Conversations.Private
{
    internal sealed class PrivateChatRequestId : IRequestId, IEquatable<IRequestId>, IComparable<PrivateChatRequestId>
    {
        public PrivateChatRequestId(string chatId, string requestId, long orderingId)
        {
            AssertionHelper.NotNull(chatId, "chatId");
            AssertionHelper.NotNull(requestId, "requestId");

            ChatId = chatId;
            RequestId = requestId;
            OrderingId = orderingId;
        }

        public string ChatId { get; }

        public string RequestId { get; }

        /// <summary>
        /// Because this property is private, its value is seen from outside only through ToString,
        /// equality and CompareTo.
        /// </summary>
        private long OrderingId { get; }

        public bool Equals(IRequestId? other)
        {
            return (other is PrivateChatRequestId chatReqestId)
                && chatReqestId.RequestId.Equals(RequestId, StringComparison.Ordinal)
                && chatReqestId.ChatId.Equals(ChatId, StringComparison.Ordinal)
                && chatReqestId.OrderingId.Equals(OrderingId);
        }

        public override bool Equals(object? obj)
        {
            // An object of any other type casts to null, which the typed Equals rejects, so the
            // result is false.
            return Equals(obj as PrivateChatRequestId);
        }

        public override int GetHashCode()
        {
            // Leaving OrderingId out still gives equal objects equal hashes; IDs that differ only
            // by ordering number share a hash.
            return new HashCodeBuilder()
                .AddItems(RequestId, ChatId)
                .Result;
        }

        public override string ToString()
        {
            return $"[Chat Request: Request ID='{RequestId}', Chat ID='{ChatId}', Ordering ID='{OrderingId}']";
        }

        public int CompareTo(PrivateChatRequestId? other)
        {
            // For example, ordering numbers 5 and 9 give a negative result, which places 5 first
            // regardless of the ID strings.
            return OrderingId.CompareTo(other!.OrderingId);
        }
    }
}
