using System;
using CaldaVex.Core.Common.Runtime;
using CaldaVex.Core.Collaboration.Formatting;
using CaldaVex.Core.Collaboration.Connectors;
using CaldaVex.Core.Collaboration.Model;
using CaldaVex.Core.Collaboration.Model.Messages;

namespace CaldaVex.Core.Ucma
{
    /// <summary>
    /// Provides objects responsible for obtaining information about message limit lengths
    /// for instances of <see cref="ConnectorSession"/> when file transfers are disabled.
    /// </summary>
    internal sealed class ImBasedMessageLengthLimitManager : IMessageLengthLimitManager
    {
        // Maximum length of a message that can be sent over IM.
        private const int MaxImMessageLength = 800;

        // This message length descriptor is used for all message types that can be sent over IM.
        private static readonly MaxMessageLengthDescriptor MaxMessageLengthDescriptor =
                new MaxMessageLengthDescriptor(MaxImMessageLength, MaxImMessageLength);

        /// <summary>
        /// Kept so that message length can be measured on the exact string that would be sent.
        /// </summary>
        private readonly IMessageFormatter<MessageContent, string> outboundMessageFormatter;

        /// <summary>
        /// Initializes an instance of <see cref="ImBasedMessageLengthLimitManager"/>
        /// with the specified message formatter.
        /// </summary>
        /// <param name="outboundMessageFormatter">
        /// Formatter used to format outbound message content as it would be sent to the Skype for Business client or Skype for Business
        /// server. This is necessary for being able to determine how many characters is an individual outbound message.
        /// </param>
        public ImBasedMessageLengthLimitManager(IMessageFormatter<MessageContent, string> outboundMessageFormatter)
        {
            AssertionHelper.NotNull(outboundMessageFormatter, nameof(outboundMessageFormatter));

            this.outboundMessageFormatter = outboundMessageFormatter;
        }

        /// <summary>
        /// IM chat types throw NotSupportedException, because stories are never possible over IM;
        /// any other chat type throws ArgumentException, since this manager does not handle it.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxStoryLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Multiparty:
                case ChatType.Private:
                    throw new NotSupportedException("Stories cannot be sent to IM-based chats.");
            }

            throw new ArgumentException($"Cannot determine maximum story length of chat type '{chatType}'.");
        }

        /// <summary>
        /// Uses the same split between NotSupportedException and ArgumentException as
        /// GetMaxStoryLength.
        /// </summary>
        public int GetMaxStoryTitleLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Multiparty:
                case ChatType.Private:
                    throw new NotSupportedException("Stories cannot be sent to IM-based chats.");
            }

            throw new ArgumentException($"Cannot determine maximum story title length of chat type '{chatType}'.");
        }

        /// <summary>
        /// Both IM chat types share one cached descriptor of 800 and 800, so messages and
        /// story-sized content have the same ceiling.
        /// </summary>
        public MaxMessageLengthDescriptor GetMaxMessageLength(ChatType chatType)
        {
            switch (chatType)
            {
                case ChatType.Multiparty:
                case ChatType.Private:
                    return MaxMessageLengthDescriptor;
            }

            throw new ArgumentException($"Cannot determine maximum message length of chat type '{chatType}'.");
        }

        public int GetMessageLength(ChatType chatType, MessageData messageContent)
        {
            AssertionHelper.NotNull(messageContent, nameof(messageContent));

            // Doesn't matter what the message content actually is as long as it is a part of 
            // the collaboration model; all message content types can be sent over IM.
            // The number of characters in the formatted message is determined instead.

            switch (chatType)
            {
                case ChatType.Multiparty:
                case ChatType.Private:
                    // Only content of the collaboration model's MessageContent type can be
                    // formatted; any other payload throws NotSupportedException instead of being
                    // counted.
                    var typedMessageContent = messageContent.MessageContent as MessageContent;

                    if (typedMessageContent == null)
                    {
                        throw new NotSupportedException($"Cannot send message of unknown type '{messageContent}'.");
                    }

                    // Counts the characters of the formatted string, which is the value checked
                    // against the 800 limit.
                    return outboundMessageFormatter.Format(typedMessageContent).Length;
            }

            throw new ArgumentException($"Cannot determine message length of message sent in chat type '{chatType}'.");
        }
    }
}
