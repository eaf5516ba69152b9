/*
 * Carries one chat message between layers: the sender's id, alias and name, the text and its
 * parsed parts, a message id, a message type and a numeric timestamp.
 */
using System.Collections.Generic;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.FrontEnd.Compatibility.Model;

public class ChatMessage
{
    public string FromUserId { get; set; }

    public string FromUserAlias { get; set; }

    public string FromUserName { get; set; }

    public string Message { get; set; }

    public string MessageId { get; set; }

    public IEnumerable<IMessagePart> MessageParts { get; set; }

    public MessageType MessageType { get; set; }

    public long Timestamp { get; set; }
}
