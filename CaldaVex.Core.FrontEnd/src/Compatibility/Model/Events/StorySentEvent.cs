using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model.Events
{
    /// <summary>
    /// Signifies that a story is being sent from the current user.
    /// </summary>
    public class StorySentEvent : ChatEvent
    {
        /// <summary>
        ///  Initializes a new instance of the <see cref="StorySentEvent"/> class.
        /// </summary>
        public StorySentEvent()
        {
        }
        
        /// <summary>
        ///  Initializes a new instance of the <see cref="StorySentEvent"/> class.
        /// </summary>
        /// <param name="chatName"> Name of the chat </param>
        /// <param name="chatId"> Unique ChatId </param>
        /// <param name="chatType"> Name of the ChatType </param>
        /// <param name="body"> Content of the story </param>
        /// <param name="messageContent"> Message Content </param>
        /// <param name="requestId">Instance Id for origin request</param>
        public StorySentEvent(string chatName, string chatId, ChatType chatType, string body, IMessageContent messageContent, string requestId)
        {
            // Every property but ChatId is read-only, so the parameterless constructor leaves them
            // null or default for good.
            ChatName = chatName;
            ChatId = chatId;
            ChatType = chatType;
            MessageContent = messageContent;
            Body = body;
            // The request id links this event to the send request that produced it.
            RequestId = requestId;
        }

        /// <summary>
        /// Gets the name of the Chat
        /// </summary>
        public string ChatName { get; }

        /// <summary>
        /// Gets and sets the Unique id of the Chat
        /// </summary>
        public string ChatId { get; set; }

        /// <summary>
        /// Gets the <see cref="ChatType"/> for the chat.
        /// </summary>
        public ChatType ChatType { get; }

        /// <summary>
        /// Gets or sets the body of the message.
        /// </summary>
        public string Body { get; }

        /// <summary>
        /// Gets or sets the a <see cref="IMessageContent"/> of the message.
        /// </summary>
        public IMessageContent MessageContent { get; }

        /// <summary>
        /// Gets or sets the a uniquely generated request id
        /// </summary>
        public string RequestId { get; }

        internal override void Accept(IChatEventVisitor visitor)
        {
            // Dispatches to the visitor overload for this exact event type.
            visitor.Visit(this);
        }
    }
}
