/*
 * Describes a message by sender, content, id, timestamp and metadata, and requires implementations
 * to define equality with other messages.
 */
using System;
using System.Collections.Generic;

namespace CaldaVex.Core.Collaboration.Model.Messages
{
    public interface IMessage : System.IEquatable<IMessage>
    {
        string SenderId { get; }

        IMessageContent Content { get; }

        IMessageId Id { get; }

        DateTimeOffset Timestamp { get; }

        IEnumerable<IMessageMetadata> MessageMetadata { get; }
    }
}
