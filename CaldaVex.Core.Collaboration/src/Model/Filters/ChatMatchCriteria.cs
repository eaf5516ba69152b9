using System.Collections.Generic;
using CaldaVex.Core.Common.Runtime;

namespace CaldaVex.Core.Collaboration.Model.Filters
{
    /// <summary>
    /// Chat rule for a filter; OnlyPrivate and OnlyGroup are stored as given, and nothing stops
    /// both being set.
    /// </summary>
    public sealed class ChatMatchCriteria : IMatchCriteria
    {
        /// <summary>
        /// The dictionary is kept by reference, so later edits to it show through.
        /// </summary>
        public ChatMatchCriteria(IDictionary<string, ChatType> chatIdsByType, bool onlyPrivate, bool onlyGroup,
            bool markAsRead)
        {
            AssertionHelper.NotNull(chatIdsByType, "chatIdsByType");

            ChatIdsByType = chatIdsByType;
            OnlyPrivate = onlyPrivate;
            OnlyGroup = onlyGroup;
            MarkAsRead = markAsRead;
        }

        /// <summary>
        /// Gets a dictionary of chat IDs to search for and their types.
        /// </summary>
        public IDictionary<string, ChatType> ChatIdsByType { get; }

        /// <summary>
        /// Gets a value indicating whether or not to mark matched chats as read.
        /// </summary>
        public bool MarkAsRead { get; }

        /// <summary>
        /// Gets a value indicating whether to only match group chats (as opposed to matching all chats).
        /// </summary>
        public bool OnlyGroup { get; }

        /// <summary>
        /// Gets a value indicating whether to only match private chats (as opposed to matching all chats).
        /// </summary>
        public bool OnlyPrivate { get; }
    }
}
