/*
 * Writes outbound message parts into a caller-supplied formatted chat message, acting both as the
 * builder that exposes the result and as the accumulator that converters add to. The constructor
 * may write a sender prefix at once, so every part added later follows it. Each Add picks the
 * append call that matches the part's concrete type, and unknown part types raise an
 * ArgumentException.
 */
namespace CaldaVex.Core.Ucma.Formatting.GroupMessaging
{
    using CaldaVex.Core.Collaboration.Formatting;
    using CaldaVex.Core.Common.Runtime;
    using CaldaVex.Core.Ucma.Wrappers.Collaboration.PersistentChat;

    using System;

    internal sealed class WrappedFormattedOutboundChatMessagePartBuilder : IMessageBuilder<IWrappedOutboundMessagePart, IWrappedFormattedOutboundChatMessage>, IMessagePartAccumulator<IWrappedOutboundMessagePart>
    {
        public WrappedFormattedOutboundChatMessagePartBuilder(IWrappedFormattedOutboundChatMessage formattedOutboundChatMessage, string senderAlias)
        {
            AssertionHelper.NotNull(formattedOutboundChatMessage, nameof(formattedOutboundChatMessage));

            // Result is the same message object that was passed in, and it is changed in place by
            // every append.
            this.Result = formattedOutboundChatMessage;

            // With alias "Bot", the message starts with "Bot: " before any part is added. A null
            // or empty alias adds no prefix at all.
            if (string.IsNullOrEmpty(senderAlias) == false)
            {
                this.Result.AppendPlainText($"{senderAlias}: ");
            }
        }

        public IWrappedFormattedOutboundChatMessage Result { get; }

        /// <summary>
        /// Returns this so calls can be chained. The checks run in a fixed order, and the first
        /// type that matches wins.
        /// </summary>
        public IMessagePartAccumulator<IWrappedOutboundMessagePart> Add(IWrappedOutboundMessagePart messagePart)
        {
            AssertionHelper.NotNull(messagePart, nameof(messagePart));

            if (messagePart is WrappedOutboundHyperLinkMessagePart hyperLinkMessagePart)
            {
                this.Result.AppendHyperLink(hyperLinkMessagePart.DisplayText, hyperLinkMessagePart.Uri);
                return this;
            }

            if (messagePart is WrappedOutboundPlainTextMessagePart wrappedOutboundPlainTextMessagePart)
            {
                this.Result.AppendPlainText(wrappedOutboundPlainTextMessagePart.Text);
                return this;
            }

            if (messagePart is WrappedOutboundChatEmoticonMessagePart wrappedOutboundChatEmoticonMessagePart)
            {
                this.Result.AppendEmoticon(wrappedOutboundChatEmoticonMessagePart.Emoticon);
                return this;
            }

            if (messagePart is WrappedOutboundChatRoomLinkMessagePart wrappedOutboundChatRoomLinkMessagePart)
            {
                this.Result.AppendChatRoomLink(wrappedOutboundChatRoomLinkMessagePart.ChatRoomSummary);
                return this;
            }

            // No fallback append exists, so a new outbound part type must get its own branch here
            // or adding it will throw.
            throw new ArgumentException($"Cannot add unknown wrapped outbound message part of type '{messagePart.GetType()}'.", nameof(messagePart));
        }
    }
}
