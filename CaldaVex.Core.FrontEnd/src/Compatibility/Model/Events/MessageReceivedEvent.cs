/*
 * Describes a received chat message: the sender ID and name, the chat ID, name and type, the text
 * with its parts and metadata, a MessageType, an optional message ID and a timestamp. The
 * constructors form a chain ending at the ten-argument one, which assigns every property except
 * MessageId. Overloads without a timestamp supply DateTime.UtcNow converted by
 * TimeUtilities.GetUnixTimeFromDateTime, and the eleven-argument overload adds MessageId on top.
 */
namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    using System;
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Messages;
    using CaldaVex.Core.Common.Utilities;

    public class MessageReceivedEvent : ChatEvent
    {
        public MessageReceivedEvent()
        {
        }

        /// <summary>
        /// Passes from as both FromId and From, so the sender's name doubles as its ID. The
        /// timestamp reflects when this object is built.
        /// </summary>
        public MessageReceivedEvent(string from, string chatName, string chatId, ChatType chatType, string message,
            IEnumerable<IMessagePart> messageParts, MessageType messageType, IEnumerable<IMessageMetadata> messageMetadata)
            : this(from, from, chatName, chatId, chatType, message, messageParts, messageType, TimeUtilities.GetUnixTimeFromDateTime(DateTime.UtcNow), messageMetadata)
        {
        }

        /// <summary>
        /// chatName comes before chatId in every overload. Both are strings, so swapped arguments
        /// compile silently and fill the wrong properties.
        /// </summary>
        public MessageReceivedEvent(string fromId, string from, string chatName, string chatId, ChatType chatType, string message,
            IEnumerable<IMessagePart> messageParts, MessageType messageType, long timestamp, IEnumerable<IMessageMetadata> messageMetadata)
        {
            this.FromId = fromId;
            this.From = from;
            this.ChatId = chatId;
            this.ChatName = chatName;
            this.ChatType = chatType;
            this.Message = message;
            this.MessageParts = messageParts;
            this.MessageType = messageType;
            this.Timestamp = timestamp;
            this.MessageMetadata = messageMetadata;
        }

        /// <summary>
        /// The leading id becomes MessageId, set after the chained constructor has run. It is the
        /// only value this overload adds.
        /// </summary>
        public MessageReceivedEvent(string id, string fromId, string from, string chatName, string chatId, ChatType chatType, string message,
           IEnumerable<IMessagePart> messageParts, MessageType messageType, long timestamp, IEnumerable<IMessageMetadata> messageMetadata)
           : this(fromId, from, chatName, chatId, chatType, message, messageParts, messageType, timestamp, messageMetadata)
        {
            this.MessageId = id;
        }

        /// <summary>
        /// Like the eight-argument overload but with a separate fromId. The timestamp is taken from
        /// the clock when this object is built.
        /// </summary>
        public MessageReceivedEvent(string fromId, string from, string chatName, string chatId, ChatType chatType, string message,
            IEnumerable<IMessagePart> messageParts, MessageType messageType, IEnumerable<IMessageMetadata> messageMetadata)
            : this(fromId, from, chatName, chatId, chatType, message, messageParts, messageType, TimeUtilities.GetUnixTimeFromDateTime(DateTime.UtcNow), messageMetadata)
        {
        }

        public string ChatName
        {
            get;
            set;
        }

        public string ChatId
        {
            get;
            set;
        }

        public ChatType ChatType
        {
            get;
            set;
        }

        public string From
        {
            get;
            set;
        }

        public string FromId
        {
            get;
            set;
        }

        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null unless the eleven-argument constructor or the setter provides it.
        /// </summary>
        public string MessageId
        {
            get;
            set;
        }

        public IEnumerable<IMessagePart> MessageParts
        {
            get;
            set;
        }

        public MessageType MessageType
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the caller's value or the converted DateTime.UtcNow. Its unit is whatever
        /// TimeUtilities.GetUnixTimeFromDateTime produces.
        /// </summary>
        public long Timestamp
        {
            get;
            set;
        }

        public IEnumerable<IMessageMetadata> MessageMetadata { get; set; }
        internal override void Accept(IChatEventVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
