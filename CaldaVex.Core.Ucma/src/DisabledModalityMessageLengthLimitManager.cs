/*
 * Rejects every message length query. Each of the four members of IMessageLengthLimitManager
 * throws NotSupportedException naming the chat type, whatever type is passed, so callers get no
 * limits or lengths from this implementation and must handle the exception.
 */
using System;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Implementation of <see cref="IMessageLengthLimitManager"/> used when messaging support is not available in the connector.
    /// </summary>
    internal sealed class DisabledModalityMessageLengthLimitManager : IMessageLengthLimitManager
    {
        /// <summary>
        /// Throws for every chat type, group chats included, so no story limit is ever reported.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            throw new NotSupportedException($"Cannot get max story title length as sending messages to chats of type '{chatType}' is not supported.");
        }

        public int GetMaxStoryTitleLength(ChatType chatType)
        {
            throw new NotSupportedException($"Cannot get max story title length as sending messages to chats of type '{chatType}' is not supported.");
        }

        /// <summary>
        /// Unlike the IM-based manager, private and multiparty chats also throw here instead of
        /// getting a fixed limit.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            throw new NotSupportedException($"Cannot get max message length as sending messages to chats of type '{chatType}' is not supported.");
        }

        /// <summary>
        /// The message content is never inspected or null-checked, because the exception is thrown
        /// first.
        /// </summary>
        public int GetMessageLength(ChatType chatType, MessageData messageContent)
        {
            throw new NotSupportedException($"Cannot get determine message length as sending messages to chats of type '{chatType}' is not supported.");
        }
    }
}
