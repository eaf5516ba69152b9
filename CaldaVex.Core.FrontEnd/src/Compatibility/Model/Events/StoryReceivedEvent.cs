using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Signifies a dedicated story was received.
    /// </summary>
    public class StoryReceivedEvent : MessageReceivedEvent
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the StoryReceivedEvent class
        /// </summary>
        public StoryReceivedEvent()
        {
        }

        /// <summary>
        /// Initializes a new instance of the StoryReceivedEvent class
        /// </summary>
        /// <param name="from">From</param>
        /// <param name="chatName">Chat name</param>
        /// <param name="chatId">Chat Id</param>
        /// <param name="chatType">Chat type</param>
        /// <param name="message">Message</param>
        /// <param name="messageParts">Message contents</param>
        /// <param name="messageType">Message type</param>
        /// <param name="subject">Story subject</param>
        /// <param name="messageMetadata">Message metadata</param>
        public StoryReceivedEvent(string from, string chatName, string chatId, ChatType chatType, string message, IEnumerable<IMessagePart> messageParts, MessageType messageType, string subject, IEnumerable<IMessageMetadata> messageMetadata)
            : base(from, chatName, chatId, chatType, message, messageParts, messageType, messageMetadata)
        {
            // Subject is read-only and set only here or in the other full constructor; the
            // parameterless constructor leaves it null.
            Subject = subject;
        }

        /// <summary>
        /// Initializes a new instance of the StoryReceivedEvent class
        /// </summary>
        /// <param name="id">Id of the event</param>
        /// <param name="fromId">Id of the user who the message is from</param>
        /// <param name="from">From</param>
        /// <param name="chatName">Chat name</param>
        /// <param name="chatId">Chat Id</param>
        /// <param name="chatType">Chat type</param>
        /// <param name="message">Message</param>
        /// <param name="messageParts">Message contents</param>
        /// <param name="messageType">Message type</param>
        /// <param name="subject">Story subject</param>
        /// <param name="timestamp">Timestamp this message was sent</param>
        /// <param name="messageMetadata">Message metadata</param>
        public StoryReceivedEvent(string id, string fromId, string from, string chatName, string chatId, ChatType chatType, string message, IEnumerable<IMessagePart> messageParts, MessageType messageType, string subject, long timestamp, IEnumerable<IMessageMetadata> messageMetadata)
            : base(id, fromId, from, chatName, chatId, chatType, message, messageParts, messageType, timestamp, messageMetadata)
        {
            // This overload passes the event id, sender id and timestamp to the base class, which
            // the shorter overload does not supply.
            Subject = subject;
        }

        #endregion

        /// <summary>
        /// Gets the story subject.
        /// </summary>
        public string Subject { get; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Overrides the base received-message dispatch, so visitors see a story rather than a
            // plain message.
            visitor.Visit(this);
        }
    }
}
