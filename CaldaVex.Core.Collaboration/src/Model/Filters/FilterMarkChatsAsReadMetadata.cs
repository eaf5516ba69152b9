/*
 * Carries one flag saying whether chats matched by a filter are marked as read, stored among a
 * filter's metadata and compared by value.
 */
using System;
using CaldaVex.Core.Common;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    public sealed class FilterMarkChatsAsReadMetadata : IMetadata, IEquatable<IMetadata>
    {
        public FilterMarkChatsAsReadMetadata(bool markChatsAsRead)
        {
            MarkChatsAsRead = markChatsAsRead;
        }

        /// <summary>
        /// Gets a value indicating whether or not to mark chats matching the filter as read.
        /// </summary>
        public bool MarkChatsAsRead { get; }

        /// <summary>
        /// Two items are equal only when both are this type and hold the same flag; the hash code
        /// comes from that same flag, so equal items hash alike.
        /// </summary>
        public bool Equals(IMetadata other) => other is FilterMarkChatsAsReadMetadata metadata && MarkChatsAsRead == metadata.MarkChatsAsRead;

        public override bool Equals(object obj) => Equals(obj as FilterMarkChatsAsReadMetadata);

        public override int GetHashCode() => MarkChatsAsRead.GetHashCode();

        public override string ToString() => $"[Filter Mark Chats As Read Metadata: MarkChatsAsRead='{MarkChatsAsRead}']";
    }
}
