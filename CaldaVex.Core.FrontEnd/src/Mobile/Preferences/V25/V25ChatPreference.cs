using System;

namespace CaldaVex.Core.FrontEnd.Mobile.Preferences.V25
{
    /// <summary>
    /// DTO object for storing preferences for chats.
    /// </summary>
    public sealed class V25ChatPreference
    {
        /// <summary>
        /// No checks are made; LastReadTime is stored as a raw 64-bit number with no unit enforced,
        /// and the id fields may be null.
        /// </summary>
        public V25ChatPreference(string id, string name, bool isFavorite, Int64 lastReadTime, string lastReadId)
        {
            Id = id;
            Name = name;
            IsFavorite = isFavorite;
            LastReadTime = lastReadTime;
            LastReadId = lastReadId;
        }

        /// <summary>
        /// Gets the chat uri.
        /// </summary>
        public string Id { get; }

        /// <summary>
        /// Gets the contact name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the whether the chat is favourite;
        /// </summary>
        public bool IsFavorite { get; }

        /// <summary>
        /// Gets the time of the last read message of the chat.
        /// </summary>
        public Int64 LastReadTime { get; }

        /// <summary>
        /// Gets the message id of the last read message of the chat.
        /// </summary>
        public string LastReadId { get; }
    }
}
