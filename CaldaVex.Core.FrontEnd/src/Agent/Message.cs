namespace CaldaVex.Core.FrontEnd.Agent
{
    using System.Collections.Generic;
    using CaldaVex.Core.Collaboration.Model.Messages;

    /// <summary>
    /// A message received from or to be sent to a collaboration channel.
    /// </summary>
    public sealed class Message
    {
        /// <summary>
        /// Gets or sets the ID of the message.
        /// </summary>
        /// <value>The ID of the message.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the message should indicate to the user as an alert.
        /// </summary>
        /// <value><c>true</c> if the message should indicate to the user as an alert; otherwise, <c>false</c>.</value>
        public bool IsAlert { get; set; }

        /// <summary>
        /// Gets or sets the ID of the sender of the message.
        /// </summary>
        /// <value>The ID of the sender of the message.</value>
        public string SenderId { get; set; }

        /// <summary>
        /// Gets or sets the alias of the sender of the message.
        /// </summary>
        /// <value>The alias of the sender of the message.</value>
        public string SenderAlias { get; set; }

        /// <summary>
        /// Gets or sets the ID of the channel the message is addressed to.
        /// </summary>
        /// <value>The ID of the channel the message is addressed to.</value>
        public string ChannelId { get; set; }

        /// <summary>
        /// Gets or sets the subject of the message.
        /// </summary>
        /// <value>The subject of the message.</value>
        public string Subject { get; set; }

        /// <summary>
        /// Gets or sets the text of the message.
        /// </summary>
        /// <value>The text of the message.</value>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets a list of message parts contained within the message.
        /// </summary>
        /// <value>The list of message parts in the message.</value>
        public IEnumerable<IMessagePart> MessageParts { get; set; }

        /// <summary>
        /// Gets or sets the time the message was sent in Unix format.
        /// </summary>
        /// <value>The time the message was sent in Unix format.</value>
        public long Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the origin of the message.
        /// </summary>
        /// <value>The origin of the message.</value>
        public EventSource Origin { get; set; }
    }
}
